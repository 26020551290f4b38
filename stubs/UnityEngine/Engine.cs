// Stand-in for the Unity player and editor: what they do for a game (scenes, assets, frames, input, messages).
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal static List<GameObject> s_GameObjects = new List<GameObject>();
        internal static List<Behaviour> s_Behaviours = new List<Behaviour>();
        internal static List<Object> s_Others = new List<Object>();
        internal static List<Coroutine> s_Routines = new List<Coroutine>();
        internal static List<Object> s_PendingDestroy = new List<Object>();
        internal static LoadedScene s_DontDestroyScene = new LoadedScene("DontDestroyOnLoad");
        internal static int s_AssetDepth;
        internal static int s_HoldNew;
        internal static int s_Frame;
        internal static double s_Time;
        internal static bool s_InFrame;
        internal static bool s_InEndOfFrame;
        private static Dictionary<string, MethodInfo> s_Messages = new Dictionary<string, MethodInfo>();

        #region The player's and editor's part

        // SceneManager.LoadScene(name) runs build; what it makes belongs to that scene and wakes up when it returns
        public static void RegisterScene(string name, Action build)
        {
            SceneManager.s_Builders[name] = build;
        }

        // Runs build with messages held and marks the result as an asset: not live until instantiated, in no scene
        public static T Asset<T>(Func<T> build) where T : Object
        {
            T asset;
            s_AssetDepth++;
            try
            {
                asset = build();
            }
            finally
            {
                s_AssetDepth--;
            }
            markAsset(asset);
            return asset;
        }

        // Resources.Load and LoadAll serve it
        public static void RegisterResource(string path, Object asset)
        {
            markAsset(asset);
            Resources.s_Assets.Add(new KeyValuePair<string, Object>(path, asset));
        }

        public static void SetDataPath(string path)
        {
            Application.s_DataPath = path;
        }

        // Mouse or touch; a change shows in GetMouseButtonDown/Up during the next frame
        public static void SetPointer(Vector3 screenPosition, bool pressed)
        {
            Input.s_Position = screenPosition;
            if (pressed != Input.s_Pressed)
            {
                Input.s_Pressed = pressed;
                if (pressed)
                {
                    Input.s_PendingDown = true;
                }
                else
                {
                    Input.s_PendingUp = true;
                }
            }
        }

        // OnApplicationFocus(hasFocus) to every live active and enabled behaviour
        public static void SendFocus(bool hasFocus)
        {
            foreach (Behaviour b in s_Behaviours.ToArray())
            {
                if (b.m_On && b.gameObject.isLive)
                {
                    send(b, "OnApplicationFocus", hasFocus);
                }
            }
        }

        // One frame of 1/60 s scaled by Time.timeScale: Start, Update, coroutines, end of frame, destroys
        public static void RunFrame()
        {
            s_InFrame = true;
            s_Frame++;
            s_Time += Time.timeScale / 60.0;
            Input.s_Down = Input.s_PendingDown;
            Input.s_Up = Input.s_PendingUp;
            Input.s_PendingDown = Input.s_PendingUp = false;
            try
            {
                bool started = true;
                while (started)
                {
                    started = false;
                    foreach (Behaviour b in s_Behaviours.ToArray())
                    {
                        if (b.m_On && !b.m_Started && b.gameObject.isLive)
                        {
                            b.m_Started = started = true;
                            send(b, "Start", null);
                        }
                    }
                }
                // Only Update goes out in this pass; unlike Unity, which also sends FixedUpdate
                // and, after coroutines, LateUpdate, this stub sends neither.
                foreach (Behaviour b in s_Behaviours.ToArray())
                {
                    if (b.m_On && b.m_Started && b.gameObject.isLive)
                    {
                        send(b, "Update", null);
                    }
                }
                foreach (Coroutine c in s_Routines.ToArray())
                {
                    if (!c.m_Done && c.ready)
                    {
                        c.step();
                    }
                }
                s_InEndOfFrame = true;
                foreach (Coroutine c in s_Routines.ToArray())
                {
                    if (!c.m_Done && c.m_Wait == Coroutine.Wait.EndOfFrame && s_Frame >= c.m_Frame)
                    {
                        c.step();
                    }
                }
                // Pending destroys are carried out after the end-of-frame coroutines here, while
                // Unity carries out Destroy before rendering, so before coroutines waiting on
                // WaitForEndOfFrame resume.
                while (s_PendingDestroy.Count > 0)
                {
                    Object obj = s_PendingDestroy[0];
                    s_PendingDestroy.RemoveAt(0);
                    destroyNow(obj);
                }
            }
            finally
            {
                Input.s_Down = Input.s_Up = false;
                s_InFrame = s_InEndOfFrame = false;
            }
        }

        // Frames for that much unscaled time, 60 a second
        public static void RunSeconds(float seconds)
        {
            for (int i = (int)Math.Round(seconds * 60); i > 0; i--)
            {
                RunFrame();
            }
        }

        // Drops everything silently (no messages); time and input back to start; the data path stays
        public static void Reset()
        {
            foreach (GameObject go in s_GameObjects)
            {
                go.m_Destroyed = true;
                foreach (Component c in go.m_Components)
                {
                    c.m_Destroyed = true;
                }
            }
            foreach (Object o in s_Others)
            {
                o.m_Destroyed = true;
            }
            foreach (Coroutine c in s_Routines)
            {
                c.m_Done = true;
            }
            s_GameObjects.Clear();
            s_Behaviours.Clear();
            s_Others.Clear();
            s_Routines.Clear();
            s_PendingDestroy.Clear();
            Resources.s_Assets.Clear();
            SceneManager.s_Builders.Clear();
            SceneManager.s_Loaded.Clear();
            SceneManager.s_Building = null;
            SceneManager.s_BuildMade = null;
            s_AssetDepth = s_HoldNew = s_Frame = 0;
            s_Time = 0;
            Time.timeScale = 1;
            Input.s_Position = Vector3.zero;
            Input.s_Pressed = Input.s_PendingDown = Input.s_PendingUp = Input.s_Down = Input.s_Up = false;
        }

        #endregion

        #region Objects and messages

        // A new GameObject: an asset inside Asset(), held and in the building scene inside a scene build, else in the active scene
        internal static void created(GameObject go)
        {
            s_GameObjects.Add(go);
            if (s_AssetDepth > 0)
            {
                go.m_Asset = true;
                return;
            }
            if (SceneManager.s_Building != null)
            {
                go.m_Held = true;
                go.m_Scene = SceneManager.s_Building;
                SceneManager.s_BuildMade.Add(go);
                return;
            }
            go.m_Scene = SceneManager.active;
            go.m_Held = s_HoldNew > 0;
        }

        // Lets held objects wake up, in the order given
        internal static void release(List<GameObject> objects)
        {
            foreach (GameObject go in objects)
            {
                go.m_Held = false;
            }
            foreach (GameObject go in objects)
            {
                refreshSelf(go);
            }
        }

        private static void markAsset(Object asset)
        {
            asset.m_Asset = true;
            GameObject go = asset as GameObject;
            if (go != null)
            {
                foreach (Transform t in go.GetComponentsInChildren<Transform>(true))
                {
                    t.gameObject.m_Asset = true;
                }
            }
        }

        internal static void refreshTree(GameObject go)
        {
            refreshSelf(go);
            foreach (Transform child in go.transform)
            {
                refreshTree(child.gameObject);
            }
        }

        // Sends the messages the object's activity calls for: Awake once, OnEnable/OnDisable on changes; inactive stops coroutines
        internal static void refreshSelf(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                Behaviour b = c as Behaviour;
                if (b == null || b.m_Destroyed || !go.isLive)
                {
                    continue;
                }
                if (go.activeInHierarchy && !b.m_Awoken)
                {
                    b.m_Awoken = true;
                    send(b, "Awake", null);
                }
                bool active = go.activeInHierarchy && go.isLive && !b.m_Destroyed;
                bool on = active && b.enabled;
                if (on != b.m_On)
                {
                    b.m_On = on;
                    send(b, on ? "OnEnable" : "OnDisable", null);
                }
                if (!active)
                {
                    stopCoroutines(b);
                }
            }
        }

        internal static void stopCoroutines(Behaviour owner)
        {
            foreach (Coroutine c in s_Routines.ToArray())
            {
                if (ReferenceEquals(c.m_Owner, owner))
                {
                    c.stop();
                }
            }
        }

        // A GameObject goes with its hierarchy: OnDisable, then OnDestroy (if it woke), then it equals null; messages only ever reached live objects
        internal static void destroyNow(Object obj)
        {
            if (!obj)
            {
                return;
            }
            s_PendingDestroy.Remove(obj);
            List<Component> parts = new List<Component>();
            List<GameObject> objects = new List<GameObject>();
            GameObject go = obj as GameObject;
            if (go != null)
            {
                foreach (Transform t in go.GetComponentsInChildren<Transform>(true))
                {
                    objects.Add(t.gameObject);
                    parts.AddRange(t.gameObject.m_Components);
                }
            }
            else if (obj is Component c)
            {
                parts.Add(c);
            }
            foreach (Component c in parts)
            {
                if (c is Behaviour b && b.m_On)
                {
                    b.m_On = false;
                    send(b, "OnDisable", null);
                }
            }
            foreach (Component c in parts)
            {
                if (c is Behaviour b && b.m_Awoken)
                {
                    send(b, "OnDestroy", null);
                }
            }
            foreach (Component c in parts)
            {
                c.m_Destroyed = true;
                if (c is Behaviour b)
                {
                    removeRef(s_Behaviours, b);
                    stopCoroutines(b);
                }
            }
            if (go is null && obj is Component part)
            {
                removeRef(part.gameObject.m_Components, part);
            }
            foreach (GameObject o in objects)
            {
                o.m_Destroyed = true;
                removeRef(s_GameObjects, o);
            }
            Transform parent = go?.transform.m_Parent;
            if (parent is not null)
            {
                removeRef(parent.m_Children, go.transform);
                go.transform.m_Parent = null;
            }
        }

        // By reference: a destroyed object equals every other destroyed one
        internal static void removeRef<T>(List<T> list, T item) where T : Object
        {
            int i = list.FindIndex(x => ReferenceEquals(x, item));
            if (i >= 0)
            {
                list.RemoveAt(i);
            }
        }

        // Calls the message method found by name (private or public, in the class or a base class); an exception is logged, not thrown
        internal static void send(Behaviour b, string message, object arg)
        {
            Type type = b.GetType();
            string key = type.FullName + ":" + message;
            MethodInfo method;
            if (!s_Messages.TryGetValue(key, out method))
            {
                Type[] parameters = arg == null ? Type.EmptyTypes : new[] { arg.GetType() };
                for (Type t = type; method == null && t != typeof(Behaviour); t = t.BaseType)
                {
                    method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, parameters, null);
                }
                s_Messages[key] = method;
            }
            if (method == null)
            {
                return;
            }
            try
            {
                // The return value is dropped, so an IEnumerator Start runs as no coroutine in
                // this stub, while Unity starts a coroutine from it.
                method.Invoke(b, BindingFlags.DoNotWrapExceptions, null, arg == null ? null : new[] { arg }, null);
            }
            catch (Exception e)
            {
                logException(e);
            }
        }

        // As Unity logs an exception that a script threw
        internal static void logException(Exception e)
        {
            Debug.LogError(e.GetType().Name + ": " + e.Message + Environment.NewLine + e.StackTrace);
        }

        #endregion
    }
}
