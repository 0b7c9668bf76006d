// Stand-in for the Unity engine: 2D physics (circles only), camera, input, time, Application and Debug.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public abstract class Collider2D : Behaviour
    {
        internal abstract bool OverlapPoint(Vector2 point);
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;

        /// <summary>
        /// Always the transform position; Unity's CircleCollider2D also adds its offset to the
        /// centre, and this stub has no offset.
        /// </summary>
        internal Vector2 Center => transform.position;

        internal float WorldRadius
        {
            get
            {
                Vector3 scale = transform.lossyScale;
                return radius * Mathf.Max(Mathf.Abs(scale.x), Mathf.Abs(scale.y));
            }
        }

        internal override bool OverlapPoint(Vector2 point) => (point - Center).sqrMagnitude <= WorldRadius * WorldRadius;

        // Distance along the unit direction to the circle's edge (0 from inside), or -1 when missed.
        internal float Cast(Vector2 origin, Vector2 direction, float maxDistance)
        {
            Vector2 m = origin - Center;
            float c = m.sqrMagnitude - WorldRadius * WorldRadius;
            if (c <= 0f)
            {
                return 0f;
            }
            float b = Vector2.Dot(m, direction);
            float discriminant = b * b - c;
            if (b > 0f || discriminant < 0f)
            {
                return -1f;
            }
            float t = -b - Mathf.Sqrt(discriminant);
            return t <= maxDistance ? t : -1f;
        }
    }

    public class Rigidbody2D : Component
    {
        /// <summary>
        /// Only velocity, applied straight each step in Simulate; Unity's dynamic Rigidbody2D also
        /// applies gravity (scale 1 by default) and collision response.
        /// </summary>
        public Vector2 velocity { get; set; }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; internal set; }
        public float distance { get; internal set; }

        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public static class Physics2D
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        public const int AllLayers = ~0;
        private static readonly List<(CircleCollider2D a, CircleCollider2D b)> contacts = new List<(CircleCollider2D, CircleCollider2D)>();

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask) => Query(origin, direction, distance, layerMask).FirstOrDefault();

        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction) => RaycastAll(origin, direction, Mathf.Infinity, DefaultRaycastLayers);

        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance, int layerMask) => Query(origin, direction, distance, layerMask).ToArray();

        private static List<CircleCollider2D> Live()
        {
            return EngineHost.comps.OfType<CircleCollider2D>().Where(c => !c.destroyed && c.enabledField && c.go.activeInHierarchy).ToList();
        }

        // Nearest first, then lower z (nearer the camera), then the later-created collider; a zero
        // direction is a point query.
        internal static List<RaycastHit2D> Query(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            bool pointQuery = direction.sqrMagnitude == 0f;
            Vector2 unit = direction.normalized;
            List<(RaycastHit2D hit, float z, int id)> hits = new List<(RaycastHit2D, float, int)>();
            foreach (CircleCollider2D c in Live())
            {
                if ((layerMask & (1 << c.go.layer)) == 0)
                {
                    continue;
                }
                float t = pointQuery ? (c.OverlapPoint(origin) ? 0f : -1f) : c.Cast(origin, unit, distance);
                if (t >= 0f)
                {
                    hits.Add((new RaycastHit2D { collider = c, point = origin + unit * t, distance = t }, c.transform.position.z, c.id));
                }
            }
            return hits.OrderBy(h => h.hit.distance).ThenBy(h => h.z).ThenByDescending(h => h.id).Select(h => h.hit).ToList();
        }

        internal static void Simulate(float deltaTime)
        {
            foreach (Rigidbody2D body in EngineHost.comps.OfType<Rigidbody2D>().ToList())
            {
                if (!body.destroyed && body.go.activeInHierarchy)
                {
                    body.transform.position += (Vector3)(body.velocity * deltaTime);
                }
            }
            List<CircleCollider2D> live = Live();
            List<(CircleCollider2D, CircleCollider2D)> now = new List<(CircleCollider2D, CircleCollider2D)>();
            for (int i = 0; i < live.Count; i++)
            {
                for (int j = i + 1; j < live.Count; j++)
                {
                    CircleCollider2D a = live[i];
                    CircleCollider2D b = live[j];
                    // Any two overlapping circles on different objects count as a trigger contact
                    // here; Unity sends trigger messages only when one of the pair is a trigger
                    // and a Rigidbody2D is involved, and non-trigger pairs get collision messages.
                    if (!ReferenceEquals(a.go, b.go) && (a.Center - b.Center).magnitude < a.WorldRadius + b.WorldRadius)
                    {
                        now.Add((a, b));
                    }
                }
            }
            HashSet<(CircleCollider2D, CircleCollider2D)> before = new HashSet<(CircleCollider2D, CircleCollider2D)>(contacts);
            HashSet<(CircleCollider2D, CircleCollider2D)> after = new HashSet<(CircleCollider2D, CircleCollider2D)>(now);
            contacts.Clear();
            contacts.AddRange(now);
            foreach ((CircleCollider2D, CircleCollider2D) pair in now)
            {
                Notify(pair, before.Contains(pair) ? "OnTriggerStay2D" : "OnTriggerEnter2D");
            }
            foreach ((CircleCollider2D, CircleCollider2D) pair in before.Where(p => !after.Contains(p)).ToList())
            {
                Notify(pair, "OnTriggerExit2D");
            }
        }

        // A destroyed collider's contacts end while it is still alive, as in the engine.
        internal static void ExitContacts(HashSet<Component> dying)
        {
            foreach ((CircleCollider2D a, CircleCollider2D b) pair in contacts.Where(p => dying.Contains(p.a) || dying.Contains(p.b)).ToList())
            {
                contacts.Remove(pair);
                Notify(pair, "OnTriggerExit2D");
            }
        }

        internal static void ResetContacts() => contacts.Clear();

        private static void Notify((CircleCollider2D a, CircleCollider2D b) pair, string message)
        {
            EngineHost.Send(pair.a.go, message, pair.b, true, SendMessageOptions.DontRequireReceiver, false);
            EngineHost.Send(pair.b.go, message, pair.a, true, SendMessageOptions.DontRequireReceiver, false);
        }
    }

    // Orthographic, looking along +z, no rotation, on a 1920x1080 screen.
    public class Camera : Behaviour
    {
        private const float Width = 1920f;
        private const float Height = 1080f;

        public float orthographicSize { get; set; } = 5f;

        public static Camera main => Find(true);

        internal static Camera FindAny() => Find(false);

        private static Camera Find(bool tagged)
        {
            return EngineHost.comps.OfType<Camera>().FirstOrDefault(c => !c.destroyed && c.enabledField && c.go.activeInHierarchy && (!tagged || c.go.tag == "MainCamera"));
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 c = transform.position;
            return new Vector3(
                c.x + (position.x / Width * 2f - 1f) * orthographicSize * Width / Height,
                c.y + (position.y / Height * 2f - 1f) * orthographicSize,
                c.z + position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 c = transform.position;
            return new Vector3(
                ((position.x - c.x) / (orthographicSize * Width / Height) + 1f) / 2f * Width,
                ((position.y - c.y) / orthographicSize + 1f) / 2f * Height,
                position.z - c.z);
        }

        public Ray ScreenPointToRay(Vector3 position) => new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, 0f)), Vector3.forward);
    }

    public enum KeyCode
    {
        Space = 32,
        F = 102
    }

    public static class Input
    {
        private static Vector3 mouse;
        private static readonly bool[] buttons = new bool[3];
        private static readonly bool[] down = new bool[3];
        private static readonly bool[] up = new bool[3];
        private static readonly HashSet<KeyCode> keysPressed = new HashSet<KeyCode>();

        public static Vector3 mousePosition => mouse;

        public static bool GetMouseButtonDown(int button) => down[button];

        public static bool GetMouseButtonUp(int button) => up[button];

        public static bool GetKeyDown(KeyCode key) => keysPressed.Contains(key);

        /// <summary>
        /// Unity's Input has no setters like this one and PressKey; here input changes only through
        /// them, and the down, up and key flags last until EndFrame clears them.
        /// </summary>
        public static void SetMousePosition(Vector3 screenPixels) => mouse = new Vector3(screenPixels.x, screenPixels.y, 0f);

        public static void SetMouseButton(int button, bool held)
        {
            if (buttons[button] != held)
            {
                buttons[button] = held;
                (held ? down : up)[button] = true;
            }
        }

        public static void PressKey(KeyCode key) => keysPressed.Add(key);

        internal static void EndFrame()
        {
            Array.Clear(down);
            Array.Clear(up);
            keysPressed.Clear();
        }

        internal static void ResetInput()
        {
            EndFrame();
            Array.Clear(buttons);
            mouse = Vector3.zero;
        }
    }

    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static int frameCount { get; private set; }
        public static float timeScale { get; set; } = 1f;

        internal static void Advance(float dt)
        {
            deltaTime = dt * timeScale;
            time += deltaTime;
            frameCount++;
        }

        internal static void ResetTime()
        {
            time = deltaTime = 0f;
            frameCount = 0;
            timeScale = 1f;
        }
    }

    public static class Application
    {
        /// <summary>
        /// Always true; Unity's is false in the editor outside Play mode.
        /// </summary>
        public static bool isPlaying => true;
    }

    public static class Debug
    {
        /// <summary>
        /// Always true; in Unity it is false in release builds.
        /// </summary>
        public static bool isDebugBuild => true;

        public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);

        /// <summary>
        /// Draws nothing; Unity's draws the line in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end)
        {
        }
    }
}
