// Stand-in for UnityEngine.SceneManagement.SceneManager and LoadSceneMode (Unity engine): scenes the host registered as code that builds them.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    // A loaded scene: its root objects point at it
    internal sealed class LoadedScene
    {
        internal string m_Name;

        internal LoadedScene(string name)
        {
            m_Name = name;
        }
    }

    public static class SceneManager
    {
        internal static Dictionary<string, Action> s_Builders = new Dictionary<string, Action>();
        internal static List<LoadedScene> s_Loaded = new List<LoadedScene>();
        // The scene whose build is running, and what it made
        internal static LoadedScene s_Building;
        internal static List<GameObject> s_BuildMade;

        public static int sceneCount
        {
            get { return s_Loaded.Count; }
        }

        // The first loaded scene still loaded
        internal static LoadedScene active
        {
            get { return s_Loaded.Count > 0 ? s_Loaded[0] : null; }
        }

        public static void LoadScene(string sceneName)
        {
            LoadScene(sceneName, LoadSceneMode.Single);
        }

        // At once. Single unloads every other scene first.
        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            Action build = s_Builders[sceneName];
            if (mode == LoadSceneMode.Single)
            {
                foreach (LoadedScene loaded in s_Loaded.ToArray())
                {
                    unload(loaded, true);
                }
            }
            LoadedScene scene = new LoadedScene(sceneName);
            s_Loaded.Add(scene);
            List<GameObject> made = s_BuildMade = new List<GameObject>();
            s_Building = scene;
            try
            {
                build();
            }
            catch (Exception e)
            {
                Engine.logException(e);
            }
            finally
            {
                s_Building = null;
                s_BuildMade = null;
            }
            Engine.release(made);
        }

        // The scene leaves the count at once; its objects go at the end of the frame
        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            foreach (LoadedScene scene in s_Loaded)
            {
                if (scene.m_Name == sceneName)
                {
                    unload(scene, false);
                    return new AsyncOperation();
                }
            }
            Debug.LogError("Scene to unload is not loaded: " + sceneName);
            return null;
        }

        private static void unload(LoadedScene scene, bool now)
        {
            s_Loaded.Remove(scene);
            foreach (GameObject go in Engine.s_GameObjects.ToArray())
            {
                if (!go.m_Destroyed && go.transform.parent == null && go.m_Scene == scene)
                {
                    if (now)
                    {
                        Object.DestroyImmediate(go);
                    }
                    else
                    {
                        Object.Destroy(go);
                    }
                }
            }
        }
    }
}
