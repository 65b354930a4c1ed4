// Stand-in of the Unity engine's Instantiate: clones a whole object tree with its components and their
// serialized fields (public, or marked [SerializeField]; the engine stand-in's own components copy all
// their fields), and points references that lead inside the cloned tree at the clones, as Unity does.
// Listeners added to a UnityEvent whose target is inside the tree are pointed at the clones too.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
        static readonly Assembly engine = typeof(Object).Assembly;
        static readonly object Skip = new object();

        internal static Object Clone(Object original, Transform parent, object _)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null) return CloneAsset(original);

            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var root = CloneTree(srcGo, map);
            foreach (var pair in map.ToList())
                if (pair.Key is Component sc && !(sc is Transform)) CopyFields(sc, (Component)pair.Value, map);
                else if (pair.Key is Transform st) CopyFields(st, (Transform)pair.Value, map);
            root._name = srcGo.name + "(Clone)";

            // place the clone: under the parent, or as a root of the scene being built or the active scene
            var tr = root._transform;
            if (parent != null) { tr._parent = parent; parent._children.Add(tr); }
            else
            {
                root._scene = UnityEngine.SceneManagement.SceneManager.targetScene;
                root._scene.roots.Add(root);
            }
            foreach (var c in map.Values.OfType<Component>()) Player.Register(c);
            Player.RefreshLife(root);
            return original is GameObject ? root : (Object)map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
        {
            var go = new GameObject(src.name, src._transform.GetType(), false) { tag = src.tag, layer = src.layer, _activeSelf = src._activeSelf };
            map[src] = go;
            map[src._transform] = go._transform;
            foreach (var c in src._components)
            {
                if (c is Transform || c._destroyed) continue;
                var nc = (Component)Activator.CreateInstance(c.GetType());
                nc._gameObject = go;
                if (c is Behaviour b) ((Behaviour)nc)._enabled = b._enabled;
                go._components.Add(nc);
                map[c] = nc;
            }
            foreach (var ch in src._transform._children)
            {
                var cg = CloneTree(ch.gameObject, map);
                cg._transform._parent = go._transform;
                go._transform._children.Add(cg._transform);
            }
            return go;
        }

        static FieldInfo[] Fields(Type type)
        {
            if (fieldCache.TryGetValue(type, out var f)) return f;
            var list = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (var fi in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (Serialized(fi)) list.Add(fi);
            return fieldCache[type] = list.ToArray();
        }

        static bool Serialized(FieldInfo fi)
        {
            if (fi.IsNotSerialized || fi.IsInitOnly || fi.IsLiteral) return false;
            if (fi.DeclaringType.Assembly == engine) return true;
            if (typeof(Delegate).IsAssignableFrom(fi.FieldType)) return false;
            return fi.IsPublic || fi.IsDefined(typeof(SerializeField), true);
        }

        static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            foreach (var fi in Fields(src.GetType()))
            {
                var v = CopyValue(fi.GetValue(src), map, fi.DeclaringType.Assembly == engine);
                if (v != Skip) fi.SetValue(dst, v);
            }
        }

        static object CopyValue(object v, Dictionary<object, object> map, bool engineField)
        {
            // A null field stays null in this stub's clone, whereas Unity's copy gives a null
            // field of a serializable class type a new default instance.
            if (v == null) return null;
            var t = v.GetType();
            if (v is Object o) return map.TryGetValue(o, out var c) ? c : o;
            if (t.IsPrimitive || t.IsEnum || v is string || v is decimal) return v;
            if (v is Delegate d) return RemapDelegate(d, map);
            if ((t.IsArray || t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) && !engineField
                && !SerializableType(t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0])) return Skip;
            if (v is Array arr)
            {
                var na = Array.CreateInstance(t.GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) { var x = CopyValue(arr.GetValue(i), map, engineField); if (x != Skip) na.SetValue(x, i); }
                return na;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(t);
                foreach (var x in (IList)v) { var y = CopyValue(x, map, engineField); nl.Add(y == Skip ? null : y); }
                return nl;
            }
            // This stub copies listeners added at run time through CloneWith, with their targets
            // remapped; Unity serializes only persistent listeners, so its clone does not keep
            // ones added with AddListener.
            if (v is Events.UnityEventBase ev) return ev.CloneWith(x => RemapDelegate(x, map));
            if (t.IsValueType) return CopyStruct(v, map, engineField);
            if (engineField || t.IsDefined(typeof(SerializableAttribute), false))
            {
                if (t.GetConstructor(Type.EmptyTypes) == null) return v;
                var n = Activator.CreateInstance(t);
                CopyFields(v, n, map);
                return n;
            }
            return Skip; // not serialized by Unity: the clone keeps its own initial value
        }

        static object CopyStruct(object v, Dictionary<object, object> map, bool engineField)
        {
            if (v.GetType().Assembly == engine || !v.GetType().IsDefined(typeof(SerializableAttribute), false)) return v;
            object boxed = v;
            CopyFields(v, boxed, map);
            return boxed;
        }

        static bool SerializableType(Type e) => e.IsPrimitive || e.IsEnum || e == typeof(string) || typeof(Object).IsAssignableFrom(e)
            || e.Assembly == engine || e.IsDefined(typeof(SerializableAttribute), false);

        internal static Delegate RemapDelegate(Delegate d, Dictionary<object, object> map)
        {
            if (d.Target == null) return d;
            if (map.TryGetValue(d.Target, out var nt)) return Delegate.CreateDelegate(d.GetType(), nt, d.Method);
            // a lambda: a copy of its closure whose captured objects inside the tree point at the clones
            var closure = d.Target.GetType();
            if (!closure.IsDefined(typeof(System.Runtime.CompilerServices.CompilerGeneratedAttribute), false)) return d;
            var fields = closure.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (!fields.Any(f => f.GetValue(d.Target) is object v && map.ContainsKey(v))) return d;
            var copy = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(closure);
            foreach (var f in fields)
            {
                var v = f.GetValue(d.Target);
                f.SetValue(copy, v != null && map.TryGetValue(v, out var c) ? c : v);
            }
            return Delegate.CreateDelegate(d.GetType(), copy, d.Method);
        }

        static Object CloneAsset(Object original)
        {
            var n = (Object)Activator.CreateInstance(original.GetType(), true);
            // This stub copies every field that is not NonSerialized or readonly, private ones
            // included, and shares reference values such as lists with the original; Unity copies
            // only serialized fields and gives the clone its own copies of serialized lists and
            // arrays.
            foreach (var fi in original.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                if (!fi.IsNotSerialized && !fi.IsInitOnly) fi.SetValue(n, fi.GetValue(original));
            n._name = original.name + "(Clone)";
            return n;
        }
    }
}
