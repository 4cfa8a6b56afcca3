// Stand-in for Easy Save 2's ES2Type, ES2Writer and ES2Reader: unnamed values written in order to a stream and read back in the same order.
using System;
using System.IO;
using System.Text;
using UnityEngine;

public abstract class ES2Type
{
    public ES2Type(Type type)
    {
    }

    public abstract void Write(object obj, ES2Writer writer);

    public abstract object Read(ES2Reader reader);

    public abstract void Read(ES2Reader reader, object c);

    /// <summary>A new instance to fill; a component comes on a new GameObject of its own.</summary>
    protected T GetOrCreate<T>()
    {
        if (typeof(Component).IsAssignableFrom(typeof(T)))
        {
            return (T)(object)new GameObject(typeof(T).Name).AddComponent(typeof(T));
        }
        return (T)Activator.CreateInstance(typeof(T), true);
    }
}

/// <summary>Writes values with a BinaryWriter: enums as their int, then bool, int, float, string.</summary>
public class ES2Writer
{
    readonly BinaryWriter writer;

    public ES2Writer(Stream stream)
    {
        writer = new BinaryWriter(stream, Encoding.UTF8, true);
    }

    public void Write<T>(T value)
    {
        object boxed = value;
        Type type = typeof(T);
        if (type.IsEnum)
        {
            writer.Write(Convert.ToInt32(boxed));
        }
        else if (type == typeof(int))
        {
            writer.Write((int)boxed);
        }
        else if (type == typeof(float))
        {
            writer.Write((float)boxed);
        }
        else if (type == typeof(bool))
        {
            writer.Write((bool)boxed);
        }
        else if (type == typeof(string))
        {
            // A leading flag keeps null apart from the empty string.
            writer.Write(boxed != null);
            if (boxed != null)
            {
                writer.Write((string)boxed);
            }
        }
        else
        {
            throw new NotSupportedException("ES2Writer cannot write " + type.FullName);
        }
        writer.Flush();
    }
}

/// <summary>Reads back, in the same order, what an ES2Writer wrote.</summary>
public class ES2Reader
{
    readonly BinaryReader reader;

    public ES2Reader(Stream stream)
    {
        reader = new BinaryReader(stream, Encoding.UTF8, true);
    }

    public T Read<T>()
    {
        Type type = typeof(T);
        if (type.IsEnum)
        {
            return (T)Enum.ToObject(type, reader.ReadInt32());
        }
        if (type == typeof(int))
        {
            return (T)(object)reader.ReadInt32();
        }
        if (type == typeof(float))
        {
            return (T)(object)reader.ReadSingle();
        }
        if (type == typeof(bool))
        {
            return (T)(object)reader.ReadBoolean();
        }
        if (type == typeof(string))
        {
            return reader.ReadBoolean() ? (T)(object)reader.ReadString() : default(T);
        }
        throw new NotSupportedException("ES2Reader cannot read " + type.FullName);
    }
}
