// Stand-in for the Unity engine (UnityEngine), continued: values, screen, input, sound, particles,
// 2D physics and textures, plain, with no renderer and no device behind them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// As record structs, == compares exactly, whereas Unity's Vector2 and Vector3 == allow a tiny
    /// difference.
    /// </summary>
    public record struct Vector2(float x, float y)
    {
        public static Vector2 left => new Vector2(-1, 0);
        public static Vector2 up => new Vector2(0, 1);
        public static Vector2 right => new Vector2(1, 0);
        public static Vector2 down => new Vector2(0, -1);

        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    }

    public record struct Vector3(float x, float y, float z)
    {
        public Vector3(float x, float y) : this(x, y, 0) { }
        public static Vector3 zero => new Vector3(0, 0, 0);
    }

    public record struct Color(float r, float g, float b, float a = 1);

    public record struct Rect(float x, float y, float width, float height);

    public struct Resolution
    {
        public int width, height;
    }

    public enum KeyCode { None, Escape }
    public enum RuntimePlatform { Android }
    public enum TextAnchor { LowerCenter }
    public enum TextureFormat { RGB24 }
    public enum ParticleSystemStopBehavior { StopEmittingAndClear, StopEmitting }
    public enum ParticleSystemShapeType { Box, Cone }

    public static class Random
    {
        static System.Random random = new System.Random();

        public static void InitState(int seed) => random = new System.Random(seed);

        /// <summary>max is excluded.</summary>
        public static int Range(int min, int max) => random.Next(min, max);
    }

    public static class Screen
    {
        public static int width { get; private set; }
        public static int height { get; private set; }
        public static Resolution currentResolution { get; internal set; }

        /// <summary>
        /// The new size takes effect at once, and fullscreen is ignored. Unity applies a resolution
        /// change at the end of the frame.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
        }
    }

    public static class Application
    {
        public static int targetFrameRate = -1;
        public static RuntimePlatform platform = RuntimePlatform.Android;

        public static void OpenURL(string url) => Debug.Log("open " + url);

        /// <summary>The app ends at the end of the frame.</summary>
        public static void Quit() => Engine.quitRequested = true;
    }

    public static class Input
    {
        internal static KeyCode? held;
        internal static int downFrame;

        /// <summary>True only on the first frame the key is held.</summary>
        public static bool GetKeyDown(KeyCode key) => held == key && Time.frameCount == downFrame;
    }

    public static class SystemInfo
    {
        /// <summary>
        /// Returns the machine's name, not a per-device identifier as Unity does.
        /// </summary>
        public static string deviceUniqueIdentifier => Environment.MachineName;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.WriteLine("error: " + message);
    }

    public class Camera : Behaviour
    {
        float? fixedAspect;

        /// <summary>The screen's width over its height unless set.</summary>
        public float aspect
        {
            get => fixedAspect ?? (float)Screen.width / Screen.height;
            set => fixedAspect = value;
        }
    }

    public class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
    }

    public class GUITexture : Behaviour { }

    /// <summary>There is no renderer: the screen read back is blank.</summary>
    public class Texture2D : Object
    {
        readonly int width, height;
        readonly byte[] pixels;

        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            this.width = width;
            this.height = height;
            pixels = new byte[width * height * 3];
        }

        public void ReadPixels(Rect source, int destX, int destY) => Array.Clear(pixels);

        public void Apply() { }

        public byte[] EncodeToJPG()
        {
            var stream = new MemoryStream();
            new StbImageWriteSharp.ImageWriter().WriteJpg(pixels, width, height, StbImageWriteSharp.ColorComponents.RedGreenBlue, stream, 75);
            return stream.ToArray();
        }
    }

    public class AudioClip : Object
    {
        public readonly float length;

        public AudioClip(string name, float length)
        {
            this.name = name;
            this.length = length;
        }
    }

    /// <summary>Silent: what starts to play is printed.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        bool paused;
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = clip != null;
            paused = false;
            if (isPlaying) Debug.Log("music: " + clip.name);
        }

        public void PlayOneShot(AudioClip clip) => Debug.Log("sound: " + clip.name);

        public void Stop()
        {
            if (isPlaying || paused) Debug.Log("music: stopped");
            isPlaying = paused = false;
        }

        public void Pause()
        {
            if (!isPlaying) return;
            Debug.Log("music: paused");
            paused = true;
            isPlaying = false;
        }

        public void UnPause()
        {
            if (!paused) return;
            Debug.Log("music: resumed");
            isPlaying = true;
            paused = false;
        }
    }

    public class ParticleSystem : Component
    {
        public struct Particle
        {
            public Vector3 velocity;
        }

        public struct MainModule
        {
            internal ParticleSystem system;
            public Color startColor { get => system.startColor; set => system.startColor = value; }
        }

        public struct ShapeModule
        {
            internal ParticleSystem system;
            public ParticleSystemShapeType shapeType { get => system.shapeType; set => system.shapeType = value; }
        }

        /// <summary>Particles each Play emits.</summary>
        const int Burst = 10;
        Color startColor = new Color(1, 1, 1);
        ParticleSystemShapeType shapeType;
        List<Particle> particles = new List<Particle>();

        public MainModule main => new MainModule { system = this };
        public ShapeModule shape => new ShapeModule { system = this };

        /// <summary>
        /// Each Play adds ten particles with zero velocity that never age. They stay until Stop
        /// with StopEmittingAndClear or until SetParticles, whereas Unity's particles die after
        /// their lifetime.
        /// </summary>
        public void Play() => particles.AddRange(new Particle[Burst]);

        public void Stop(bool withChildren = true, ParticleSystemStopBehavior stopBehavior = ParticleSystemStopBehavior.StopEmitting)
        {
            if (stopBehavior == ParticleSystemStopBehavior.StopEmittingAndClear) particles.Clear();
        }

        public int GetParticles(Particle[] buffer)
        {
            int count = Math.Min(buffer.Length, particles.Count);
            particles.CopyTo(0, buffer, 0, count);
            return count;
        }

        public void SetParticles(Particle[] buffer, int count) => particles = buffer.Take(count).ToList();
    }

    public class Collider2D : Behaviour { }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public float distance;
    }

    public static class Physics2D
    {
        /// <summary>Every active box the unbounded ray crosses, nearest first.</summary>
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction)
        {
            var hits = new List<RaycastHit2D>();
            foreach (var box in Engine.Live<BoxCollider2D>().Where(b => b.enabled))
            {
                Vector3 c = box.transform.position;
                float near = 0, far = float.PositiveInfinity;
                if (Slab(origin.x, direction.x, c.x, box.size.x / 2, ref near, ref far) &&
                    Slab(origin.y, direction.y, c.y, box.size.y / 2, ref near, ref far))
                    hits.Add(new RaycastHit2D { collider = box, distance = near * MathF.Sqrt(direction.x * direction.x + direction.y * direction.y) });
            }
            return hits.OrderBy(h => h.distance).ToArray();
        }

        static bool Slab(float origin, float direction, float center, float half, ref float near, ref float far)
        {
            if (direction == 0) return Math.Abs(origin - center) <= half;
            float t1 = (center - half - origin) / direction, t2 = (center + half - origin) / direction;
            near = Math.Max(near, Math.Min(t1, t2));
            far = Math.Min(far, Math.Max(t1, t2));
            return near <= far;
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = new Color(1, 1, 1);
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Button : Behaviour { }

    public class InputField : Behaviour
    {
        public string text = "";
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Takes effect at the end of the current frame.</summary>
        public static void LoadScene(string sceneName) => UnityEngine.Engine.LoadAtEndOfFrame(sceneName);
    }
}
