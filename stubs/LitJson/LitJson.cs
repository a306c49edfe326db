// 替身：LitJson（JsonMapper、JsonData），把工作交给 Newtonsoft.Json。
// Stand-in for LitJson (JsonMapper, JsonData); Newtonsoft.Json does the real work.
// Only what the scripts in src/ use is here; behaviour follows LitJson where callers depend on it:
//  - indexing a missing key throws KeyNotFoundException (callers check ((IDictionary)jd).Contains(key) first);
//  - a JSON null comes back as a C# null;
//  - ToString() of a string value is the raw text, of a number its digits, of a bool "True"/"False";
//  - ToJson() gives JSON text, with non-ASCII characters written as \uXXXX like LitJson does;
//  - only the first JSON value of the text is read, anything after it is ignored.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace LitJson
{
    public static class JsonMapper
    {
        /// <summary>Parses JSON text into a JsonData tree.</summary>
        public static JsonData ToObject(string json)
        {
            if (string.IsNullOrWhiteSpace(json))
                return new JsonData(null);           // LitJson hands back an empty, untyped JsonData here
            // Malformed text throws Newtonsoft's JsonReaderException here, not LitJson's
            // JsonException, so a handler catching JsonException will not see it.
            using (var reader = NewReader(json))
                return JsonData.Wrap(JToken.ReadFrom(reader));
        }

        /// <summary>Fills a new T from JSON text, matching public fields and properties by name.</summary>
        public static T ToObject<T>(string json)
        {
            if (string.IsNullOrWhiteSpace(json))
                return default(T);
            var serializer = JsonSerializer.Create(new JsonSerializerSettings
            {
                DateParseHandling = DateParseHandling.None,
                NullValueHandling = NullValueHandling.Ignore,   // a JSON null leaves the member as it is
            });
            // Going through a JToken lets a number like 80.0 fill an int member (Newtonsoft's text
            // reader would refuse it), and, as in LitJson, only the first JSON value is read.
            using (var reader = NewReader(json))
                return JToken.ReadFrom(reader).ToObject<T>(serializer);
        }

        /// <summary>Writes the public fields and properties of obj as JSON text.</summary>
        public static string ToJson(object obj)
        {
            // JsonSerializer.Create (not JsonConvert) so global JsonConvert.DefaultSettings can't change the output.
            var serializer = JsonSerializer.Create(new JsonSerializerSettings
            {
                StringEscapeHandling = StringEscapeHandling.EscapeNonAscii,   // LitJson writes non-ASCII as \uXXXX
            });
            var text = new StringWriter(CultureInfo.InvariantCulture);
            serializer.Serialize(text, obj);
            return text.ToString();
        }

        static JsonTextReader NewReader(string json)
        {
            return new JsonTextReader(new StringReader(json))
            {
                DateParseHandling = DateParseHandling.None,   // keep date-looking strings as strings
                FloatParseHandling = FloatParseHandling.Double,
            };
        }
    }

    /// <summary>
    /// One node of a parsed JSON document (object, array, string, number or bool).
    /// It is a thin view over a Newtonsoft JToken; children share the same tree.
    /// </summary>
    public class JsonData : IDictionary, IList
    {
        JToken token;   // null until a value is given (LitJson's "uninitialized" JsonData)

        internal JsonData(JToken token) { this.token = token; }

        internal static JsonData Wrap(JToken t)
        {
            return t == null || t.Type == JTokenType.Null ? null : new JsonData(t);
        }

        // ---- what src/ calls ----

        public JsonData this[string key]
        {
            get
            {
                JToken value;
                if (!Obj.TryGetValue(key, out value))
                    throw new KeyNotFoundException("The given key '" + key + "' was not present in the JsonData object.");
                return Wrap(value);
            }
        }

        /// <summary>Element of an array, or (as in LitJson) the index-th member of an object.</summary>
        public JsonData this[int index]
        {
            get
            {
                if (token is JArray array) return Wrap(array[index]);
                if (token is JObject obj) return Wrap(obj.Properties().ElementAt(index).Value);
                throw new InvalidOperationException("Instance of JsonData is not a collection");
            }
        }

        /// <summary>Number of members of an object or elements of an array.</summary>
        public int Count
        {
            get
            {
                if (token is JArray array) return array.Count;
                if (token is JObject obj) return obj.Count;
                throw new InvalidOperationException("Instance of JsonData is not a collection");
            }
        }

        public string ToJson()
        {
            if (token == null) return string.Empty;
            var text = new StringWriter(CultureInfo.InvariantCulture);
            using (var writer = new JsonTextWriter(text) { StringEscapeHandling = StringEscapeHandling.EscapeNonAscii })
                token.WriteTo(writer);
            return text.ToString();
        }

        public override string ToString()
        {
            if (token == null) return "Uninitialized JsonData";
            switch (token.Type)
            {
                case JTokenType.Object: return "JsonData object";
                case JTokenType.Array: return "JsonData array";
                case JTokenType.String: return (string)token;
                default: return Convert.ToString(((JValue)token).Value);   // numbers and bools, as LitJson prints them
            }
        }

        // ---- helpers ----

        /// <summary>This node as an object; an untyped node becomes an empty object, as in LitJson.</summary>
        JObject Obj
        {
            get
            {
                if (token == null) token = new JObject();
                if (token is JObject obj) return obj;
                throw new InvalidOperationException("Instance of JsonData is not a dictionary");
            }
        }

        /// <summary>This node as an array; an untyped node becomes an empty array, as in LitJson.</summary>
        JArray Arr
        {
            get
            {
                if (token == null) token = new JArray();
                if (token is JArray array) return array;
                throw new InvalidOperationException("Instance of JsonData is not a list");
            }
        }

        static JToken ToToken(object value)
        {
            if (value == null) return JValue.CreateNull();
            if (value is JsonData data) return data.token ?? JValue.CreateNull();
            return JToken.FromObject(value);
        }

        // ---- IDictionary (callers use ((IDictionary)jd).Contains(key)) ----

        bool IDictionary.Contains(object key)
        {
            return key is string name && Obj.ContainsKey(name);
        }

        object IDictionary.this[object key]
        {
            get { return this[(string)key]; }
            set { Obj[(string)key] = ToToken(value); }
        }

        void IDictionary.Add(object key, object value) { Obj.Add((string)key, ToToken(value)); }
        void IDictionary.Remove(object key) { Obj.Remove((string)key); }
        void IDictionary.Clear() { Obj.RemoveAll(); }
        ICollection IDictionary.Keys { get { return Obj.Properties().Select(p => p.Name).ToList(); } }
        ICollection IDictionary.Values { get { return Obj.Properties().Select(p => Wrap(p.Value)).ToList(); } }
        bool IDictionary.IsReadOnly { get { return false; } }
        bool IDictionary.IsFixedSize { get { return false; } }

        IDictionaryEnumerator IDictionary.GetEnumerator()
        {
            var entries = new OrderedDictionary();
            foreach (var p in Obj.Properties())
                entries.Add(p.Name, Wrap(p.Value));
            return entries.GetEnumerator();
        }

        // ---- IList ----

        object IList.this[int index]
        {
            get { return this[index]; }
            set { Arr[index] = ToToken(value); }
        }

        int IList.Add(object value) { Arr.Add(ToToken(value)); return Arr.Count - 1; }
        void IList.Insert(int index, object value) { Arr.Insert(index, ToToken(value)); }
        void IList.RemoveAt(int index) { Arr.RemoveAt(index); }
        void IList.Remove(object value) { int i = ((IList)this).IndexOf(value); if (i >= 0) Arr.RemoveAt(i); }
        bool IList.Contains(object value) { return ((IList)this).IndexOf(value) >= 0; }
        int IList.IndexOf(object value)
        {
            var wanted = ToToken(value);
            var array = Arr;
            for (int i = 0; i < array.Count; i++)
                if (JToken.DeepEquals(array[i], wanted)) return i;
            return -1;
        }
        void IList.Clear() { Arr.RemoveAll(); }
        bool IList.IsReadOnly { get { return false; } }
        bool IList.IsFixedSize { get { return false; } }

        // ---- ICollection / IEnumerable ----

        bool ICollection.IsSynchronized { get { return false; } }
        object ICollection.SyncRoot { get { return this; } }

        void ICollection.CopyTo(Array target, int index)
        {
            foreach (var item in this)
                target.SetValue(item, index++);
        }

        /// <summary>Arrays yield their elements, objects yield KeyValuePair&lt;string, JsonData&gt;.</summary>
        IEnumerator IEnumerable.GetEnumerator()
        {
            if (token is JArray array) return array.Select(Wrap).GetEnumerator();
            if (token is JObject obj)
                return obj.Properties().Select(p => new KeyValuePair<string, JsonData>(p.Name, Wrap(p.Value))).GetEnumerator();
            throw new InvalidOperationException("Instance of JsonData is not a collection");
        }
    }
}
