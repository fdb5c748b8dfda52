// Stand-in for the Unity engine's assets and scene components (textures, sprites, sound, camera,
// lights, materials), Resources, box Physics, WWW, JsonUtility and the script attributes.
// Nothing is drawn or heard: each keeps the values the scripts set and read.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public class Texture2D : Object
    {
        public int width, height;
        byte[] png;
        public Texture2D(int width, int height) { this.width = width; this.height = height; }

        /// <summary>Takes a PNG: its size comes from the header, its bytes are kept.</summary>
        public bool LoadImage(byte[] data)
        {
            if (data == null || data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G') return false;
            width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
            height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
            png = data;
            return true;
        }

        public byte[] EncodeToPNG() { return png; }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            return new Sprite { texture = texture, name = texture.name };
        }
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop, mute;
        public float volume = 1, pitch = 1;
        float startTime = -1;

        public void Play() { startTime = Time.time; }
        public bool isPlaying { get { return startTime >= 0 && clip != null && (loop || Time.time - startTime < clip.length / pitch); } }
    }

    public class Animator : Behaviour
    {
        public bool applyRootMotion;
        readonly Dictionary<string, int> integers = new Dictionary<string, int>();
        public void SetInteger(string name, int value) { integers[name] = value; }
    }

    public class Camera : Behaviour
    {
        const float aspect = 9f / 16;
        public bool orthographic;
        public float orthographicSize = 5, fieldOfView = 60;

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float half = orthographic ? orthographicSize : p.z * (float)Math.Tan(fieldOfView * Math.PI / 360);
            return new Vector3(0.5f + p.x / (2 * half * aspect), 0.5f + p.y / (2 * half), p.z);
        }
    }

    public class Light : Behaviour
    {
        public Color color = Color.white;
        public float intensity = 1, bounceIntensity = 1;
    }

    public static class RenderSettings
    {
        public static Color ambientLight;
        public static float ambientIntensity;
        public static Material skybox;
    }

    public class Shader : Object
    {
        public Shader(string name) { this.name = name; }
    }

    public class Material : Object
    {
        public Shader shader;
        public Material(Shader shader) { this.shader = shader; name = shader.name; }
    }

    public class ParticleSystem : Component { }
    public class Font : Object { }

    public struct LayerMask { public int value; }

    public class TextAsset : Object
    {
        public string text { get; private set; }
        public TextAsset(string text) { this.text = text; }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> packed = new Dictionary<string, Object>();

        /// <summary>The host packs an asset under a path, as the engine's build packs Resources folders.</summary>
        public static void Add(string path, Object asset) { packed[path] = asset; }

        /// <summary>Text assets are read from the Resources folder beside the program.</summary>
        public static T Load<T>(string path) where T : Object
        {
            Object asset;
            if (packed.TryGetValue(path, out asset)) return asset as T;
            string dir = Path.GetDirectoryName(Path.Combine(AppContext.BaseDirectory, "Resources", path));
            string file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
            return typeof(T) == typeof(TextAsset) && file != null ? new TextAsset(File.ReadAllText(file)) { name = path } as T : null;
        }
    }

    /// <summary>An axis-aligned box of the given size around its object.</summary>
    public class BoxCollider : Component
    {
        public Vector3 size = Vector3.one;
    }

    public static class Physics
    {
        static IEnumerable<BoxCollider> Boxes { get { return Host.activeObjects.Select(g => g.GetComponent<BoxCollider>()).Where(b => b != null); } }

        static float[] Axes(Vector3 v) { return new[] { v.x, v.y, v.z }; }

        public static bool CheckSphere(Vector3 position, float radius)
        {
            return Boxes.Any(b =>
            {
                float[] p = Axes(position), c = Axes(b.transform.position), s = Axes(b.size);
                double sum = 0;
                for (int i = 0; i < 3; i++)
                {
                    double d = Math.Max(0, Math.Abs(p[i] - c[i]) - s[i] / 2);
                    sum += d * d;
                }
                return sum <= radius * radius;
            });
        }

        public static bool Linecast(Vector3 start, Vector3 end)
        {
            return Boxes.Any(b =>
            {
                float[] a = Axes(start), d = Axes(end - start), c = Axes(b.transform.position), s = Axes(b.size);
                float enter = 0, exit = 1;
                for (int i = 0; i < 3; i++)
                {
                    float min = c[i] - s[i] / 2, max = c[i] + s[i] / 2;
                    if (Math.Abs(d[i]) < 1e-6f)
                    {
                        if (a[i] < min || a[i] > max) return false;
                        continue;
                    }
                    float t0 = (min - a[i]) / d[i], t1 = (max - a[i]) / d[i];
                    enter = Math.Max(enter, Math.Min(t0, t1));
                    exit = Math.Min(exit, Math.Max(t0, t1));
                }
                return enter <= exit;
            });
        }
    }

    /// <summary>Downloads the URL (http or file) when made; yielding it waits a frame.</summary>
    public class WWW
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        public readonly byte[] bytes = new byte[0];
        public string error;

        public WWW(string url)
        {
            try
            {
                var uri = new Uri(url);
                bytes = uri.IsFile ? File.ReadAllBytes(uri.LocalPath) : client.GetByteArrayAsync(uri).GetAwaiter().GetResult();
            }
            catch (Exception e)
            {
                error = e.Message;
            }
        }

        public string text { get { return Encoding.UTF8.GetString(bytes); } }
    }

    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

        public static T FromJson<T>(string json)
        {
            return string.IsNullOrEmpty(json) ? default(T) : JsonSerializer.Deserialize<T>(json, options);
        }
    }

    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Method)] public class ContextMenu : Attribute { public ContextMenu(string itemName) { } }
    [AttributeUsage(AttributeTargets.Class)] public class CreateAssetMenu : Attribute { public string menuName; }
}
