// Stand-in for the game engine's services (UnityEngine): time, input, screen, application,
// resources, the log, WWW, and the enums and attributes that the scripts name. The phone is an
// Android one, 1280 x 720, not the editor.
using System;
using System.Buffers.Binary;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public enum KeyCode
    {
        Escape
    }

    public enum RuntimePlatform
    {
        IPhonePlayer,
        Android
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaLocalAreaNetwork
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class RequireComponent : Attribute
    {
        public RequireComponent(Type requiredComponent)
        {
        }
    }

    /// <summary>
    /// Simulated: each frame takes 1 / Engine.FramesPerSecond seconds.
    /// </summary>
    public static class Time
    {
        public static float deltaTime { get { return 1.0F / Engine.FramesPerSecond; } }
        public static float timeScale { get { return 1.0F; } }
    }

    /// <summary>
    /// A key or the mouse button is down for the one frame after the host presses it.
    /// </summary>
    public static class Input
    {
        internal static KeyCode? keyDown;
        internal static bool mouseButtonDown;

        public static Vector3 mousePosition { get; internal set; }

        internal static void Release()
        {
            keyDown = null;
            mouseButtonDown = false;
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return keyDown == key;
        }

        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && mouseButtonDown;
        }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Screen
    {
        private static int timeout;

        public static int width { get { return 1280; } }
        public static int height { get { return 720; } }

        public static int sleepTimeout
        {
            get { return timeout; }
            set
            {
                timeout = value;
                Engine.Print("screen", "sleep timeout " + (value == SleepTimeout.NeverSleep ? "NeverSleep" : value.ToString()));
            }
        }
    }

    public static class Application
    {
        private static int frameRate = -1;

        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static bool isEditor { get { return false; } }

        /// <summary>
        /// Folders that the host sets.
        /// </summary>
        public static string persistentDataPath { get; set; }
        public static string dataPath { get; set; } = AppContext.BaseDirectory;

        /// <summary>
        /// The host switches it.
        /// </summary>
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

        public static int targetFrameRate
        {
            get { return frameRate; }
            set
            {
                frameRate = value;
                Engine.Print("application", "target frame rate " + value);
            }
        }

        /// <summary>
        /// Writes a blank PNG of the screen's size into persistentDataPath at the end of the frame.
        /// </summary>
        public static void CaptureScreenshot(string filename)
        {
            Engine.pendingScreenshots.Add(filename);
        }

        internal static byte[] BlankPng(int width, int height)
        {
            MemoryStream pixels = new MemoryStream();

            using (ZLibStream zlib = new ZLibStream(pixels, CompressionLevel.Optimal))
            {
                // Each row is a filter byte and three black bytes a pixel.
                zlib.Write(new byte[(width * 3 + 1) * height]);
            }

            byte[] header = new byte[13];
            BinaryPrimitives.WriteInt32BigEndian(header, width);
            BinaryPrimitives.WriteInt32BigEndian(header.AsSpan(4), height);
            header[8] = 8;
            header[9] = 2;

            MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            WritePngChunk(png, "IHDR", header);
            WritePngChunk(png, "IDAT", pixels.ToArray());
            WritePngChunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        private static void WritePngChunk(Stream png, string type, byte[] data)
        {
            byte[] typeAndData = Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
            uint crc = 0xFFFFFFFF;

            foreach (byte value in typeAndData)
            {
                crc ^= value;
                for (int bit = 0; bit < 8; bit++)
                {
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
                }
            }

            byte[] number = new byte[4];
            BinaryPrimitives.WriteInt32BigEndian(number, data.Length);
            png.Write(number);
            png.Write(typeAndData);
            BinaryPrimitives.WriteUInt32BigEndian(number, ~crc);
            png.Write(number);
        }
    }

    /// <summary>
    /// Loads a TextAsset from Resources/NAME.* beside the program.
    /// </summary>
    public static class Resources
    {
        public static Object Load(string path)
        {
            string folder = Path.Combine(AppContext.BaseDirectory, "Resources");
            string file = Directory.Exists(folder) ? Directory.GetFiles(folder, path + ".*").FirstOrDefault() : null;
            return file == null ? null : new TextAsset { name = path, text = File.ReadAllText(file) };
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Engine.Print("log", message == null ? "Null" : message.ToString());
        }

        public static void LogError(object message)
        {
            Engine.Print("error", message == null ? "Null" : message.ToString());
        }
    }

    /// <summary>
    /// Reads a file:// URL at once; its texture has the PNG's width and height.
    /// </summary>
    public class WWW : IDisposable
    {
        private readonly byte[] bytes;

        public WWW(string url)
        {
            string path = url.StartsWith("file://") ? url.Substring("file://".Length) : null;
            bytes = path != null && File.Exists(path) ? File.ReadAllBytes(path) : null;
        }

        public Texture2D texture
        {
            get
            {
                return bytes == null || bytes.Length < 24 ? null : new Texture2D(BinaryPrimitives.ReadInt32BigEndian(bytes.AsSpan(16)), BinaryPrimitives.ReadInt32BigEndian(bytes.AsSpan(20)));
            }
        }

        public void Dispose()
        {
        }
    }
}
