// Stand-in for the Unity engine (not a rebuilt engine): Resources.Load reads the files of the
// Resources folder beside the binaries; there are no prefab or art files.
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] data;

        public TextAsset(string text) : this(Encoding.UTF8.GetBytes(text))
        {
        }

        internal TextAsset(byte[] data)
        {
            this.data = data;
        }

        public string text
        {
            get { return Encoding.UTF8.GetString(data); }
        }

        public byte[] bytes
        {
            get { return data; }
        }
    }

    public class Texture : Object
    {
        public int width;
        public int height;
    }

    /// <summary>A blank texture: there is no art here.</summary>
    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public static class Resources
    {
        public static string RootPath
        {
            get { return Path.Combine(AppContext.BaseDirectory, "Resources"); }
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        /// <summary>Resources/&lt;path&gt;.* as a TextAsset; null where there is no such file.</summary>
        public static Object Load(string path, Type type)
        {
            if (!type.IsAssignableFrom(typeof(TextAsset)))
                return null;
            string dir = Path.GetDirectoryName(Path.Combine(RootPath, path));
            string file = Path.GetFileName(path);
            if (!Directory.Exists(dir))
                return null;
            foreach (string candidate in Directory.GetFiles(dir, file + ".*"))
            {
                if (Path.GetFileNameWithoutExtension(candidate) != file)
                    continue;
                TextAsset asset = new TextAsset(File.ReadAllBytes(candidate));
                asset.name = file;
                return asset;
            }
            return null;
        }
    }
}
