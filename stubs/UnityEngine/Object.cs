// Stand-in for UnityEngine.Object (Unity engine): names, Instantiate, Destroy, FindObjectsOfType and "a destroyed object equals null".
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        private string m_Name;
        internal bool m_Destroyed;
        internal bool m_Asset;

        public Object()
        {
            if (!(this is GameObject) && !(this is Component))
            {
                Engine.s_Others.Add(this);
            }
        }

        public virtual string name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        #region Unity's null

        public static implicit operator bool(Object o)
        {
            return !ReferenceEquals(o, null) && !o.m_Destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aLive = a, bLive = b;
            return aLive || bLive ? ReferenceEquals(a, b) : true;
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return other is Object o ? this == o : other == null && !this;
        }

        public override int GetHashCode()
        {
            return RuntimeHelpers.GetHashCode(this);
        }

        #endregion

        #region Destroy and find

        // At the end of the frame
        public static void Destroy(Object obj)
        {
            if (obj && !Engine.s_PendingDestroy.Contains(obj))
            {
                Engine.s_PendingDestroy.Add(obj);
            }
        }

        public static void DestroyImmediate(Object obj)
        {
            Engine.destroyNow(obj);
        }

        // Moves the object's root to the scene that is never unloaded
        public static void DontDestroyOnLoad(Object target)
        {
            ((GameObject)target).transform.root.gameObject.m_Scene = Engine.s_DontDestroyScene;
        }

        // The components on live objects active in the hierarchy
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> found = new List<T>();
            foreach (GameObject go in Engine.s_GameObjects.ToArray())
            {
                if (!go.isLive || !go.activeInHierarchy)
                {
                    continue;
                }
                // Only components are gathered, so FindObjectsOfType<GameObject>() gives an empty
                // array here, unlike Unity, which returns the active GameObjects.
                foreach (Component c in go.m_Components)
                {
                    if (c is T tc)
                    {
                        found.Add(tc);
                    }
                }
            }
            return found.ToArray();
        }

        #endregion

        #region Instantiate

        public static T Instantiate<T>(T original) where T : Object
        {
            return instantiate(original, null, false);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return instantiate(original, parent, false);
        }

        public static T Instantiate<T>(T original, Transform parent, bool instantiateInWorldSpace) where T : Object
        {
            return instantiate(original, parent, instantiateInWorldSpace);
        }

        // Clones the hierarchy with messages held, copies the serialized fields (references inside it point at the clones),
        // places the clone, then lets it wake up as a live object
        private static T instantiate<T>(T original, Transform parent, bool worldSpace) where T : Object
        {
            // Only a GameObject or a Component can be cloned here: any other Object, such as a
            // Mesh, leaves source null and fails in cloneTree, while Unity's Instantiate copies
            // any Object.
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            List<GameObject> clones = new List<GameObject>();
            Engine.s_HoldNew++;
            GameObject clone;
            try
            {
                clone = cloneTree(source, map, clones);
                foreach (KeyValuePair<Object, Object> pair in map)
                {
                    if (pair.Key is Component)
                    {
                        copyFields(pair.Key, pair.Value, map);
                    }
                }
            }
            finally
            {
                Engine.s_HoldNew--;
            }
            clone.name = source.name + "(Clone)";
            Transform from = source.transform, to = clone.transform;
            if (parent != null && !worldSpace)
            {
                to.SetParent(parent, false);
            }
            else
            {
                to.localPosition = from.position;
                to.localRotation = from.rotation;
                to.localScale = from.lossyScale;
                if (parent != null)
                {
                    to.SetParent(parent, true);
                }
            }
            Engine.release(clones);
            return (T)map[original];
        }

        private static GameObject cloneTree(GameObject source, Dictionary<Object, Object> map, List<GameObject> clones)
        {
            GameObject go = new GameObject(source.name);
            clones.Add(go);
            go.m_ActiveSelf = source.m_ActiveSelf;
            map[source] = go;
            if (source.transform is RectTransform)
            {
                go.AddComponent<RectTransform>();
            }
            map[source.transform] = go.transform;
            foreach (Component c in source.m_Components)
            {
                if (!(c is Transform))
                {
                    map[c] = go.addComponentRaw(c.GetType());
                }
            }
            foreach (Transform child in source.transform)
            {
                cloneTree(child.gameObject, map, clones).transform.SetParent(go.transform, false);
            }
            return go;
        }

        // Unity's rules: public or [SerializeField] instance fields that are not readonly, const or [NonSerialized], of a serializable type
        private static void copyFields(object from, object to, Dictionary<Object, Object> map)
        {
            for (Type type = from.GetType(); type != null && type != typeof(Object) && type != typeof(object); type = type.BaseType)
            {
                foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && serializable(f.FieldType))
                    {
                        f.SetValue(to, cloneValue(f.GetValue(from), map));
                    }
                }
            }
        }

        private static bool serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
            {
                return true;
            }
            if (t.IsArray)
            {
                return t.GetArrayRank() == 1 && serializable(t.GetElementType());
            }
            if (t.IsGenericType)
            {
                return t.GetGenericTypeDefinition() == typeof(List<>) && serializable(t.GetGenericArguments()[0]);
            }
            return t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t) && t.Assembly != typeof(object).Assembly;
        }

        private static object cloneValue(object value, Dictionary<Object, Object> map)
        {
            if (value == null || value is string || value.GetType().IsValueType)
            {
                return value;
            }
            if (value is Object o)
            {
                return map.TryGetValue(o, out Object clone) ? clone : o;
            }
            Type type = value.GetType();
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(cloneValue(array.GetValue(i), map), i);
                }
                return copy;
            }
            if (value is IList list)
            {
                IList copy = (IList)Activator.CreateInstance(type);
                foreach (object item in list)
                {
                    copy.Add(cloneValue(item, map));
                }
                return copy;
            }
            object result = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(type, true) : RuntimeHelpers.GetUninitializedObject(type);
            copyFields(value, result, map);
            return result;
        }

        #endregion
    }
}
