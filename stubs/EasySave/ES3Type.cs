// Stand-in for Easy Save 3's types: how each kind of value becomes JSON and back (built-ins, the project's ES3Types, collections, plain classes).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;

public abstract class ES3Type
{
    public Type type;

    public ES3Type(Type type)
    {
        this.type = type;
    }

    internal abstract JToken Write(object value);

    internal abstract object Read<T>(JToken token);

    internal static bool IsNull(JToken token)
    {
        return token == null || token.Type == JTokenType.Null;
    }
}

/// <summary>A class or struct written as a JSON object, one property at a time.</summary>
public abstract class ES3ObjectType : ES3Type
{
    public ES3ObjectType(Type type) : base(type)
    {
    }

    protected abstract void WriteObject(object obj, ES3Writer writer);

    protected abstract void ReadObject<T>(ES3Reader reader, object obj);

    protected abstract object ReadObject<T>(ES3Reader reader);

    internal override JToken Write(object value)
    {
        if (value == null)
        {
            return JValue.CreateNull();
        }
        var writer = new ES3Writer();
        WriteObject(value, writer);
        return writer.obj;
    }

    internal override object Read<T>(JToken token)
    {
        if (IsNull(token))
        {
            return null;
        }
        return ReadObject<T>(new ES3Reader((JObject)token));
    }
}

/// <summary>An array or a List&lt;T&gt; written as a JSON array through its element type.</summary>
public class ES3ArrayType : ES3Type
{
    public ES3Type elementType;

    public ES3ArrayType(Type arrayType, ES3Type elementType) : base(arrayType)
    {
        this.elementType = elementType;
    }

    internal override JToken Write(object value)
    {
        if (value == null)
        {
            return JValue.CreateNull();
        }
        var array = new JArray();
        foreach (object item in (IEnumerable)value)
        {
            array.Add(elementType.Write(item));
        }
        return array;
    }

    internal override object Read<T>(JToken token)
    {
        if (IsNull(token))
        {
            return null;
        }
        var items = (JArray)token;
        IList list = type.IsArray ? Array.CreateInstance(type.GetElementType(), items.Count) : (IList)Activator.CreateInstance(type);
        for (int i = 0; i < items.Count; i++)
        {
            object item = elementType.Read<object>(items[i]);
            if (type.IsArray) list[i] = item; else list.Add(item);
        }
        return list;
    }
}

/// <summary>A Dictionary&lt;string,V&gt; written as a JSON object.</summary>
public class ES3DictionaryType : ES3Type
{
    public ES3Type valueType;

    public ES3DictionaryType(Type dictionaryType, ES3Type valueType) : base(dictionaryType)
    {
        this.valueType = valueType;
    }

    internal override JToken Write(object value)
    {
        if (value == null)
        {
            return JValue.CreateNull();
        }
        var obj = new JObject();
        foreach (DictionaryEntry entry in (IDictionary)value)
        {
            // A key that is not a string fails this cast here, while Easy Save 3 saves
            // dictionaries whose keys are of any type it supports.
            obj[(string)entry.Key] = valueType.Write(entry.Value);
        }
        return obj;
    }

    internal override object Read<T>(JToken token)
    {
        if (IsNull(token))
        {
            return null;
        }
        var dictionary = (IDictionary)Activator.CreateInstance(type);
        foreach (JProperty property in ((JObject)token).Properties())
        {
            dictionary[property.Name] = valueType.Read<object>(property.Value);
        }
        return dictionary;
    }
}

/// <summary>
/// A class with no ES3Type of its own (such as HintTrigger): its public fields, each through its
/// own type. It needs a parameterless constructor to be read back.
/// </summary>
public class ES3ReflectedType : ES3ObjectType
{
    public ES3ReflectedType(Type type) : base(type)
    {
    }

    IEnumerable<FieldInfo> Fields()
    {
        // Only public instance fields are found, so private fields marked with SerializeField keep
        // their defaults here, whereas Easy Save 3 follows Unity's serialization rules and saves
        // those too.
        return type.GetFields(BindingFlags.Instance | BindingFlags.Public).Where(f => !f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsInitOnly && !f.IsLiteral);
    }

    protected override void WriteObject(object obj, ES3Writer writer)
    {
        foreach (FieldInfo field in Fields())
        {
            writer.WriteProperty(field.Name, field.GetValue(obj), ES3TypeMgr.Get(field.FieldType));
        }
    }

    protected override void ReadObject<T>(ES3Reader reader, object obj)
    {
        foreach (string propertyName in reader.Properties)
        {
            FieldInfo field = Fields().FirstOrDefault(f => f.Name == propertyName);
            if (field == null)
            {
                reader.Skip();
                continue;
            }
            field.SetValue(obj, reader.Read<object>(ES3TypeMgr.Get(field.FieldType)));
        }
    }

