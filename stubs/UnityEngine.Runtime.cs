// Stand-in for Unity's runtime services and assets (UnityEngine): the log, the application,
// player prefs, resources beside the program, and placeholder assets (bundles, animators, audio,
// textures, sprites) that record what is done with them. No rendering, sound or device.
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UnityEngine
{
    public enum LogType { Error, Assert, Warning, Log, Exception }

    public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute
    {
    }

    public static class Debug
    {
        public static void Log(object message) { Write(message, LogType.Log); }
        public static void LogWarning(object message) { Write(message, LogType.Warning); }
        public static void LogError(object message) { Write(message, LogType.Error); }

        static void Write(object message, LogType type)
        {
            string text = message == null ? "Null" : message.ToString();
            Console.WriteLine(type == LogType.Log ? text : type + ": " + text);
            Application.RaiseLog(text, Environment.StackTrace, type);
        }
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        static string s_persistentDataPath = Path.Combine(Path.GetTempPath(), "GamePersistentData");

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            logMessageReceived?.Invoke(condition, stackTrace, type);
        }

        public static RuntimePlatform platform
        {
            get { return OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer : OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer; }
        }

        /// <summary>
        /// Always false here, unlike Unity, where it is true when run in the editor.
        /// </summary>
        public static bool isEditor { get { return false; } }

        public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }

        /// <summary>
        /// Settable by the host; the folder is made when first used.
        /// </summary>
        public static string persistentDataPath
        {
            get { return Directory.CreateDirectory(s_persistentDataPath).FullName; }
            set { s_persistentDataPath = value; }
        }

        /// <summary>
        /// Sends OnApplicationQuit to the live behaviours; the host ends the process itself.
        /// </summary>
        public static void Quit()
        {
            foreach (Behaviour b in PlayerLoop.LiveBehaviours())
                b.Send("OnApplicationQuit");
        }
    }

    /// <summary>
    /// Nothing is saved here, so every key gives its default.
    /// </summary>
    public static class PlayerPrefs
    {
        public static float GetFloat(string key, float defaultValue)
        {
            return defaultValue;
        }
    }

    public static class Resources
    {
        /// <summary>
        /// Reads Resources/&lt;path&gt;.* beside the program as a TextAsset.
        /// </summary>
        public static T Load<T>(string path) where T : Object
        {
            string folder = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
            string file = Directory.Exists(folder) ? Directory.GetFiles(folder, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
            // Any T other than TextAsset gives null here, unlike Unity, which loads other asset
            // types from Resources too.
            if (file == null || typeof(T) != typeof(TextAsset))
                return null;
            return new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) } as T;
        }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    /// <summary>
    /// Placeholder bundle: its main asset is a blank animator controller.
    /// </summary>
    public class AssetBundle : Object
    {
        public Object mainAsset { get; } = new RuntimeAnimatorController();

        /// <summary>
        /// The bytes are ignored and a bundle always comes back, unlike Unity, which returns null
        /// for data that is not a valid bundle.
        /// </summary>
        public static AssetBundle LoadFromMemory(byte[] binary)
        {
            return new AssetBundle();
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
        }
    }

    public class WWW : IDisposable
    {
        /// <summary>
        /// The url is ignored and nothing is downloaded. Each read of assetBundle makes a new
        /// placeholder bundle.
        /// </summary>
        public WWW(string url)
        {
        }

        public AssetBundle assetBundle { get { return new AssetBundle(); } }

        public void Dispose()
        {
        }
    }

    public class RuntimeAnimatorController : Object
    {
        public float length = 1f;
    }

    public struct AnimatorStateInfo
    {
        public float normalizedTime;
        public float length;
    }

    /// <summary>
    /// Placeholder animator: its state time runs with Time from when a controller is set.
    /// </summary>
    public class Animator : Behaviour
    {
        RuntimeAnimatorController m_controller;
        float m_startTime;

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get { return m_controller; }
            set { m_controller = value; m_startTime = Time.time; }
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            if (m_controller == null)
                return new AnimatorStateInfo();
            return new AnimatorStateInfo { normalizedTime = (Time.time - m_startTime) / m_controller.length, length = m_controller.length };
        }

        /// <summary>
        /// Does nothing here, while Unity sets the named trigger parameter on the controller.
        /// </summary>
        public void SetTrigger(string name)
        {
        }

        /// <summary>
        /// A fixed, deterministic hash (FNV-1a).
        /// </summary>
        public static int StringToHash(string name)
        {
            uint hash = 2166136261;
            foreach (char c in name)
                hash = (hash ^ c) * 16777619;
            return (int)hash;
        }
    }

    public class AudioClip : Object
    {
    }

    /// <summary>
    /// Records what it is asked to play.
    /// </summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool isPlaying { get; private set; }

        public void Play()
        {
            // isPlaying stays true from here on, while in Unity it turns false when the clip
            // finishes.
            isPlaying = true;
        }
    }

    public class Texture2D : Object
    {
        public int width { get; private set; }
        public int height { get; private set; }

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        /// <summary>
        /// Takes the size from a PNG's header; the pixels are not kept.
        /// </summary>
        public bool LoadImage(byte[] data)
        {
            // Only PNG data is accepted here. Unity's LoadImage also decodes JPG, which gives
            // false in this stub.
            if (data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G')
                return false;
            width = ReadInt(data, 16);
            height = ReadInt(data, 20);
            return true;
        }

        /// <summary>
        /// A valid PNG of this size with every pixel blank.
        /// </summary>
        public byte[] EncodeToPNG()
        {
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            var header = new byte[13];
            WriteInt(header, 0, width);
            WriteInt(header, 4, height);
            header[8] = 8;
            header[9] = 6;
            WriteChunk(png, "IHDR", header);
            var pixels = new MemoryStream();
            using (var zlib = new ZLibStream(pixels, CompressionLevel.Optimal))
                zlib.Write(new byte[(width * 4 + 1) * height]);
            WriteChunk(png, "IDAT", pixels.ToArray());
            WriteChunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static int ReadInt(byte[] b, int at)
        {
            return b[at] << 24 | b[at + 1] << 16 | b[at + 2] << 8 | b[at + 3];
        }

        static void WriteInt(byte[] b, int at, int value)
        {
            for (int i = 0; i < 4; i++)
                b[at + i] = (byte)(value >> (24 - 8 * i));
        }

        static void WriteChunk(Stream png, string type, byte[] data)
        {
            byte[] chunk = new byte[data.Length + 12];
            WriteInt(chunk, 0, data.Length);
            for (int i = 0; i < 4; i++)
                chunk[4 + i] = (byte)type[i];
            data.CopyTo(chunk, 8);
            uint crc = 0xFFFFFFFF;
            for (int i = 4; i < data.Length + 8; i++)
            {
                crc ^= chunk[i];
                for (int k = 0; k < 8; k++)
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
            }
            WriteInt(chunk, data.Length + 8, (int)~crc);
            png.Write(chunk);
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            // The pivot is dropped here, while Unity keeps it on the sprite.
            return new Sprite { texture = texture, rect = rect };
        }
    }

    /// <summary>
    /// Screen and world coordinates are the same.
    /// </summary>
    public class Camera : Behaviour
    {
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return position;
        }
    }

    public static class Input
    {
        public static Vector3 mousePosition { get; set; }
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
        }
    }
}
