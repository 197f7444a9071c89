// Stand-in for Unity's assets: Resources, TextAsset, ScriptableObject, Sprite, Texture, Font, Material and the attributes.
using System;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly string content;
        readonly byte[] data;
        public TextAsset() { content = string.Empty; data = new byte[0]; }
        public TextAsset(string text) { content = text; data = System.Text.Encoding.UTF8.GetBytes(text); }
        internal TextAsset(byte[] bytes) { data = bytes; content = System.Text.Encoding.UTF8.GetString(bytes); }
        public string text { get { return content; } }
        public byte[] bytes { get { return data; } }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.name = type.Name;
            return so;
        }
    }

    public class Texture : Object { public int width, height; }
    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        /// <summary>
        /// Accepts any non-empty data without decoding it and keeps the texture's size, while Unity
        /// decodes the image and resizes the texture to it.
        /// </summary>
        public bool LoadImage(byte[] data) { return data != null && data.Length > 0; }
        public void Apply() { }
    }
    public class Sprite : Object
    {
        public Texture2D texture = new Texture2D(1, 1);
        public Rect rect { get { return new Rect(0, 0, texture.width, texture.height); } }
        /// <summary>
        /// Rect and pivot are ignored, so rect always spans the whole texture, while in Unity the
        /// sprite covers only the given rect.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { texture = texture }; }
        public float pixelsPerUnit = 100f;
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) { return new Sprite { texture = texture, pixelsPerUnit = pixelsPerUnit }; }
    }
    public class Material : Object { public Color color = Color.white; public Material() { } public Material(Material m) { color = m.color; } }
    /// <summary>
    /// Never gives null here, while Unity returns null for a shader name it can't find.
    /// </summary>
    public class Shader : Object { public static Shader Find(string name) { return new Shader { name = name }; } }
    public class Mesh : Object { }
    public class AudioClip : Object { public float length; }
    public class RuntimeAnimatorController : Object { }
    public class AnimationClip : Object { public float length; }

    public class Font : Object
    {
        public static Font CreateDynamicFontFromOSFont(string fontname, int size) { return new Font { name = fontname }; }
    }

    public static class Resources
    {
        /// <summary>Folder that holds the Resources files; the host points it at the build's copy.</summary>
        public static string Root = Path.Combine(AppContext.BaseDirectory, "Resources");

        static string FindFile(string path)
        {
            string dir = Path.GetDirectoryName(Path.Combine(Root, path));
            string file = Path.GetFileName(path);
            if (!Directory.Exists(dir)) return null;
            return Directory.GetFiles(dir).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == file);
        }

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static Object Load(string path, Type type)
        {
            string f = FindFile(path);
            if (f == null) return null;
            // These are placeholders, unlike Unity's assets. Any file loaded as Object becomes a
            // TextAsset, and sprites and textures are blank 1x1 ones. A ScriptableObject is a new
            // default instance without the asset's saved data.
            if (type == typeof(TextAsset) || type == typeof(Object)) return new TextAsset(File.ReadAllBytes(f)) { name = Path.GetFileNameWithoutExtension(f) };
            if (type == typeof(Sprite)) return new Sprite { name = path };
            if (type == typeof(Font)) return new Font { name = Path.GetFileNameWithoutExtension(f) };
            if (typeof(Texture).IsAssignableFrom(type)) return new Texture2D(1, 1) { name = path };
            if (typeof(ScriptableObject).IsAssignableFrom(type)) return ScriptableObject.CreateInstance(type);
            return null;
        }

        /// <summary>
        /// Always gives an empty array, unlike Unity, which returns each matching asset in the
        /// folder.
        /// </summary>
        public static T[] LoadAll<T>(string path) where T : Object { return new T[0]; }

        public static T GetBuiltinResource<T>(string path) where T : Object
        {
            return typeof(T) == typeof(Font) ? (T)(Object)new Font { name = path } : null;
        }

        public static AsyncOperation UnloadUnusedAssets() { var op = new AsyncOperation(); op.Finish(); return op; }

        public static void UnloadAsset(Object o) { }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class SpaceAttribute : Attribute { public SpaceAttribute() { } public SpaceAttribute(float height) { } public int order { get; set; } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class TextAreaAttribute : Attribute { public TextAreaAttribute() { } public TextAreaAttribute(int min, int max) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class MultilineAttribute : Attribute { public MultilineAttribute() { } public MultilineAttribute(int lines) { } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)] public sealed class RequireComponent : Attribute { public RequireComponent(Type t) { } public RequireComponent(Type a, Type b) { } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class CreateAssetMenuAttribute : Attribute { public string menuName; public string fileName; public int order; }
    [AttributeUsage(AttributeTargets.Class)] public sealed class DisallowMultipleComponent : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteAlways : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menu) { } }
    [AttributeUsage(AttributeTargets.Method)] public sealed class ContextMenu : Attribute { public ContextMenu(string name) { } }
    [AttributeUsage(AttributeTargets.Method)] public sealed class RuntimeInitializeOnLoadMethodAttribute : Attribute
    {
        public RuntimeInitializeLoadType loadType { get; private set; }
        public RuntimeInitializeOnLoadMethodAttribute() { loadType = RuntimeInitializeLoadType.AfterSceneLoad; }
        public RuntimeInitializeOnLoadMethodAttribute(RuntimeInitializeLoadType loadType) { this.loadType = loadType; }
    }
    public enum RuntimeInitializeLoadType { AfterSceneLoad, BeforeSceneLoad, AfterAssembliesLoaded, BeforeSplashScreen, SubsystemRegistration }
}

namespace UnityEngine.Serialization
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class FormerlySerializedAsAttribute : Attribute { public FormerlySerializedAsAttribute(string oldName) { } }
}