    protected override object ReadObject<T>(ES3Reader reader)
    {
        object instance = Activator.CreateInstance(type);
        ReadObject<T>(reader, instance);
        return instance;
    }
}

/// <summary>A built-in type written as a plain JSON value; null stays null.</summary>
public abstract class ES3ValueType : ES3Type
{
    protected ES3ValueType(Type type) : base(type)
    {
    }

    internal override JToken Write(object value)
    {
        return value == null ? JValue.CreateNull() : new JValue(value);
    }

    internal override object Read<T>(JToken token)
    {
        return IsNull(token) ? null : token.ToObject(type);
    }
}

public class ES3Type_string : ES3ValueType
{
    public static ES3Type Instance = new ES3Type_string();

    ES3Type_string() : base(typeof(string))
    {
    }
}

public class ES3Type_bool : ES3ValueType
{
    public static ES3Type Instance = new ES3Type_bool();

    ES3Type_bool() : base(typeof(bool))
    {
    }
}

public class ES3Type_int : ES3ValueType
{
    public static ES3Type Instance = new ES3Type_int();

    ES3Type_int() : base(typeof(int))
    {
    }
}

public class ES3Type_float : ES3ValueType
{
    public static ES3Type Instance = new ES3Type_float();

    ES3Type_float() : base(typeof(float))
    {
    }
}

/// <summary>
/// Finds the ES3Type for a Type. Every non-abstract ES3Type subclass with a public parameterless
/// constructor in the loaded assemblies is created once (which sets its static Instance); element
/// types first, since array types capture their element type's Instance when constructed. Other
/// arrays, lists, dictionaries and plain classes get a type built on first use.
/// </summary>
static class ES3TypeMgr
{
    static readonly Dictionary<Type, ES3Type> types = new Dictionary<Type, ES3Type>();
    static readonly HashSet<Type> created = new HashSet<Type>();
    static int scannedAssemblies;

    internal static ES3Type Get(Type type)
    {
        lock (types)
        {
            ES3Type found;
            if (types.Count == 0)
            {
                Add(ES3Type_string.Instance);
                Add(ES3Type_bool.Instance);
                Add(ES3Type_int.Instance);
                Add(ES3Type_float.Instance);
            }
            if (types.TryGetValue(type, out found))
            {
                return found;
            }
            Scan();
            if (types.TryGetValue(type, out found))
            {
                return found;
            }
            found = Build(type);
            types[type] = found;
            return found;
        }
    }

    static void Add(ES3Type es3Type)
    {
        if (!types.ContainsKey(es3Type.type))
        {
            types[es3Type.type] = es3Type;
        }
    }

    static void Scan()
    {
        Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
        if (assemblies.Length == scannedAssemblies)
        {
            return;
        }
        scannedAssemblies = assemblies.Length;
        List<Type> found = assemblies.SelectMany(LoadableTypes)
            .Where(t => typeof(ES3Type).IsAssignableFrom(t) && !t.IsAbstract && !t.ContainsGenericParameters
                && t.GetConstructor(Type.EmptyTypes) != null && !created.Contains(t))
            .OrderBy(t => typeof(ES3ArrayType).IsAssignableFrom(t) ? 1 : 0)
            .ToList();
        foreach (Type t in found)
        {
            created.Add(t);
            Add((ES3Type)Activator.CreateInstance(t));
        }
    }

    static IEnumerable<Type> LoadableTypes(Assembly assembly)
    {
        try
        {
            return assembly.GetTypes();
        }
        catch (ReflectionTypeLoadException e)
        {
            return e.Types.Where(t => t != null);
        }
    }

    static ES3Type Build(Type type)
    {
        // Only one-dimensional arrays get an array type here, whereas Easy Save 3 also saves two-
        // and three-dimensional arrays; in this stub those go on to the later cases.
        if (type.IsArray && type.GetArrayRank() == 1)
        {
            return new ES3ArrayType(type, Get(type.GetElementType()));
        }
        // Of the collections only List<T> and Dictionary<K,V> are recognised here, while Easy Save
        // 3 also saves collections such as HashSet, Queue and Stack, which this stub treats as
        // plain classes.
        if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
        {
            return new ES3ArrayType(type, Get(type.GetGenericArguments()[0]));
        }
        if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Dictionary<,>))
        {
            return new ES3DictionaryType(type, Get(type.GetGenericArguments()[1]));
        }
        // Enums and primitives without an ES3Type, such as double or long, throw here, though Easy
        // Save 3 saves them; UnityEngine.Object types are refused too, which Easy Save 3 can save.
        if (type.IsPrimitive || type.IsEnum || type.IsAbstract || type.IsInterface || type == typeof(object)
            || typeof(UnityEngine.Object).IsAssignableFrom(type))
        {
            throw new NotSupportedException("ES3Type for " + type.FullName + " is not supported by this stand-in.");
        }
        return new ES3ReflectedType(type);
    }
}
