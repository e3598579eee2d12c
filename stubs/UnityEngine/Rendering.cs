// Stand-in for what Unity draws, plays and reads from the device: SpriteRenderer and Sprite (blank
// placeholders with a name), Animator, ParticleSystem, LineRenderer, AudioSource and AudioClip,
// Camera, Screen and Input. Nothing is drawn or heard; each keeps the state the scripts read back.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Sprite : Object
    {
        /// <summary>
        /// Not Unity API: a blank placeholder sprite that only has a name.
        /// </summary>
        public static Sprite Create(string name)
        {
            return new Sprite { name = name };
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite;
    }

    public sealed class LineRenderer : Renderer
    {
        private Vector3[] positions = new Vector3[2];

        public void SetPosition(int index, Vector3 position)
        {
            positions[index] = position;
        }

        public Vector3 GetPosition(int index)
        {
            return positions[index];
        }
    }

    public sealed class ParticleSystem : Component
    {
        /// <summary>
        /// Nothing is drawn, so playing has no effect.
        /// </summary>
        public void Play()
        {
        }
    }

    /// <summary>
    /// Triggers are kept; a trigger given a clip with AddEvent plays it: each event's
    /// method is sent to the object when the clip reaches its time, while the animator stays
    /// enabled and active, as animation events are.
    /// </summary>
    public sealed class Animator : Behaviour
    {
        private Dictionary<string, List<KeyValuePair<float, string>>> clips = new Dictionary<string, List<KeyValuePair<float, string>>>();
        [NonSerialized] private string playing;
        [NonSerialized] private float clipTime;
        [NonSerialized] private int nextEvent;

        /// <summary>
        /// Not Unity API: the last trigger set.
        /// </summary>
        [NonSerialized] public string lastTrigger;

        /// <summary>
        /// Not Unity API: the clip of a trigger sends methodName at time seconds after it starts.
        /// </summary>
        public void AddEvent(string trigger, float time, string methodName)
        {
            if (!clips.TryGetValue(trigger, out var events))
            {
                events = new List<KeyValuePair<float, string>>();
                clips[trigger] = events;
            }
            events.Add(new KeyValuePair<float, string>(time, methodName));
            events.Sort((a, b) => a.Key.CompareTo(b.Key));
        }

        public void SetTrigger(string name)
        {
            lastTrigger = name;
            if (clips.ContainsKey(name))
            {
                playing = name;
                clipTime = 0f;
                nextEvent = 0;
            }
        }

        /// <summary>
        /// Bools are not kept, since no script reads them back.
        /// </summary>
        public void SetBool(string name, bool value)
        {
        }

        internal override void OnEngineDisable()
        {
            playing = null;
        }

        internal void Tick(float deltaTime)
        {
            if (playing == null)
            {
                return;
            }
            clipTime += deltaTime;
            while (playing != null && nextEvent < clips[playing].Count && clips[playing][nextEvent].Key <= clipTime + 1e-5f)
            {
                string method = clips[playing][nextEvent].Value;
                nextEvent++;
                gameObject.SendMessage(method);
            }
            if (playing != null && nextEvent >= clips[playing].Count)
            {
                playing = null;
            }
        }
    }

    public sealed class AudioClip : Object
    {
        public float length { get; private set; }

        /// <summary>
        /// A silent placeholder clip of lengthSamples / frequency seconds.
        /// </summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    /// <summary>
    /// A source plays for its clip's length (forever when looping), in scaled time.
    /// </summary>
    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;

        [NonSerialized] private double playingUntil = -1;

        public bool isPlaying { get { return Time.now < playingUntil; } }

        public void Play()
        {
            if (clip == null)
            {
                return;
            }
            playingUntil = loop ? double.PositiveInfinity : Time.now + clip.length;
        }

        public void PlayOneShot(AudioClip clip)
        {
            if (clip == null)
            {
                return;
            }
            playingUntil = Math.Max(playingUntil, Time.now + clip.length);
        }

        public void Stop()
        {
            playingUntil = -1;
        }

        internal override void OnEngineDisable()
        {
            Stop();
        }
    }

    /// <summary>
    /// An orthographic camera looking along +Z.
    /// </summary>
    public sealed class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        /// <summary>
        /// The first enabled, active camera tagged MainCamera.
        /// </summary>
        public static Camera main
        {
            get
            {
                foreach (var c in World.LiveComponents())
                {
                    if (c is Camera cam && cam.enabled && cam.gameObject.activeInHierarchy && cam.CompareTag("MainCamera"))
                    {
                        return cam;
                    }
                }
                return null;
            }
        }

        public float aspect { get { return (float)Screen.width / Screen.height; } }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 c = transform.position;
            return new Vector3(
                c.x + (position.x / Screen.width * 2f - 1f) * orthographicSize * aspect,
                c.y + (position.y / Screen.height * 2f - 1f) * orthographicSize,
                c.z + position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 c = transform.position;
            return new Vector3(
                ((position.x - c.x) / (orthographicSize * aspect) + 1f) / 2f * Screen.width,
                ((position.y - c.y) / orthographicSize + 1f) / 2f * Screen.height,
                position.z - c.z);
        }
    }

    public static class Screen
    {
        public static int width { get; } = 1920;
        public static int height { get; } = 1080;
    }

    /// <summary>
    /// The pointer as mouse button 0. The host sets it with SetMouse; each frame reads it once, so
    /// a press and a release each show for one frame.
    /// </summary>
    public static class Input
    {
        static bool held;
        static bool wasHeld;
        static bool nextHeld;
        static Vector3 nextPosition;

        public static Vector3 mousePosition { get; private set; }

        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && held && !wasHeld;
        }

        public static bool GetMouseButton(int button)
        {
            return button == 0 && held;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return button == 0 && !held && wasHeld;
        }

        /// <summary>
        /// Not Unity API: the pointer's screen position and whether it is pressed, from the next
        /// frame on.
        /// </summary>
        public static void SetMouse(Vector3 screenPosition, bool pressed)
        {
            nextPosition = screenPosition;
            nextHeld = pressed;
        }

        internal static void BeginFrame()
        {
            wasHeld = held;
            held = nextHeld;
            mousePosition = nextPosition;
        }

        internal static void Reset()
        {
            held = wasHeld = nextHeld = false;
            nextPosition = mousePosition = Vector3.zero;
        }
    }
}
