/*
 * Turns a value of type T into bytes and back by walking it recursively by declared type. A
 * reference is prefixed with a presence flag. Primitives are written directly, integral types and
 * enums widen to Int64, and lists and arrays are written as a count followed by their items. Other
 * types are written as their serializable fields, base class first. No type names are stored, so
 * reading must use the same T and the same field layout, and a field's declared type, not the
 * runtime type, decides what is written and read back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;

/// <summary>
/// Binary form of [Serializable] data: every instance field (not [NonSerialized]) in declaration
/// order, written by its declared type; lists and arrays as a count and their items. Objects are
/// made without running a constructor, as .NET's binary formatter did.
/// </summary>
public class BinarySerialize : ISerialize
{
    public void SerializeToFile<T>(string path, T data)
    {
        byte[] datas;
        SerializeToMemory(out datas, data);
        File.WriteAllBytes(path, datas);
    }

    public void SerializeToMemory<T>(out byte[] datas, T data)
    {
        var ms = new MemoryStream();
        using (var writer = new BinaryWriter(ms))
        {
            Write(writer, typeof(T), data);
        }
        // ToArray still works after the using block has closed the stream, and the block flushes
        // the writer first.
        datas = ms.ToArray();
    }

    public T DeserializeFromFile<T>(string path)
    {
        return DeserializeFromMemory<T>(File.ReadAllBytes(path));
    }

    public T DeserializeFromMemory<T>(byte[] datas)
    {
        using (var reader = new BinaryReader(new MemoryStream(datas)))
        {
            return (T)Read(reader, typeof(T));
        }
    }

    /// <summary>
    /// Types are pushed from the given type up to its root and then enumerated from the top of the
    /// stack. For class B : A, A's fields therefore come before B's. The NotSerialized flag is the
    /// one [NonSerialized] sets.
    /// </summary>
    private static IEnumerable<FieldInfo> Fields(Type type)
    {
        var stack = new Stack<Type>();
        for (Type t = type; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
        {
            stack.Push(t);
        }
        foreach (Type t in stack)
        {
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if ((f.Attributes & FieldAttributes.NotSerialized) == 0)
                {
                    yield return f;
                }
            }
        }
    }

    private static Type ItemType(Type type)
    {
        if (type.IsArray)
        {
            return type.GetElementType();
        }
        // List<int> gives int, and string[] gives string.
        return type.IsGenericType && typeof(IList).IsAssignableFrom(type) ? type.GetGenericArguments()[0] : null;
    }

    private static void Write(BinaryWriter w, Type type, object value)
    {
        // Only reference types (strings, arrays, lists, classes) carry the presence flag; a value
        // type is always written.
        if (!type.IsValueType)
        {
            w.Write(value != null);
            if (value == null)
            {
                return;
            }
        }
        switch (Type.GetTypeCode(type))
        {
            case TypeCode.Boolean: w.Write((bool)value); return;
            case TypeCode.Single: w.Write((float)value); return;
            case TypeCode.Double: w.Write((double)value); return;
            case TypeCode.Decimal: w.Write((decimal)value); return;
            case TypeCode.UInt64: w.Write((ulong)value); return;
            case TypeCode.String: w.Write((string)value); return;
            case TypeCode.Object: break;
            // This covers the remaining integral types and enums, whose type code is that of their
            // underlying type. A byte 200 becomes an 8-byte long 200. UInt64 has its own case
            // above because values over long.MaxValue don't fit in an Int64.
            default: w.Write(Convert.ToInt64(value)); return;
        }
        Type itemType = ItemType(type);
        if (itemType != null)
        {
            var list = (IList)value;
            w.Write(list.Count);
            foreach (object item in list)
            {
                Write(w, itemType, item);
            }
            return;
        }
        foreach (FieldInfo f in Fields(type))
        {
            Write(w, f.FieldType, f.GetValue(value));
        }
    }

    private static object Read(BinaryReader r, Type type)
    {
        if (!type.IsValueType && !r.ReadBoolean())
        {
            return null;
        }
        switch (Type.GetTypeCode(type))
        {
            case TypeCode.Boolean: return r.ReadBoolean();
            case TypeCode.Single: return r.ReadSingle();
            case TypeCode.Double: return r.ReadDouble();
            case TypeCode.Decimal: return r.ReadDecimal();
            case TypeCode.UInt64: return r.ReadUInt64();
            case TypeCode.String: return r.ReadString();
            case TypeCode.Object: break;
            default:
                long number = r.ReadInt64();
                // The long goes back to the declared type: an enum through Enum.ToObject, and a
                // byte field's 200 through ChangeType.
                return type.IsEnum ? Enum.ToObject(type, number) : Convert.ChangeType(number, type);
        }
        Type itemType = ItemType(type);
        if (itemType != null)
        {
            int count = r.ReadInt32();
            // An array is made at full length and filled by index, while a list is made with its
            // parameterless constructor and appended to.
            IList list = type.IsArray ? Array.CreateInstance(itemType, count) : (IList)Activator.CreateInstance(type);
            for (int i = 0; i < count; i++)
            {
                object item = Read(r, itemType);
                if (type.IsArray)
                {
                    list[i] = item;
                }
                else
                {
                    list.Add(item);
                }
            }
            return list;
        }
        // No constructor or field initializer runs, and every field is then set from the stream in
        // the same order Fields gave on writing.
        object obj = RuntimeHelpers.GetUninitializedObject(type);
        foreach (FieldInfo f in Fields(type))
        {
            f.SetValue(obj, Read(r, f.FieldType));
        }
        return obj;
    }
}
