// Stand-in for UnityEngine.GameObject (Unity engine): a Transform and components, activity through the hierarchy.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal List<Component> m_Components = new List<Component>();
        internal Transform m_Transform;
        internal bool m_ActiveSelf = true;
        // Made during a scene build or an Instantiate that has not finished: no messages yet
        internal bool m_Held;
        // The scene of a root object (a child belongs to its root's scene)
        internal LoadedScene m_Scene;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            Engine.created(this);
            m_Transform = (Transform)addComponentRaw(typeof(Transform));
        }

        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (Type type in components)
            {
                AddComponent(type);
            }
        }

        public Transform transform
        {
            get { return m_Transform; }
        }

        public bool activeSelf
        {
            get { return m_ActiveSelf; }
        }

        public bool activeInHierarchy
        {
            get { return m_ActiveSelf && (m_Transform.m_Parent is null || m_Transform.m_Parent.gameObject.activeInHierarchy); }
        }

        // Not destroyed, not an asset, not waiting for its build to finish
        internal bool isLive
        {
            get { return !m_Destroyed && !m_Asset && !m_Held; }
        }

        internal LoadedScene scene
        {
            get { return m_Transform.root.gameObject.m_Scene; }
        }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf != value)
            {
                m_ActiveSelf = value;
                Engine.refreshTree(this);
            }
        }

        // The first live active object of that name
        public static GameObject Find(string name)
        {
            foreach (GameObject go in Engine.s_GameObjects)
            {
                // Only the whole name is compared, so a path such as "Parent/Child", which Unity's
                // GameObject.Find follows through the hierarchy, finds nothing here.
                if (go.isLive && go.activeInHierarchy && go.name == name)
                {
                    return go;
                }
            }
            return null;
        }

        #region Components

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        // Adds what [RequireComponent] asks for first; a RectTransform replaces the Transform
        public Component AddComponent(Type type)
        {
            if (type == typeof(Transform) || type.IsInstanceOfType(m_Transform))
            {
                return m_Transform;
            }
            foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type needed in require.m_Types)
                {
                    if (needed != null && GetComponent(needed) == null)
                    {
                        AddComponent(needed);
                    }
                }
            }
            Component c = addComponentRaw(type);
            Engine.refreshSelf(this);
            return c;
        }

        internal Component addComponentRaw(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.m_GameObject = this;
            if (c is RectTransform rect && m_Transform is not null)
            {
                m_Transform.replaceWith(rect);
                m_Components[m_Components.IndexOf(m_Transform)] = rect;
                m_Transform.m_Destroyed = true;
                m_Transform = rect;
                return rect;
            }
            m_Components.Add(c);
            if (c is Behaviour b)
            {
                Engine.s_Behaviours.Add(b);
            }
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in m_Components)
            {
                if (c is T t)
                {
                    return t;
                }
            }
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_Components)
            {
                if (type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        // Depth first, itself first; inactive children (and theirs) are skipped unless includeInactive
        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            T[] found = GetComponentsInChildren<T>(includeInactive);
            return found.Length > 0 ? found[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> found = new List<T>();
            collect(found, includeInactive);
            return found.ToArray();
        }

        private void collect<T>(List<T> found, bool includeInactive)
        {
            foreach (Component c in m_Components)
            {
                if (c is T t)
                {
                    found.Add(t);
                }
            }
            foreach (Transform child in m_Transform.m_Children)
            {
                if (includeInactive || child.gameObject.m_ActiveSelf)
                {
                    child.gameObject.collect(found, includeInactive);
                }
            }
        }

        #endregion
    }
}
