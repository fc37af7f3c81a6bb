// Stand-in for UnityEngine.JsonUtility: Unity's field rules for JSON (public or [SerializeField] fields of [Serializable] types).
using System;
using System.Buffers;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Serializes the fields Unity serializes: public or [SerializeField], not static, readonly or [NonSerialized],
    /// whose type is a primitive, string, enum (as its number), a UnityEngine struct (Vector3 as {"x","y","z"},
    /// Color as {"r","g","b","a"}...), a [Serializable] class or struct, or an array / List of those.
    /// References to UnityEngine.Object, properties and other types are left out. The root object's own type needs
    /// no [Serializable]. On reading, fields missing from the JSON keep the values the constructor gave them.
    /// </summary>
    public static class JsonUtility
    {
        const int MaxDepth = 10;
        static readonly ConcurrentDictionary<Type, FieldInfo[]> fieldCache = new ConcurrentDictionary<Type, FieldInfo[]>();

        public static string ToJson(object obj) => ToJson(obj, false);

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            var buffer = new ArrayBufferWriter<byte>();
            var options = new JsonWriterOptions { Indented = prettyPrint, IndentSize = 4, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping, SkipValidation = true };
            using (var w = new Utf8JsonWriter(buffer, options))
                WriteObject(w, obj, obj.GetType(), 0);
            return Encoding.UTF8.GetString(buffer.WrittenSpan);
        }

        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));

        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            if (type == null) throw new ArgumentNullException(nameof(type));
            if (type.IsAbstract || typeof(Object).IsAssignableFrom(type))
                throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            object result = Create(type);
            Overwrite(json, result, type);
            return result;
        }

        /// <summary>
        /// This is private, and nothing here overwrites an existing object. In Unity,
        /// JsonUtility.FromJsonOverwrite is public and also fills existing MonoBehaviour and
        /// ScriptableObject instances.
        /// </summary>
        static void Overwrite(string json, object target, Type type)
        {
            JsonDocument doc;
            try { doc = JsonDocument.Parse(json, new JsonDocumentOptions { AllowTrailingCommas = true }); }
            catch (JsonException e) { throw new ArgumentException("JSON parse error: " + e.Message, e); }
            using (doc)
            {
                if (doc.RootElement.ValueKind != JsonValueKind.Object) throw new ArgumentException("JSON must represent an object type.");
                Populate(target, type, doc.RootElement, 0);
            }
        }

        // ---- which fields and types

        static FieldInfo[] Fields(Type type) => fieldCache.GetOrAdd(type, t =>
        {
            var chain = new List<Type>();
            for (var c = t; c != null && c != typeof(object) && c != typeof(ValueType); c = c.BaseType)
            {
                if (c.Assembly == typeof(JsonUtility).Assembly && typeof(Object).IsAssignableFrom(c)) break;
                chain.Insert(0, c);
            }
            bool unityStruct = IsUnityStruct(t);
            var list = new List<FieldInfo>();
            foreach (var c in chain)
                foreach (var f in c.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || !IsSerializable(f.FieldType, true)) continue;
                    if (f.IsPublic || (!unityStruct && f.IsDefined(typeof(SerializeField), true))) list.Add(f);
                }
            return list.ToArray();
        });

        static bool IsUnityStruct(Type t) => t.IsValueType && !t.IsPrimitive && !t.IsEnum && t.Namespace == "UnityEngine" && t.Assembly == typeof(JsonUtility).Assembly;

        static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

        static Type ElementType(Type t) => t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];

        static bool IsSerializable(Type t, bool allowCollection)
        {
            if (t.IsPrimitive) return t != typeof(IntPtr) && t != typeof(UIntPtr);
            if (t == typeof(string) || t.IsEnum) return true;
            if (typeof(Object).IsAssignableFrom(t)) return false;
            if (t.IsArray) return allowCollection && t.GetArrayRank() == 1 && IsSerializable(t.GetElementType(), false);
            if (IsList(t)) return allowCollection && IsSerializable(t.GetGenericArguments()[0], false);
            if (IsUnityStruct(t)) return true;
            if (t.IsAbstract || t.IsInterface || typeof(Delegate).IsAssignableFrom(t) || t.IsPointer) return false;
            if (t.Namespace != null && (t.Namespace == "System" || t.Namespace.StartsWith("System."))) return false;
            return t.IsDefined(typeof(SerializableAttribute), false);
        }

        static object Create(Type type)
        {
            if (type.IsValueType) return Activator.CreateInstance(type);
            if (type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                return Activator.CreateInstance(type, true);
            return RuntimeHelpers.GetUninitializedObject(type);
        }

        // ---- writing

        static void WriteObject(Utf8JsonWriter w, object obj, Type type, int depth)
        {
            w.WriteStartObject();
            foreach (var f in Fields(type))
            {
                var ft = f.FieldType;
                bool composite = !ft.IsPrimitive && ft != typeof(string) && !ft.IsEnum && !IsUnityStruct(ft);
                if (composite && depth >= MaxDepth) continue;
                w.WritePropertyName(f.Name);
                WriteValue(w, f.GetValue(obj), ft, depth + 1);
            }
            w.WriteEndObject();
        }

        static void WriteValue(Utf8JsonWriter w, object value, Type type, int depth)
        {
            if (type == typeof(string)) { w.WriteStringValue((string)value ?? ""); return; }
            if (type == typeof(bool)) { w.WriteBooleanValue((bool)value); return; }
            if (type == typeof(float)) { w.WriteRawValue(((float)value).ToString("R", CultureInfo.InvariantCulture), true); return; }
            if (type == typeof(double)) { w.WriteRawValue(((double)value).ToString("R", CultureInfo.InvariantCulture), true); return; }
            if (type == typeof(ulong)) { w.WriteNumberValue((ulong)value); return; }
            if (type.IsPrimitive || type.IsEnum) { w.WriteNumberValue(Convert.ToInt64(value, CultureInfo.InvariantCulture)); return; }
            if (type.IsArray || IsList(type))
            {
                var element = ElementType(type);
                w.WriteStartArray();
                if (value is IList list)
                    foreach (var item in list) WriteValue(w, item, element, depth);
                w.WriteEndArray();
                return;
            }
            WriteObject(w, value ?? Create(type), type, depth);
        }

        // ---- reading

        static void Populate(object target, Type type, JsonElement json, int depth)
        {
            foreach (var f in Fields(type))
            {
                if (!json.TryGetProperty(f.Name, out var value)) continue;
                if (Read(value, f.FieldType, f.GetValue(target), depth + 1, out var result)) f.SetValue(target, result);
            }
        }

        /// <summary>Reads value as type; false (field left as is) when the JSON kind does not fit the type.</summary>
        static bool Read(JsonElement value, Type type, object existing, int depth, out object result)
        {
            result = null;
            switch (value.ValueKind)
            {
                case JsonValueKind.String:
                    if (type == typeof(string)) { result = value.GetString(); return true; }
                    return false;
                case JsonValueKind.True:
                case JsonValueKind.False:
                    if (type == typeof(bool)) { result = value.GetBoolean(); return true; }
                    return false;
                case JsonValueKind.Number:
                    return ReadNumber(value, type, out result);
                case JsonValueKind.Array:
                    if (!type.IsArray && !IsList(type)) return false;
                    var element = ElementType(type);
                    var items = new List<object>();
                    foreach (var item in value.EnumerateArray())
                        items.Add(Read(item, element, null, depth, out var r) ? r : Default(element));
                    if (type.IsArray)
                    {
                        var array = Array.CreateInstance(element, items.Count);
                        for (int i = 0; i < items.Count; i++) array.SetValue(items[i], i);
                        result = array;
                    }
                    else
                    {
                        var list = (IList)Activator.CreateInstance(type);
                        foreach (var item in items) list.Add(item);
                        result = list;
                    }
                    return true;
                case JsonValueKind.Object:
                    if (type.IsPrimitive || type == typeof(string) || type.IsEnum || type.IsArray || IsList(type)) return false;
                    if (depth > MaxDepth) return false;
                    result = existing ?? Create(type);
                    Populate(result, type, value, depth);
                    return true;
                default:
                    return false;
            }
        }

        static object Default(Type type)
        {
            if (type == typeof(string)) return "";
            if (type.IsValueType) return Activator.CreateInstance(type);
            if (type.IsArray || IsList(type)) return null;
            return Create(type);
        }

        static bool ReadNumber(JsonElement value, Type type, out object result)
        {
            result = null;
            if ((!type.IsPrimitive && !type.IsEnum) || type == typeof(bool)) return false;
            try
            {
                if (type == typeof(float)) { result = (float)value.GetDouble(); return true; }
                if (type == typeof(double)) { result = value.GetDouble(); return true; }
                long whole = value.TryGetInt64(out long l) ? l : (long)Math.Truncate(value.GetDouble());
                if (type.IsEnum) { result = Enum.ToObject(type, whole); return true; }
                if (type == typeof(ulong)) { result = value.TryGetUInt64(out ulong ul) ? ul : (ulong)whole; return true; }
                result = Convert.ChangeType(whole, type, CultureInfo.InvariantCulture);
                return true;
            }
            catch (OverflowException) { return false; }
        }
    }
}
