// Stand-in for UnityEngine.Resources (Unity engine): serves the assets the host registered under a path.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Resources
    {
        internal static List<KeyValuePair<string, Object>> s_Assets = new List<KeyValuePair<string, Object>>();

        // The asset at that path if it is a T
        public static T Load<T>(string path) where T : Object
        {
            foreach (KeyValuePair<string, Object> asset in s_Assets)
            {
                if (asset.Key == path && asset.Value is T found)
                {
                    return found;
                }
            }
            Debug.LogWarning("Resources: nothing at " + path);
            return null;
        }

        // Every asset under that folder that is a T
        public static T[] LoadAll<T>(string path) where T : Object
        {
            List<T> found = new List<T>();
            string folder = path.TrimEnd('/') + "/";
            foreach (KeyValuePair<string, Object> asset in s_Assets)
            {
                if (asset.Key.StartsWith(folder) && asset.Value is T t)
                {
                    found.Add(t);
                }
            }
            return found.ToArray();
        }
    }
}
