// Stand-in of Unity's prefab assets: one JSON file per prefab under Resources, built into a
// GameObject tree with its components and their field values, then woken as Instantiate does.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using UnityEngine.Events;

namespace UnityEngine
{
    internal static class Prefab
    {
        internal sealed class Node
        {
            public string name { get; set; }
            public bool active { get; set; } = true;
            public float[] position { get; set; }
            public float[] scale { get; set; }
            public Dictionary<string, Dictionary<string, JsonElement>> components { get; set; } = new();
            public List<Node> children { get; set; } = new();
        }

        static readonly Dictionary<string, Node> parsed = new Dictionary<string, Node>();
        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

        internal static Node Parse(string file)
        {
            if (!parsed.TryGetValue(file, out var node))
            {
                node = JsonSerializer.Deserialize<Node>(File.ReadAllText(file));
                node.name ??= Path.GetFileNameWithoutExtension(file);
                parsed[file] = node;
            }
            return node;
        }

        internal static GameObject Build(Node node)
        {
            var made = new List<(Component, Dictionary<string, JsonElement>)>();
            GameObject root = Make(node, null, made);
            root.name += "(Clone)";
            foreach (var (c, fields) in made)
                foreach (var f in fields) Assign(c, f.Key, f.Value, root);
            Messages.AwakeTree(root);
            return root;
        }

        static GameObject Make(Node node, Transform parent, List<(Component, Dictionary<string, JsonElement>)> made)
        {
            var go = new GameObject(node.name);
            go.transform.SetParent(parent, false);
            if (node.position != null) go.transform.localPosition = new Vector3(node.position[0], node.position[1]);
            if (node.scale != null) go.transform.localScale = new Vector3(node.scale[0], node.scale[1], 1);
            go.SetActive(node.active);
            foreach (var c in node.components)
                made.Add((go.AddComponent(TypeNamed(c.Key), false), c.Value));
            foreach (var child in node.children) Make(child, go.transform, made);
            return go;
        }

        static Type TypeNamed(string name)
        {
            if (!types.TryGetValue(name, out var type))
                types[name] = type = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes())
                    .First(t => t.Name == name && typeof(Component).IsAssignableFrom(t));
            return type;
        }

        static void Assign(Component c, string member, JsonElement value, GameObject root)
        {
            const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            FieldInfo field = null;
            for (var t = c.GetType(); field == null && t != null; t = t.BaseType) field = t.GetField(member, all | BindingFlags.DeclaredOnly);
            if (field != null && typeof(UnityEvent).IsAssignableFrom(field.FieldType))
            {
                Wire((UnityEvent)field.GetValue(c), c.gameObject, value.GetString());
                return;
            }
            if (field != null) { field.SetValue(c, Convert(value, field.FieldType, root)); return; }
            var property = c.GetType().GetProperty(member, all);
            property.SetValue(c, Convert(value, property.PropertyType, root));
        }

        /// <summary>"Type.Method": the method of the nearest component of that type on the object or its parents.</summary>
        static void Wire(UnityEvent e, GameObject go, string call)
        {
            string[] parts = call.Split('.');
            Type type = TypeNamed(parts[0]);
            Component target = null;
            for (var t = go.transform; target == null; t = t.parent) target = t.gameObject.GetComponent(type);
            MethodInfo method = type.GetMethod(parts[1], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
            e.AddListener(() => method.Invoke(target, null));
        }

        static object Convert(JsonElement v, Type type, GameObject root)
        {
            if (type == typeof(Vector2)) return new Vector2(v[0].GetSingle(), v[1].GetSingle());
            // Only x and y are read, so every Vector3 from a prefab has z = 0, while a Unity
            // prefab keeps all three components.
            if (type == typeof(Vector3)) return new Vector3(v[0].GetSingle(), v[1].GetSingle());
            if (type.IsArray)
            {
                var array = Array.CreateInstance(type.GetElementType(), v.GetArrayLength());
                for (int i = 0; i < array.Length; i++) array.SetValue(Convert(v[i], type.GetElementType(), root), i);
                return array;
            }
            if (type == typeof(bool)) return v.GetBoolean();
            if (type == typeof(int)) return v.GetInt32();
            if (type == typeof(float)) return v.GetSingle();
            string s = v.GetString();
            if (type == typeof(string)) return s;
            if (type.IsEnum) return Enum.Parse(type, s);
            if (type == typeof(Color))
            {
                float Hex(int i) => int.Parse(s.Substring(i, 2), NumberStyles.HexNumber) / 255f;
                return new Color(Hex(1), Hex(3), Hex(5), s.Length > 7 ? Hex(7) : 1);
            }
            var go = root;
            foreach (var part in s.Split('/', StringSplitOptions.RemoveEmptyEntries))
                go = go.transform.children.Select(t => t.gameObject).First(g => g.name == part);
            // References are written as slash paths of child names from the prefab root; Unity
            // prefabs store references to the objects themselves.
            return type == typeof(GameObject) ? go : go.GetComponent(type);
        }
    }
}
