// Stand-in for Easy Save 3's ES3Writer and ES3Reader: the property-by-property view of one JSON object that ES3Types write and read.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

public class ES3Writer
{
    internal readonly JObject obj = new JObject();

    internal ES3Writer()
    {
    }

    public void WriteProperty(string name, object value, ES3Type type)
    {
        obj[name] = type.Write(value);
    }

    /// <summary>Writes through the ES3Type of T (or of the value's own type when T is object).</summary>
    public void WriteProperty<T>(string name, T value)
    {
        Type type = typeof(T) == typeof(object) && value != null ? value.GetType() : typeof(T);
        WriteProperty(name, value, ES3TypeMgr.Get(type));
    }
}

public class ES3Reader
{
    readonly JObject obj;
    JToken current;
    bool inProperty;

    internal ES3Reader(JObject obj)
    {
        this.obj = obj;
    }

    /// <summary>Each property name in turn; Read or Skip then applies to that property's value.</summary>
    public IEnumerable<string> Properties
    {
        get
        {
            foreach (JProperty property in obj.Properties().ToList())
            {
                current = property.Value;
                inProperty = true;
                yield return property.Name;
            }
            current = null;
            inProperty = false;
        }
    }

    public T Read<T>(ES3Type type)
    {
        if (!inProperty)
        {
            throw new InvalidOperationException("ES3Reader.Read can only be called while iterating Properties.");
        }
        return (T)type.Read<T>(current);
    }

    public T Read<T>()
    {
        return Read<T>(ES3TypeMgr.Get(typeof(T)));
    }

    public void Skip()
    {
        if (!inProperty)
        {
            throw new InvalidOperationException("ES3Reader.Skip can only be called while iterating Properties.");
        }
    }
}
