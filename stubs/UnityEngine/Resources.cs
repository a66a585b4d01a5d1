// Stand-in for the Unity engine API: Resources and TextAsset. Text assets are the files
// Resources/<path>.txt beside the running program; prefabs are those the host made with
// Host.Prefab.
using System;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        public static Object Load(string path, Type type)
        {
            if (type == typeof(GameObject))
            {
                return Host.prefabs.FirstOrDefault(p => p.name == path);
            }
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
            return File.Exists(file) ? new TextAsset { name = path, text = File.ReadAllText(file) } : null;
        }
    }
}
