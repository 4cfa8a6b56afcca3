// Stand-in for Easy Save 2's ES2Type, ES2Writer and ES2Reader: unnamed enum values written in order to a stream and read back in the same order.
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

    /// <summary>A new component to fill, on a new GameObject of its own.</summary>
    protected T GetOrCreate<T>() where T : Component
    {
        return new GameObject(typeof(T).Name).AddComponent<T>();
    }
}

/// <summary>Writes enums as their int with a BinaryWriter.</summary>
public class ES2Writer
{
    readonly BinaryWriter writer;

    public ES2Writer(Stream stream)
    {
        writer = new BinaryWriter(stream, Encoding.UTF8, true);
    }

    public void Write<T>(T value)
    {
        writer.Write(Convert.ToInt32(value));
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
        return (T)Enum.ToObject(typeof(T), reader.ReadInt32());
    }
}
