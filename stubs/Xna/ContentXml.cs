// Stand-in for XNA 3.1 (see README): the one XML content format (<XnaContent><Asset Type="...">), read by reflection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Xml.Linq;

namespace Microsoft.Xna.Framework.Content
{
    // Called on an object once the reader has filled its members.
    internal interface IContentLoaded
    {
        void Loaded(ContentManager manager);
    }

    internal static class ContentXml
    {
        const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly CultureInfo Invariant = CultureInfo.InvariantCulture;

        public static object ReadAsset(string file, Type type, ContentManager manager)
        {
            try
            {
                return Read(XDocument.Load(file).Root.Element("Asset"), type, manager);
            }
            catch (Exception e) when (!(e is ContentLoadException))
            {
                throw new ContentLoadException("Cannot read " + file + ": " + e.Message, e);
            }
        }

        static Type FindType(string name)
        {
            if (name.EndsWith("[]")) return FindType(name.Substring(0, name.Length - 2)).MakeArrayType();
            return Type.GetType(name)
                ?? AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name)).FirstOrDefault(t => t != null)
                ?? throw new FormatException("Unknown type " + name);
        }

        static object Read(XElement e, Type type, ContentManager manager)
        {
            string asset = (string)e.Attribute("Asset");
            if (asset != null) return manager.Load(asset, type);
            string typeName = (string)e.Attribute("Type");
            if (typeName != null) type = FindType(typeName);
            string text = e.Value.Trim();
            if (type == typeof(string)) return e.Value;
            if (type.IsEnum) return Enum.Parse(type, text);
            if (type == typeof(TimeSpan)) return XmlConvert.ToTimeSpan(text);
            if (type.IsPrimitive || type == typeof(decimal)) return Convert.ChangeType(text, type, Invariant);
            FieldInfo[] floats = FloatFields(type);
            if (floats != null)
            {
                IList values = ReadList(e, type, manager);
                return values.Count == 1 ? values[0] : throw new FormatException($"<{e.Name}> needs {floats.Length} numbers.");
            }
            if (type.IsArray)
            {
                IList items = ReadList(e, type.GetElementType(), manager);
                Array array = Array.CreateInstance(type.GetElementType(), items.Count);
                items.CopyTo(array, 0);
                return array;
            }
            Type generic = type.IsGenericType ? type.GetGenericTypeDefinition() : null;
            if (generic == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (object item in ReadList(e, type.GetGenericArguments()[0], manager)) list.Add(item);
                return list;
            }
            if (generic == typeof(Dictionary<,>))
            {
                var dictionary = (IDictionary)Activator.CreateInstance(type);
                Type[] kv = type.GetGenericArguments();
                foreach (XElement item in e.Elements("Item"))
                    dictionary.Add(Read(item.Element("Key"), kv[0], manager), Read(item.Element("Value"), kv[1], manager));
                return dictionary;
            }
            object obj = Activator.CreateInstance(type, true);
            foreach (XElement child in e.Elements())
            {
                MemberInfo member = FindMember(type, child.Name.LocalName)
                    ?? throw new FormatException($"{type.FullName} has no member <{child.Name.LocalName}> to read.");
                if (member is FieldInfo field) field.SetValue(obj, Read(child, field.FieldType, manager));
                else
                {
                    var property = (PropertyInfo)member;
                    property.GetSetMethod(true).Invoke(obj, new[] { Read(child, property.PropertyType, manager) });
                }
            }
            (obj as IContentLoaded)?.Loaded(manager);
            return obj;
        }

        // Numbers and number structs as one space-separated list; anything else as <Item> children.
        static IList ReadList(XElement e, Type itemType, ContentManager manager)
        {
            FieldInfo[] floats = FloatFields(itemType);
            if (e.HasElements || !(itemType.IsPrimitive || floats != null))
                return e.Elements("Item").Select(item => Read(item, itemType, manager)).ToList();
            string[] numbers = e.Value.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (floats == null) return numbers.Select(n => Convert.ChangeType(n, itemType, Invariant)).ToList();
            if (numbers.Length % floats.Length != 0)
                throw new FormatException($"<{e.Name}>: {numbers.Length} numbers do not make whole {itemType.Name} values.");
            var items = new List<object>();
            for (int i = 0; i < numbers.Length; i += floats.Length)
            {
                object value = Activator.CreateInstance(itemType);
                for (int j = 0; j < floats.Length; j++) floats[j].SetValue(value, float.Parse(numbers[i + j], Invariant));
                items.Add(value);
            }
            return items;
        }

        // Vector2/3/4 as X Y Z W, Matrix as M11 M12 ... M44.
        static FieldInfo[] FloatFields(Type type)
        {
            if (type.Namespace != "Microsoft.Xna.Framework" || !type.IsValueType) return null;
            IEnumerable<string> names = type.Name == "Matrix" ? Enumerable.Range(0, 16).Select(i => "M" + (i / 4 + 1) + (i % 4 + 1))
                : type.Name.StartsWith("Vector") ? "XYZW".Select(c => c.ToString()) : null;
            return names?.Select(n => type.GetField(n)).TakeWhile(f => f != null).ToArray();
        }

        // Public fields and settable properties, or any member marked [ContentSerializer].
        static MemberInfo FindMember(Type type, string name)
        {
            for (Type t = type; t != null; t = t.BaseType)
                foreach (MemberInfo m in t.GetMembers(Declared))
                {
                    var attribute = m.GetCustomAttribute<ContentSerializerAttribute>();
                    if ((attribute?.ElementName ?? m.Name) != name) continue;
                    if (m is FieldInfo f && (attribute != null || f.IsPublic && !f.IsInitOnly)) return m;
                    if (m is PropertyInfo p && p.GetIndexParameters().Length == 0
                        && (attribute != null ? p.GetSetMethod(true) != null : p.GetSetMethod() != null && p.GetGetMethod() != null)) return m;
                }
            return null;
        }
    }
}
