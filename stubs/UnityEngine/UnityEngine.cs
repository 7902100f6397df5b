// A stand-in for the Unity engine, which can't run here. It is not Unity: it holds only the types and
// members that the game's scripts and the example call, written from those callers, so the scripts
// run as plain .NET code. Nothing is drawn or played; what the scripts set is recorded so the host
// (the example or a test) can print or check it. The host surface is EngineHost, at the end.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    // ---------------------------------------------------------------- attributes

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = true)]
    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = true)]
    public class SpaceAttribute : Attribute { public SpaceAttribute(float height) { } }
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Class)]
    public class DisallowMultipleComponent : Attribute { }
    /// <summary>
    /// RequireComponent and DisallowMultipleComponent are only markers in this stub: AddComponent
    /// neither adds the required component nor refuses a second one, as Unity does.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute { public RequireComponent(Type type) { } }

    // ---------------------------------------------------------------- math

    public static class Mathf
    {
        public const float Deg2Rad = (float)(Math.PI / 180.0);
        public const float Rad2Deg = (float)(180.0 / Math.PI);
        public const float Infinity = float.PositiveInfinity;
        public static float Abs(float f) { return Math.Abs(f); }
        public static float Sin(float f) { return (float)Math.Sin(f); }
        public static float Cos(float f) { return (float)Math.Cos(f); }
        public static float Atan2(float y, float x) { return (float)Math.Atan2(y, x); }
        public static float Sign(float f) { return f >= 0f ? 1f : -1f; }
        public static float Min(float a, float b) { return a < b ? a : b; }
        public static int Min(int a, int b) { return a < b ? a : b; }
        public static float Max(float a, float b) { return a > b ? a : b; }
        public static int Max(int a, int b) { return a > b ? a : b; }
        public static int CeilToInt(float f) { return (int)Math.Ceiling(f); }
        public static float Clamp(float v, float min, float max) { return v < min ? min : v > max ? max : v; }
        public static int Clamp(int v, int min, int max) { return v < min ? min : v > max ? max : v; }
        public static float Clamp01(float v) { return Clamp(v, 0f, 1f); }
        public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }
        public static bool Approximately(float a, float b)
        {
            return Math.Abs(b - a) < Math.Max(1E-06f * Math.Max(Math.Abs(a), Math.Abs(b)), float.Epsilon * 8f);
        }
    }

    public static class Random
    {
        /// <summary>
        /// A fixed seed, reset to 1 by EngineHost.Reset, repeats the same sequence every run, where
        /// Unity seeds its generator differently at each start; value here also never reaches 1,
        /// which Unity's can.
        /// </summary>
        internal static System.Random rng = new System.Random(1);
        public static float value { get { return (float)rng.NextDouble(); } }
        public static int Range(int min, int max) { return max <= min ? min : rng.Next(min, max); }
        public static float Range(float min, float max) { return min + (float)rng.NextDouble() * (max - min); }
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 left { get { return new Vector2(-1, 0); } }
        public static Vector2 right { get { return new Vector2(1, 0); } }
        public float magnitude { get { return (float)Math.Sqrt(x * x + y * y); } }
        public static float Distance(Vector2 a, Vector2 b) { return (a - b).magnitude; }
        public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
        public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
        public static Vector2 operator *(Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }
        public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
        public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
        public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2})", x, y); }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
        public static Vector3 one { get { return new Vector3(1, 1, 1); } }
        public static Vector3 up { get { return new Vector3(0, 1, 0); } }
        public static Vector3 down { get { return new Vector3(0, -1, 0); } }
        public static Vector3 left { get { return new Vector3(-1, 0, 0); } }
        public static Vector3 right { get { return new Vector3(1, 0, 0); } }
        public static Vector3 forward { get { return new Vector3(0, 0, 1); } }
        public float sqrMagnitude { get { return x * x + y * y + z * z; } }
        public float magnitude { get { return (float)Math.Sqrt(sqrMagnitude); } }
        public Vector3 normalized { get { float m = magnitude; return m > 1E-05f ? this / m : zero; } }
        public void Normalize() { this = normalized; }
        public static float Distance(Vector3 a, Vector3 b) { return (a - b).magnitude; }
        public static Vector3 Scale(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
        public static float Dot(Vector3 a, Vector3 b) { return a.x * b.x + a.y * b.y + a.z * b.z; }
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) { t = Mathf.Clamp01(t); return a + (b - a) * t; }
        public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
        {
            Vector3 d = target - current;
            float m = d.magnitude;
            if (m <= maxDistanceDelta || m == 0f)
            {
                return target;
            }
            return current + d / m * maxDistanceDelta;
        }
        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
        public static Vector3 operator *(float d, Vector3 a) { return a * d; }
        public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }
        public static bool operator ==(Vector3 a, Vector3 b) { return (a - b).sqrMagnitude < 9.99999944E-11f; }
        public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }
        public override bool Equals(object o) { return o is Vector3 && this == (Vector3)o; }
        public override int GetHashCode() { return x.GetHashCode() ^ y.GetHashCode() << 2 ^ z.GetHashCode() >> 2; }
        public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z); }
    }

    public struct Quaternion
    {
        public float x, y, z, w;
        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
        public static Quaternion identity { get { return new Quaternion(0, 0, 0, 1); } }

        static Quaternion Axis(Vector3 axis, float degrees)
        {
            float h = degrees * Mathf.Deg2Rad / 2f;
            float s = (float)Math.Sin(h);
            return new Quaternion(axis.x * s, axis.y * s, axis.z * s, (float)Math.Cos(h));
        }

        /// <summary>Rotates around z, then x, then y, as Unity does.</summary>
        public static Quaternion Euler(Vector3 euler)
        {
            return Axis(Vector3.up, euler.y) * Axis(Vector3.right, euler.x) * Axis(Vector3.forward, euler.z);
        }

        internal Quaternion Inverse() { return new Quaternion(-x, -y, -z, w); }

        /// <summary>The rotation whose forward axis is forward and whose up axis leans to up.</summary>
        internal static Quaternion LookRotation(Vector3 forward, Vector3 up)
        {
            Vector3 f = forward.normalized;
            Vector3 r = Cross(up, f).normalized;
            if (r.sqrMagnitude < 1E-10f)
            {
                r = Vector3.right;
            }
            Vector3 u = Cross(f, r);
            float m00 = r.x, m01 = u.x, m02 = f.x, m10 = r.y, m11 = u.y, m12 = f.y, m20 = r.z, m21 = u.z, m22 = f.z;
            float trace = m00 + m11 + m22;
            Quaternion q;
            if (trace > 0f)
            {
                float s = (float)Math.Sqrt(trace + 1f) * 2f;
                q = new Quaternion((m21 - m12) / s, (m02 - m20) / s, (m10 - m01) / s, 0.25f * s);
            }
            else if (m00 > m11 && m00 > m22)
            {
                float s = (float)Math.Sqrt(1f + m00 - m11 - m22) * 2f;
                q = new Quaternion(0.25f * s, (m01 + m10) / s, (m02 + m20) / s, (m21 - m12) / s);
            }
            else if (m11 > m22)
            {
                float s = (float)Math.Sqrt(1f + m11 - m00 - m22) * 2f;
                q = new Quaternion((m01 + m10) / s, 0.25f * s, (m12 + m21) / s, (m02 - m20) / s);
            }
            else
            {
                float s = (float)Math.Sqrt(1f + m22 - m00 - m11) * 2f;
                q = new Quaternion((m02 + m20) / s, (m12 + m21) / s, 0.25f * s, (m10 - m01) / s);
            }
            return q;
        }

        static Vector3 Cross(Vector3 a, Vector3 b)
        {
            return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
        }

        public static Quaternion operator *(Quaternion a, Quaternion b)
        {
            return new Quaternion(
                a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
                a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
                a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
                a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
        }

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            Quaternion p = q * new Quaternion(v.x, v.y, v.z, 0) * q.Inverse();
            return new Vector3(p.x, p.y, p.z);
        }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public Color(float r, float g, float b) : this(r, g, b, 1f) { }
        public static Color black { get { return new Color(0, 0, 0); } }
        public static Color white { get { return new Color(1, 1, 1); } }
        public static Color red { get { return new Color(1, 0, 0); } }
        public static Color yellow { get { return new Color(1, 0.92f, 0.016f); } }
        public static Color gray { get { return new Color(0.5f, 0.5f, 0.5f); } }
        public static Color magenta { get { return new Color(1, 0, 1); } }
        public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "RGBA({0:F2}, {1:F2}, {2:F2}, {3:F2})", r, g, b, a); }
    }

    public struct Color32
    {
        public byte r, g, b, a;
        public static implicit operator Color32(Color c)
        {
            // Truncates each channel, where Unity rounds: 0.999 gives 254 here and 255 in Unity.
            return new Color32 { r = (byte)(Mathf.Clamp01(c.r) * 255), g = (byte)(Mathf.Clamp01(c.g) * 255), b = (byte)(Mathf.Clamp01(c.b) * 255), a = (byte)(Mathf.Clamp01(c.a) * 255) };
        }
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }

    public struct Bounds
    {
        public Vector3 size;
    }

    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask mask) { return mask.value; }
        public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }

        /// <summary>Unity's built-in layers and the game's own "Ground" (8).</summary>
        public static int NameToLayer(string layerName)
        {
            // A fixed table here; Unity reads the layer names from the project's settings, so a
            // layer added there gives -1 in this stub.
            switch (layerName)
            {
                case "Default": return 0;
                case "TransparentFX": return 1;
                case "Ignore Raycast": return 2;
                case "Water": return 4;
                case "UI": return 5;
                case "Ground": return 8;
                default: return -1;
            }
        }
    }

    public struct Keyframe
    {
        public float time, value;
        public Keyframe(float time, float value) { this.time = time; this.value = value; }
    }

    /// <summary>A curve through its keys, straight between them.</summary>
    public class AnimationCurve
    {
        public Keyframe[] keys;
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }
        public float Evaluate(float time)
        {
            if (keys == null || keys.Length == 0)
            {
                return 0f;
            }
            if (time <= keys[0].time)
            {
                return keys[0].value;
            }
            for (int i = 1; i < keys.Length; i++)
            {
                if (time <= keys[i].time)
                {
                    // Unity interpolates with the keys' tangents instead; with the zero tangents
                    // of Keyframe(time, value), the curve (0, 0) to (1, 1) gives about 0.16 at
                    // 0.25 in Unity and 0.25 here.
                    float t = (time - keys[i - 1].time) / (keys[i].time - keys[i - 1].time);
                    return Mathf.Lerp(keys[i - 1].value, keys[i].value, t);
                }
            }
            return keys[keys.Length - 1].value;
        }
    }

    // ---------------------------------------------------------------- object model

    public class Object
    {
        [NonSerialized] internal bool destroyed;
        [NonSerialized] string objectName;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        /// <summary>Destroyed objects, and components that were never attached, count as null.</summary>
        internal virtual bool IsAlive { get { return !destroyed; } }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || !o.IsAlive; }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object o) { return ReferenceEquals(this, o) || (o == null && IsNull(this)); }
        public override int GetHashCode() { return base.GetHashCode(); }
        public override string ToString() { return name; }

        public static void Destroy(Object obj, float t = 0f)
        {
            if (!ReferenceEquals(obj, null) && obj.IsAlive)
            {
                Engine.destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
            }
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? ((Component)target).gameObject;
            // Marks the root of the target's hierarchy, while Unity keeps only root objects this
            // way and warns for a child.
            go.transform.root.gameObject.persistent = true;
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            // Only GameObjects can be copied here: a component passed in fails the cast, where
            // Unity copies the component's whole object and returns the copy's matching component.
            GameObject source = (GameObject)(Object)original;
            return (T)(Object)Engine.Copy(source, source.transform.position, source.transform.rotation, null);
        }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)(Object)Engine.Copy((GameObject)(Object)original, position, rotation, null);
        }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            return (T)(Object)Engine.Copy((GameObject)(Object)original, position, rotation, parent);
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)(object)Engine.FindComponents(typeof(T)).FirstOrDefault();
        }
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Engine.FindComponents(typeof(T)).Cast<T>().ToArray();
        }
        public static Object[] FindObjectsOfType(Type type)
        {
            return Engine.FindComponents(type).ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> components = new List<Component>();
        [NonSerialized] internal bool persistent, prefab;
        bool active = true;
        public string tag = "Untagged";
        public int layer;
        public Transform transform { get; private set; }

        public GameObject(string name)
        {
            this.name = name;
            prefab = Engine.buildingPrefab;
            transform = new Transform();
            transform.Attach(this);
            components.Add(transform);
            if (!prefab)
            {
                Engine.objects.Add(this);
            }
        }

        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy
        {
            get { return active && !prefab && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (value == active)
            {
                return;
            }
            bool was = activeInHierarchy;
            if (!value)
            {
                if (was)
                {
                    Engine.Deactivate(this);
                }
                active = false;
            }
            else
            {
                active = true;
                if (activeInHierarchy && Engine.deferWake == 0)
                {
                    Engine.Wake(this);
                }
            }
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type) { return components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed); }
        public T[] GetComponents<T>() { return components.Where(c => c is T && !c.destroyed).Cast<T>().ToArray(); }
        public T GetComponentInChildren<T>() { return transform.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return transform.GetComponentsInChildren<T>(); }

        public T AddComponent<T>() where T : Component { return (T)(object)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.Attach(this);
            components.Add(c);
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null && activeInHierarchy && Engine.deferWake == 0)
            {
                Engine.WakeBehaviour(mb);
            }
            return c;
        }

        public void SendMessage(string methodName) { Engine.SendMessage(this, methodName, null, false); }
        public void SendMessage(string methodName, object value) { Engine.SendMessage(this, methodName, value, true); }

        public static GameObject Find(string name)
        {
            // Compares whole names only; Unity also takes a path with '/' and walks the hierarchy.
            return Engine.objects.FirstOrDefault(o => !o.destroyed && o.activeInHierarchy && o.name == name);
        }
        public static GameObject FindWithTag(string tag)
        {
            // A tag that is not defined gives null in this stub, unlike Unity, which throws.
            return Engine.objects.FirstOrDefault(o => !o.destroyed && o.activeInHierarchy && o.tag == tag);
        }
        public static GameObject FindGameObjectWithTag(string tag) { return FindWithTag(tag); }
    }

    public class Component : Object
    {
        [NonSerialized] GameObject owner;

        internal void Attach(GameObject go) { owner = go; }
        internal override bool IsAlive { get { return !destroyed && !ReferenceEquals(owner, null) && !owner.destroyed; } }

        public GameObject gameObject { get { return owner; } }
        public Transform transform { get { return owner == null ? null : owner.transform; } }
        public override string name { get { return owner.name; } set { owner.name = value; } }
        public string tag { get { return owner.tag; } set { owner.tag = value; } }

        public T GetComponent<T>() { return owner.GetComponent<T>(); }

        /// <summary>
        /// Searches this object and its children depth first; inactive children are skipped unless
        /// the object searched from is itself inactive.
        /// </summary>
        public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>().FirstOrDefault(); }
        public T[] GetComponentsInChildren<T>()
        {
            List<T> found = new List<T>();
            bool includeInactive = !owner.activeInHierarchy;
            Collect(transform, found, includeInactive);
            return found.ToArray();
        }
        static void Collect<T>(Transform t, List<T> found, bool includeInactive)
        {
            if (!includeInactive && !t.gameObject.activeInHierarchy)
            {
                return;
            }
            found.AddRange(t.gameObject.GetComponents<T>());
            foreach (Transform child in t.children.ToList())
            {
                Collect(child, found, includeInactive);
            }
        }

    }

    public class Behaviour : Component
    {
        [SerializeField] bool isEnabled = true;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (value == isEnabled)
                {
                    return;
                }
                isEnabled = value;
                MonoBehaviour mb = this as MonoBehaviour;
                if (mb != null && mb.awoken && gameObject.activeInHierarchy)
                {
                    Engine.Message(mb, value ? "OnEnable" : "OnDisable");
                }
            }
        }

        public bool isActiveAndEnabled { get { return IsAlive && isEnabled && gameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken, started;

        public static void print(object message) { Debug.Log(message); }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine c = new Coroutine { routine = routine, owner = this };
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                c.done = true;
                return c;
            }
            Engine.coroutines.Add(c);
            c.Step();
            return c;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null)
            {
                routine.done = true;
            }
        }

        public void Invoke(string methodName, float time)
        {
            Engine.invokes.Add(new Engine.Invocation { owner = this, method = methodName, due = Time.time + time });
        }

        public void CancelInvoke() { Engine.invokes.RemoveAll(i => i.owner == this); }
    }

    public sealed class Coroutine
    {
        internal IEnumerator routine;
        internal MonoBehaviour owner;
        internal bool done;
        object waitingFor;
        int yieldFrame;
        float resumeAt;

        internal void Step()
        {
            try
            {
                if (!routine.MoveNext())
                {
                    done = true;
                    return;
                }
            }
            catch (Exception e)
            {
                done = true;
                Engine.LogException(e);
                return;
            }
            waitingFor = routine.Current;
            yieldFrame = Engine.frame;
            WaitForSeconds wait = waitingFor as WaitForSeconds;
            if (wait != null)
            {
                resumeAt = Time.time + wait.seconds;
            }
        }

        /// <summary>A yield is looked at from the frame after it was made.</summary>
        internal bool Ready()
        {
            if (Engine.frame <= yieldFrame)
            {
                return false;
            }
            if (waitingFor is WaitForSeconds)
            {
                return Time.time >= resumeAt;
            }
            WaitUntil until = waitingFor as WaitUntil;
            if (until != null)
            {
                try
                {
                    return until.predicate();
                }
                catch (Exception e)
                {
                    done = true;
                    Engine.LogException(e);
                    return false;
                }
            }
            Coroutine other = waitingFor as Coroutine;
            return other == null || other.done;
        }
    }

    public sealed class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitUntil
    {
        internal Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
    }

    public class Transform : Component, IEnumerable
    {
        [NonSerialized] Transform parentTransform;
        [NonSerialized] internal readonly List<Transform> children = new List<Transform>();
        [NonSerialized] Vector3 local;
        [NonSerialized] Quaternion localRot = Quaternion.identity;
        [NonSerialized] Vector3 scale = Vector3.one;

        internal Vector3 lossyScale
        {
            get { return parentTransform == null ? scale : Vector3.Scale(parentTransform.lossyScale, scale); }
        }

        public Vector3 localPosition { get { return local; } set { local = value; } }
        public Vector3 localScale { get { return scale; } set { scale = value; } }

        public Vector3 position
        {
            get
            {
                return parentTransform == null ? local
                    : parentTransform.position + parentTransform.rotation * Vector3.Scale(parentTransform.lossyScale, local);
            }
            set
            {
                if (parentTransform == null)
                {
                    local = value;
                    return;
                }
                Vector3 s = parentTransform.lossyScale;
                Vector3 v = parentTransform.rotation.Inverse() * (value - parentTransform.position);
                local = new Vector3(Div(v.x, s.x), Div(v.y, s.y), Div(v.z, s.z));
            }
        }

        static float Div(float a, float b) { return b == 0f ? 0f : a / b; }

        public Quaternion rotation
        {
            get { return parentTransform == null ? localRot : parentTransform.rotation * localRot; }
            set { localRot = parentTransform == null ? value : parentTransform.rotation.Inverse() * value; }
        }

        public Transform parent { get { return parentTransform; } set { SetParent(value); } }

        /// <summary>Keeps the world position, rotation and scale.</summary>
        public void SetParent(Transform newParent)
        {
            Vector3 pos = position;
            Quaternion rot = rotation;
            Vector3 world = lossyScale;
            if (parentTransform != null)
            {
                parentTransform.children.Remove(this);
            }
            parentTransform = newParent;
            if (newParent != null)
            {
                newParent.children.Add(this);
                Vector3 s = newParent.lossyScale;
                scale = new Vector3(Div(world.x, s.x), Div(world.y, s.y), Div(world.z, s.z));
            }
            else
            {
                scale = world;
            }
            position = pos;
            rotation = rot;
        }

        public Transform root { get { return parentTransform == null ? this : parentTransform.root; } }
        public Transform GetChild(int index) { return children[index]; }
        public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }

        public void SetAsFirstSibling()
        {
            if (parentTransform != null)
            {
                parentTransform.children.Remove(this);
                parentTransform.children.Insert(0, this);
            }
        }

        public void SetAsLastSibling()
        {
            if (parentTransform != null)
            {
                parentTransform.children.Remove(this);
                parentTransform.children.Add(this);
            }
        }

        public bool IsChildOf(Transform other)
        {
            for (Transform t = this; t != null; t = t.parentTransform)
            {
                if (t == other)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Direct children only, by name; Unity's Transform.Find also takes a path such as "a/b".
        /// </summary>
        public Transform Find(string name) { return children.FirstOrDefault(c => c.gameObject.name == name); }
        public Transform FindChild(string name) { return Find(name); }

        /// <summary>Moves along the object's own axes.</summary>
        public void Translate(Vector3 translation) { position += rotation * translation; }
        public void Rotate(float xAngle, float yAngle, float zAngle) { localRot = localRot * Quaternion.Euler(new Vector3(xAngle, yAngle, zAngle)); }

        public void LookAt(Vector3 worldPosition)
        {
            Vector3 forward = worldPosition - position;
            if (forward.sqrMagnitude > 1E-10f)
            {
                rotation = Quaternion.LookRotation(forward, Vector3.up);
            }
        }
    }

    // ---------------------------------------------------------------- time, input, screen, logs

    public static class Time
    {
        public static float timeScale = 1f;
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float time { get; internal set; }
    }

    public enum KeyCode
    {
        Escape, R, P, Q, M, F11, Alpha1, Alpha2, Alpha3, Alpha4, KeypadPlus, KeypadMinus
    }

    public static class Input
    {
        internal static readonly HashSet<string> held = new HashSet<string>();
        internal static HashSet<string> down = new HashSet<string>(), up = new HashSet<string>();
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        public static Vector3 mousePosition { get; internal set; }

        internal static string Key(string name) { return name.ToLowerInvariant(); }

        public static bool GetKeyDown(KeyCode key) { return down.Contains(Key(key.ToString())); }
        public static bool GetKeyUp(KeyCode key) { return up.Contains(Key(key.ToString())); }
        public static bool GetKeyUp(string name) { return up.Contains(Key(name)); }
        /// <summary>
        /// A button name the host never pressed simply reads as not held, where Unity throws for a
        /// button not defined in its input settings.
        /// </summary>
        public static bool GetButton(string name) { return held.Contains(Key(name)); }
        public static bool GetButtonDown(string name) { return down.Contains(Key(name)); }
        public static bool GetMouseButtonDown(int button) { return down.Contains("mouse" + button); }
        public static bool GetMouseButtonUp(int button) { return up.Contains("mouse" + button); }
        public static float GetAxis(string axisName)
        {
            float v;
            // An axis the host never set reads 0 and a set one comes back exactly as set, while
            // Unity throws for an undefined axis and smooths key-driven axes.
            return axes.TryGetValue(Key(axisName), out v) ? v : 0f;
        }
    }

    public static class Screen
    {
        public static int width { get; internal set; }
        public static int height { get; internal set; }
        public static bool fullScreen;
    }

    public static class Application
    {
        internal static bool quitRequested;
        /// <summary>
        /// Only records the request for the host's loop; nothing stops, whereas Unity's Quit ends
        /// the player.
        /// </summary>
        public static void Quit() { quitRequested = true; }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
        public static void LogWarningFormat(string format, params object[] args) { LogWarning(string.Format(format, args)); }
        public static void LogErrorFormat(string format, params object[] args) { LogError(string.Format(format, args)); }
    }

    /// <summary>Kept in one file, whose path is EngineHost.PlayerPrefsPath.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;

        static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, string>();
                    if (File.Exists(EngineHost.PlayerPrefsPath))
                    {
                        foreach (string line in File.ReadAllLines(EngineHost.PlayerPrefsPath))
                        {
                            int tab = line.IndexOf('\t');
                            if (tab > 0)
                            {
                                values[line.Substring(0, tab)] = line.Substring(tab + 1);
                            }
                        }
                    }
                }
                return values;
            }
        }

        internal static void Forget() { values = null; }

        static void Set(string key, string value)
        {
            Values[key] = value;
            // Every Set rewrites the whole file at once, while Unity keeps changes in memory until
            // PlayerPrefs.Save or a normal quit.
            File.WriteAllLines(EngineHost.PlayerPrefsPath, Values.Select(kv => kv.Key + "\t" + kv.Value));
        }

        static string Get(string key)
        {
            string v;
            return Values.TryGetValue(key, out v) ? v : null;
        }

        public static void SetInt(string key, int value) { Set(key, value.ToString(CultureInfo.InvariantCulture)); }
        public static void SetFloat(string key, float value) { Set(key, value.ToString("R", CultureInfo.InvariantCulture)); }
        public static void SetString(string key, string value) { Set(key, value); }
        public static int GetInt(string key)
        {
            int v;
            return int.TryParse(Get(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : 0;
        }
        public static float GetFloat(string key)
        {
            float v;
            return float.TryParse(Get(key), NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : 0f;
        }
        public static string GetString(string key) { return Get(key) ?? ""; }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteAll()
        {
            Values.Clear();
            File.WriteAllText(EngineHost.PlayerPrefsPath, "");
        }
    }

    // ---------------------------------------------------------------- assets

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public class Texture : Object
    {
        public int width { get; internal set; }
        public int height { get; internal set; }
    }

    public enum TextureFormat { ARGB32 }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            this.width = width;
            this.height = height;
            // Unity leaves a new texture's name empty; this stub names it by its size.
            name = "Texture2D " + width + "x" + height;
        }
        internal Texture2D() { }
        /// <summary>
        /// Pixels are ignored: nothing is stored and Apply uploads nothing.
        /// </summary>
        public void SetPixels32(Color32[] colors) { }
        public void Apply() { }
    }

    public class Sprite : Object
    {
        Rect rect;
        /// <summary>Sized at 100 pixels a unit.</summary>
        public Bounds bounds { get { return new Bounds { size = new Vector3(rect.width / 100f, rect.height / 100f, 0.2f) }; } }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { rect = rect, name = texture.name };
        }
    }

    public class Font : Object { }

    public class AudioClip : Object
    {
        public float length { get; private set; }
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    public class Shader : Object
    {
        /// <summary>
        /// Any name gives a new shader here, while Unity's Shader.Find returns null for a shader it
        /// does not have.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Material : Object
    {
        internal readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        public Material(Shader shader) { name = shader.name; }
        public Material(Material source)
        {
            name = source.name;
            floats = new Dictionary<string, float>(source.floats);
        }
        public void SetFloat(string name, float value) { floats[name] = value; }
    }

    /// <summary>
    /// Reads the game's Resources folder copied beside the program: .xml and .txt are TextAssets,
    /// .png pictures are Sprites or Texture2Ds named after the file; prefab paths give the prefabs
    /// the host registered.
    /// </summary>
    public static class Resources
    {
        internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

        static string Folder { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        static Object Load(string path, Type type)
        {
            GameObject prefab;
            if (prefabs.TryGetValue(path, out prefab))
            {
                return prefab;
            }
            string file = Path.Combine(Folder, path);
            foreach (string ext in new[] { ".xml", ".txt" })
            {
                if (File.Exists(file + ext))
                {
                    return new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file + ext) };
                }
            }
            if (File.Exists(file + ".png"))
            {
                return Picture(file + ".png", type == typeof(Sprite));
            }
            return null;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            string folder = Path.Combine(Folder, path);
            if (!Directory.Exists(folder))
            {
                return new T[0];
            }
            return Directory.GetFiles(folder, "*.png").OrderBy(f => Path.GetFileName(f), StringComparer.Ordinal)
                .Select(f => Picture(f, typeof(T) == typeof(Sprite)) as T).Where(a => a != null).ToArray();
        }

        static Object Picture(string file, bool asSprite)
        {
            // Only the width and height are read, from the PNG header; the pixels are never
            // loaded, unlike in Unity.
            byte[] png = File.ReadAllBytes(file);
            Texture2D texture = new Texture2D
            {
                name = Path.GetFileNameWithoutExtension(file),
                width = png[16] << 24 | png[17] << 16 | png[18] << 8 | png[19],
                height = png[20] << 24 | png[21] << 16 | png[22] << 8 | png[23]
            };
            if (!asSprite)
            {
                return texture;
            }
            return Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
        }
    }

    // ---------------------------------------------------------------- components that hold data

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        public static Camera main
        {
            get
            {
                return Engine.FindComponents(typeof(Camera)).Cast<Camera>()
                    .FirstOrDefault(c => c.enabled && c.gameObject.tag == "MainCamera");
            }
        }

        /// <summary>
        /// Every camera is treated as orthographic; Unity's perspective cameras, its default, map
        /// points differently.
        /// </summary>
        float HalfWidth { get { return orthographicSize * Screen.width / Screen.height; } }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x / Screen.width - 0.5f) * 2f * HalfWidth, c.y + (p.y / Screen.height - 0.5f) * 2f * orthographicSize, c.z + p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 v = WorldToViewportPoint(p);
            return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
        }

        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3((p.x - c.x) / (2f * HalfWidth) + 0.5f, (p.y - c.y) / (2f * orthographicSize) + 0.5f, p.z - c.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            return ScreenToWorldPoint(new Vector3(v.x * Screen.width, v.y * Screen.height, v.z));
        }
    }

    public class Renderer : Behaviour
    {
        /// <summary>
        /// A plain field; in Unity, reading material makes this renderer's own copy, named after
        /// the original with " (Instance)" appended.
        /// </summary>
        public Material material = new Material(new Shader { name = "Sprites-Default" });
        [NonSerialized] internal bool visible;
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public bool flipX;
        public Color color = Color.white;

        public Bounds bounds
        {
            get
            {
                Vector3 size = sprite == null ? Vector3.zero : Vector3.Scale(sprite.bounds.size, transform.lossyScale);
                return new Bounds { size = size };
            }
        }
    }

    public class Light : Behaviour
    {
        public float intensity = 1f;
        public float range = 10f;
    }

    public class ParticleSystem : Component
    {
        public Color startColor = Color.white;
        public float startSize = 1f;
        [SerializeField] bool shapeEnabled = true;
        [SerializeField] float shapeRadius = 1f;

        public ShapeModule shape { get { return new ShapeModule(this); } }

        public struct ShapeModule
        {
            readonly ParticleSystem system;
            internal ShapeModule(ParticleSystem system) { this.system = system; }
            public bool enabled { get { return system.shapeEnabled; } set { system.shapeEnabled = value; } }
            public float radius { get { return system.shapeRadius; } set { system.shapeRadius = value; } }
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1f;
        public bool paused { get; private set; }
        bool playing;
        int startFrame;

        /// <summary>
        /// Playing stays true until Stop or Pause, even past the clip's length; in Unity a clip
        /// that does not loop stops playing at its end.
        /// </summary>
        public bool isPlaying { get { return playing && Engine.frame >= startFrame; } }
        public void Play() { playing = true; paused = false; startFrame = 0; }
        /// <summary>Starts playing once the delay has passed in frames of unscaled time; Stop before then cancels it.</summary>
        public void PlayDelayed(float delay) { Play(); startFrame = Engine.frame + (int)Math.Round(delay * 60); }
        public void Stop() { playing = false; paused = false; }
        public void Pause() { playing = false; paused = true; }

        /// <summary>Plays on a temporary object that is removed after the clip's length.</summary>
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume = 1f)
        {
            if (clip == null || Engine.unloading)
            {
                return;
            }
            GameObject go = new GameObject("One shot audio");
            go.transform.position = position;
            AudioSource source = go.AddComponent<AudioSource>();
            source.clip = clip;
            source.volume = volume;
            source.Play();
            Destroy(go, clip.length);
        }
    }

    public static class AudioListener
    {
        public static float volume = 1f;
    }

    public struct AnimatorStateInfo
    {
        public float length;
    }

    /// <summary>Records the state that Play set and the parameters; with no clips, each state lasts 1 s.</summary>
    public class Animator : Behaviour
    {
        internal string state;
        internal readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

        public void Play(string stateName) { state = stateName; }
        public void SetBool(string name, bool value) { parameters[name] = value; }
        public void SetFloat(string name, float value) { parameters[name] = value; }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo { length = 1f }; }
    }

    public enum CursorMode { Auto, ForceSoftware }

    public static class Cursor
    {
        internal static Texture2D current;
        /// <summary>
        /// Hotspot and mode are ignored; only the texture is kept for the host to read.
        /// </summary>
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode) { current = texture; }
    }

    public static class Gizmos
    {
        public static Color color;
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }

    // ---------------------------------------------------------------- immediate GUI

    public enum TextAnchor { MiddleCenter }

    public class GUIStyleState
    {
        public Color textColor;
    }

    public class GUIStyle
    {
        public Font font;
        public int fontSize;
        public TextAnchor alignment;
        public GUIStyleState normal = new GUIStyleState();
        public GUIStyle() { }
        public GUIStyle(GUIStyle other)
        {
            font = other.font;
            fontSize = other.fontSize;
            alignment = other.alignment;
            normal = new GUIStyleState { textColor = other.normal.textColor };
        }
    }

    public class GUISkin
    {
        public GUIStyle label = new GUIStyle();
    }

    /// <summary>Records what OnGUI draws this frame; Button answers true in the frame the host clicks it.</summary>
    public static class GUI
    {
        public static Color color = Color.white;
        public static Color contentColor = Color.white;
        public static int depth;
        public static GUISkin skin = new GUISkin();

        public static void Label(Rect position, string text, GUIStyle style)
        {
            Engine.drawn.Add("label \"" + text + "\" size " + style.fontSize);
        }

        public static void DrawTexture(Rect position, Texture image)
        {
            Engine.drawn.Add(string.Format(CultureInfo.InvariantCulture, "texture {0} over {1}x{2} alpha {3:F2}", image.name, position.width, position.height, color.a));
        }

        public static bool Button(Rect position, string text)
        {
            Engine.drawn.Add("button \"" + text + "\"");
            return Engine.clickedCaption == text;
        }
    }

    // ---------------------------------------------------------------- 2D physics

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float mass = 1f;
        public float gravityScale = 1f;

        public bool IsTouching(Collider2D collider)
        {
            return collider && Physics2D.Colliders().Any(c => c.body == this && c != collider && Physics2D.Overlap(c, collider, Physics2D.contactSkin));
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;

        internal Rigidbody2D body
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody2D rb = t.gameObject.GetComponent<Rigidbody2D>();
                    if (rb != null)
                    {
                        return rb;
                    }
                }
                return null;
            }
        }

        internal Vector2 Center { get { return transform.position; } }

        /// <summary>Half extents of the box around the shape, in world units.</summary>
        internal virtual Vector2 HalfSize { get { return new Vector2(0, 0); } }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal float WorldRadius { get { Vector3 s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)); } }
        internal override Vector2 HalfSize { get { return new Vector2(WorldRadius, WorldRadius); } }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        internal override Vector2 HalfSize { get { Vector3 s = transform.lossyScale; return new Vector2(Math.Abs(size.x * s.x) / 2, Math.Abs(size.y * s.y) / 2); } }
    }

    public class EdgeCollider2D : Collider2D
    {
        /// <summary>
        /// Only points 0 and 1 are used by this stub's physics; Unity's edge collider runs through
        /// every point.
        /// </summary>
        public Vector2[] points = { new Vector2(-0.5f, 0), new Vector2(0.5f, 0) };

        internal Vector2 Point(int i)
        {
            Vector3 s = transform.lossyScale;
            return Center + new Vector2(points[i].x * s.x, points[i].y * s.y);
        }

        internal override Vector2 HalfSize
        {
            get { Vector2 a = Point(0), b = Point(1); return new Vector2(Math.Abs(a.x - b.x) / 2, Math.Abs(a.y - b.y) / 2); }
        }

        internal Vector2 Mid { get { return (Point(0) + Point(1)) * 0.5f; } }
    }

    public class Collision2D
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
    }

    /// <summary>
    /// Plain physics: bodies move by their velocity and gravity, are pushed out of static
    /// colliders along the shallower axis, and trigger and collision messages reach the scripts.
    /// Shapes are circles, boxes and edge segments at the object's position, scaled, not rotated.
    /// </summary>
    public static class Physics2D
    {
        internal const float fixedStep = 0.02f;
        internal const float contactSkin = 0.01f;
        static readonly Vector2 gravity = new Vector2(0, -9.81f);
        internal static readonly HashSet<Tuple<Collider2D, Collider2D>> triggerPairs = new HashSet<Tuple<Collider2D, Collider2D>>();
        internal static readonly HashSet<Tuple<Collider2D, Collider2D>> contactPairs = new HashSet<Tuple<Collider2D, Collider2D>>();

        internal static List<Collider2D> Colliders()
        {
            return Engine.FindComponents(typeof(Collider2D)).Cast<Collider2D>().Where(c => c.enabled).ToList();
        }

        static Vector2 CenterOf(Collider2D c)
        {
            EdgeCollider2D edge = c as EdgeCollider2D;
            return edge != null ? edge.Mid : c.Center;
        }

        static float SegmentDistance(Vector2 p, Vector2 a, Vector2 b)
        {
            Vector2 ab = b - a;
            float len = ab.x * ab.x + ab.y * ab.y;
            float t = len == 0f ? 0f : Mathf.Clamp01(((p.x - a.x) * ab.x + (p.y - a.y) * ab.y) / len);
            return Vector2.Distance(p, a + ab * t);
        }

        static bool SegmentHitsBox(Vector2 a, Vector2 b, Vector2 center, Vector2 half)
        {
            float t0 = 0f, t1 = 1f;
            float[] d = { b.x - a.x, b.y - a.y };
            float[] p = { a.x, a.y };
            float[] min = { center.x - half.x, center.y - half.y };
            float[] max = { center.x + half.x, center.y + half.y };
            for (int i = 0; i < 2; i++)
            {
                if (Math.Abs(d[i]) < 1E-9f)
                {
                    if (p[i] < min[i] || p[i] > max[i])
                    {
                        return false;
                    }
                    continue;
                }
                float ta = (min[i] - p[i]) / d[i], tb = (max[i] - p[i]) / d[i];
                t0 = Math.Max(t0, Math.Min(ta, tb));
                t1 = Math.Min(t1, Math.Max(ta, tb));
                if (t0 > t1)
                {
                    return false;
                }
            }
            return true;
        }

        static bool CircleHitsBox(Vector2 c, float r, Vector2 center, Vector2 half)
        {
            float x = Mathf.Clamp(c.x, center.x - half.x, center.x + half.x);
            float y = Mathf.Clamp(c.y, center.y - half.y, center.y + half.y);
            return Vector2.Distance(c, new Vector2(x, y)) < r;
        }

        internal static bool Overlap(Collider2D a, Collider2D b, float skin)
        {
            if (b is CircleCollider2D && !(a is CircleCollider2D))
            {
                Collider2D t = a; a = b; b = t;
            }
            if (a is EdgeCollider2D && !(b is EdgeCollider2D))
            {
                Collider2D t = a; a = b; b = t;
            }
            CircleCollider2D ca = a as CircleCollider2D;
            EdgeCollider2D eb = b as EdgeCollider2D;
            if (ca != null)
            {
                float r = ca.WorldRadius + skin;
                CircleCollider2D cb = b as CircleCollider2D;
                if (cb != null)
                {
                    return Vector2.Distance(ca.Center, cb.Center) < r + cb.WorldRadius;
                }
                if (eb != null)
                {
                    return SegmentDistance(ca.Center, eb.Point(0), eb.Point(1)) < r;
                }
                return CircleHitsBox(ca.Center, r, b.Center, b.HalfSize);
            }
            if (a is EdgeCollider2D)
            {
                return false;
            }
            Vector2 half = a.HalfSize + new Vector2(skin, skin);
            if (eb != null)
            {
                return SegmentHitsBox(eb.Point(0), eb.Point(1), a.Center, half);
            }
            Vector2 hb = b.HalfSize;
            return Math.Abs(a.Center.x - b.Center.x) < half.x + hb.x && Math.Abs(a.Center.y - b.Center.y) < half.y + hb.y;
        }

        static bool InMask(Collider2D c, int layerMask) { return (layerMask & (1 << c.gameObject.layer)) != 0; }

        static Collider2D[] Query(Collider2D probe, int layerMask)
        {
            Collider2D[] hits = Colliders().Where(c => InMask(c, layerMask) && Overlap(probe, c, 0f)).ToArray();
            probe.gameObject.destroyed = true;
            return hits;
        }

        static Collider2D Probe<T>(Vector2 point) where T : Collider2D
        {
            bool building = Engine.buildingPrefab;
            Engine.buildingPrefab = true;
            GameObject go = new GameObject("probe");
            Engine.buildingPrefab = building;
            go.transform.position = point;
            T c = (T)Activator.CreateInstance(typeof(T), true);
            c.Attach(go);
            go.components.Add(c);
            return c;
        }

        /// <summary>
        /// A mask of -1 includes the Ignore Raycast layer, which Unity's default for these queries
        /// leaves out.
        /// </summary>
        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask = -1)
        {
            return OverlapCircleAll(point, radius, layerMask).FirstOrDefault();
        }

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = -1)
        {
            CircleCollider2D probe = (CircleCollider2D)Probe<CircleCollider2D>(point);
            probe.radius = radius;
            return Query(probe, layerMask);
        }

        /// <summary>
        /// The angle is ignored: the box is always axis-aligned.
        /// </summary>
        public static Collider2D[] OverlapBoxAll(Vector2 point, Vector2 size, float angle, int layerMask = -1)
        {
            BoxCollider2D probe = (BoxCollider2D)Probe<BoxCollider2D>(point);
            probe.size = size;
            return Query(probe, layerMask);
        }

        static Tuple<Collider2D, Collider2D> Pair(Collider2D a, Collider2D b)
        {
            return a.GetHashCode() < b.GetHashCode() ? Tuple.Create(a, b) : Tuple.Create(b, a);
        }

        /// <summary>One fixed step: move the bodies, push them out of static colliders, send messages.</summary>
        internal static void Step()
        {
            List<Collider2D> colliders = Colliders();
            Dictionary<Collider2D, Rigidbody2D> bodies = colliders.ToDictionary(c => c, c => c.body);
            foreach (Rigidbody2D rb in Engine.FindComponents(typeof(Rigidbody2D)).Cast<Rigidbody2D>().ToList())
            {
                rb.velocity = rb.velocity + gravity * (rb.gravityScale * fixedStep);
                rb.transform.position += (Vector3)(rb.velocity * fixedStep);
                // Only bodies against colliders with no Rigidbody2D are separated; two bodies pass
                // through each other here, where Unity's physics keeps them apart.
                foreach (Collider2D own in colliders.Where(c => bodies[c] == rb && !c.isTrigger))
                {
                    foreach (Collider2D wall in colliders.Where(c => bodies[c] == null && !c.isTrigger))
                    {
                        PushOut(rb, own, wall);
                    }
                }
            }

            HashSet<Tuple<Collider2D, Collider2D>> triggers = new HashSet<Tuple<Collider2D, Collider2D>>();
            HashSet<Tuple<Collider2D, Collider2D>> contacts = new HashSet<Tuple<Collider2D, Collider2D>>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    Rigidbody2D ra = bodies[a], rb = bodies[b];
                    if ((ra == null && rb == null) || ra == rb)
                    {
                        continue;
                    }
                    bool trigger = a.isTrigger || b.isTrigger;
                    if (Overlap(a, b, trigger ? 0f : contactSkin))
                    {
                        (trigger ? triggers : contacts).Add(Pair(a, b));
                    }
                }
            }
            Dispatch(triggerPairs, triggers, "OnTriggerEnter2D", "OnTriggerStay2D", "OnTriggerExit2D", false);
            // Collisions get no stay message here; Unity also sends OnCollisionStay2D each step
            // while bodies keep touching.
            Dispatch(contactPairs, contacts, "OnCollisionEnter2D", null, "OnCollisionExit2D", true);
        }

        static void PushOut(Rigidbody2D rb, Collider2D own, Collider2D wall)
        {
            Vector2 ca = CenterOf(own), cb = CenterOf(wall), ha = own.HalfSize, hb = wall.HalfSize;
            float dx = ha.x + hb.x - Math.Abs(ca.x - cb.x);
            float dy = ha.y + hb.y - Math.Abs(ca.y - cb.y);
            if (dx <= 0f || dy <= 0f)
            {
                return;
            }
            if (dx < dy)
            {
                float sign = ca.x < cb.x ? -1f : 1f;
                rb.transform.position += new Vector3(sign * dx, 0, 0);
                if (rb.velocity.x * sign < 0f)
                {
                    rb.velocity = new Vector2(0, rb.velocity.y);
                }
            }
            else
            {
                float sign = ca.y < cb.y ? -1f : 1f;
                rb.transform.position += new Vector3(0, sign * dy, 0);
                if (rb.velocity.y * sign < 0f)
                {
                    rb.velocity = new Vector2(rb.velocity.x, 0);
                }
            }
        }

        static void Dispatch(HashSet<Tuple<Collider2D, Collider2D>> previous, HashSet<Tuple<Collider2D, Collider2D>> current,
            string enter, string stay, string exit, bool collision)
        {
            List<Tuple<Collider2D, Collider2D>> before = previous.ToList();
            previous.Clear();
            foreach (var pair in current)
            {
                previous.Add(pair);
            }
            foreach (var pair in before.Where(p => !current.Contains(p)))
            {
                if (pair.Item1 && pair.Item2 && pair.Item1.enabled && pair.Item2.enabled
                    && pair.Item1.gameObject.activeInHierarchy && pair.Item2.gameObject.activeInHierarchy)
                {
                    Send(pair, exit, collision);
                }
            }
            foreach (var pair in current)
            {
                string message = before.Contains(pair) ? stay : enter;
                if (message != null)
                {
                    Send(pair, message, collision);
                }
            }
        }

        /// <summary>Objects that a message removed or switched off get no more messages.</summary>
        static void Send(Tuple<Collider2D, Collider2D> pair, string message, bool collision)
        {
            foreach (Collider2D[] to in new[] { new[] { pair.Item1, pair.Item2 }, new[] { pair.Item2, pair.Item1 } })
            {
                Collider2D self = to[0], other = to[1];
                if (self && other && self.gameObject.activeInHierarchy && other.gameObject.activeInHierarchy)
                {
                    Engine.SendToObject(self.gameObject, message, collision ? (object)new Collision2D { gameObject = other.gameObject } : other);
                }
            }
        }
    }

    // ---------------------------------------------------------------- the engine's loop

    internal static class Engine
    {
        internal class Invocation
        {
            internal MonoBehaviour owner;
            internal string method;
            internal float due;
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        internal static readonly List<string> drawn = new List<string>();
        internal static readonly List<string> clicks = new List<string>();
        static readonly Dictionary<Tuple<Type, string>, MethodInfo[]> methodCache = new Dictionary<Tuple<Type, string>, MethodInfo[]>();
        internal static string clickedCaption;
        internal static int frame;
        internal static int deferWake;
        internal static bool buildingPrefab, unloading;
        internal static int? pendingScene;
        static float fixedTime;

        internal static IEnumerable<Component> FindComponents(Type type)
        {
            return objects.Where(o => !o.destroyed && o.activeInHierarchy)
                .SelectMany(o => o.components).Where(c => !c.destroyed && type.IsInstanceOfType(c)).ToList();
        }

        internal static void LogException(Exception e)
        {
            while (e is TargetInvocationException && e.InnerException != null)
            {
                e = e.InnerException;
            }
            Debug.LogError(e.GetType().Name + ": " + e.Message + " " + (e.StackTrace ?? "").Split('\n').FirstOrDefault()?.Trim());
        }

        /// <summary>Methods of that name on the type or its bases, at any access level, most derived first.</summary>
        static MethodInfo[] Methods(Type type, string name)
        {
            var key = Tuple.Create(type, name);
            MethodInfo[] found;
            if (!methodCache.TryGetValue(key, out found))
            {
                List<MethodInfo> list = new List<MethodInfo>();
                for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    list.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(m => m.Name == name && m.GetParameters().Length <= 1 && list.All(l => l.GetBaseDefinition() != m.GetBaseDefinition())));
                }
                found = list.ToArray();
                methodCache[key] = found;
            }
            return found;
        }

        /// <summary>Calls the named message if the behaviour has it; reports whether it did.</summary>
        internal static bool Message(MonoBehaviour mb, string name, object arg = null, bool hasArg = false)
        {
            MethodInfo m = Methods(mb.GetType(), name).OrderByDescending(x => hasArg ? x.GetParameters().Length : -x.GetParameters().Length).FirstOrDefault();
            if (m == null)
            {
                return false;
            }
            ParameterInfo[] ps = m.GetParameters();
            object[] args = ps.Length == 0 ? null : new[] { hasArg ? arg : (ps[0].HasDefaultValue ? ps[0].DefaultValue : null) };
            try
            {
                // A returned value is dropped, so an IEnumerator Start or other message runs none
                // of its body, where Unity runs Start as a coroutine.
                m.Invoke(mb, args);
            }
            catch (Exception e)
            {
                LogException(e);
            }
            return true;
        }

        /// <summary>Calls the message on every behaviour of the object; reports whether any had it.</summary>
        internal static bool SendToObject(GameObject go, string name, object arg, bool hasArg = true)
        {
            bool received = false;
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().Where(m => !m.destroyed).ToList())
            {
                received |= Message(mb, name, arg, hasArg);
            }
            return received;
        }

        internal static void SendMessage(GameObject go, string name, object arg, bool hasArg)
        {
            if (!SendToObject(go, name, arg, hasArg))
            {
                Debug.LogError("SendMessage " + name + " has no receiver!");
            }
        }

        static IEnumerable<GameObject> Tree(GameObject go)
        {
            yield return go;
            foreach (Transform child in go.transform.children.ToList())
            {
                foreach (GameObject g in Tree(child.gameObject))
                {
                    yield return g;
                }
            }
        }

        internal static void WakeBehaviour(MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                mb.awoken = true;
                Message(mb, "Awake");
            }
            if (mb.enabled && mb.IsAlive && mb.gameObject.activeInHierarchy)
            {
                Message(mb, "OnEnable");
            }
        }

        /// <summary>Awake and OnEnable for the behaviours of an object that has become active.</summary>
        internal static void Wake(GameObject root)
        {
            foreach (GameObject go in Tree(root).ToList())
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
                {
                    if (!mb.destroyed && go.activeInHierarchy)
                    {
                        WakeBehaviour(mb);
                    }
                }
            }
        }

        internal static void Deactivate(GameObject root)
        {
            foreach (GameObject go in Tree(root).Where(g => g.activeInHierarchy).ToList())
            {
                foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
                {
                    coroutines.Where(c => c.owner == mb).ToList().ForEach(c => c.done = true);
                    if (mb.awoken && mb.enabled && !mb.destroyed)
                    {
                        Message(mb, "OnDisable");
                    }
                }
            }
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
            {
                return;
            }
            GameObject go = obj as GameObject;
            if (go == null)
            {
                Component c = (Component)obj;
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null && mb.awoken && mb.enabled && c.gameObject.activeInHierarchy)
                {
                    Message(mb, "OnDisable");
                }
                if (mb != null && mb.awoken)
                {
                    Message(mb, "OnDestroy");
                }
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                coroutines.Where(r => r.owner == c).ToList().ForEach(r => r.done = true);
                return;
            }
            List<GameObject> tree = Tree(go).ToList();
            foreach (GameObject g in tree)
            {
                foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>().Where(m => m.awoken && m.enabled && g.activeInHierarchy).ToList())
                {
                    Message(mb, "OnDisable");
                }
            }
            foreach (GameObject g in tree)
            {
                foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>().Where(m => m.awoken).ToList())
                {
                    Message(mb, "OnDestroy");
                }
            }
            if (go.transform.parent != null)
            {
                go.transform.parent.children.Remove(go.transform);
            }
            foreach (GameObject g in tree)
            {
                g.destroyed = true;
                g.components.ForEach(c => c.destroyed = true);
                objects.Remove(g);
            }
            coroutines.RemoveAll(r => r.owner.destroyed);
            invokes.RemoveAll(i => i.owner.destroyed);
        }

        static void ProcessDestroyQueue()
        {
            List<KeyValuePair<Object, float>> due = destroyQueue.Where(d => d.Value <= Time.time).ToList();
            destroyQueue.RemoveAll(d => d.Value <= Time.time);
            foreach (var d in due)
            {
                DestroyNow(d.Key);
            }
        }

        /// <summary>
        /// A deep copy of the object and its children: public and [SerializeField] fields are copied,
        /// and references into the copied tree point to the copies.
        /// </summary>
        internal static GameObject Copy(GameObject original, Vector3 position, Quaternion rotation, Transform parent)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
            deferWake++;
            GameObject copy = CopyTree(original, null, map, pairs);
            copy.name = original.name + "(Clone)";
            foreach (var pair in pairs)
            {
                CopyFields(pair.Key, pair.Value, map);
            }
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            if (parent != null)
            {
                copy.transform.SetParent(parent);
            }
            deferWake--;
            if (deferWake == 0 && copy.activeInHierarchy)
            {
                Wake(copy);
            }
            return copy;
        }

        static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            bool building = buildingPrefab;
            buildingPrefab = false;
            GameObject go = new GameObject(source.name) { tag = source.tag, layer = source.layer };
            buildingPrefab = building;
            go.SetActive(source.activeSelf);
            map[source] = go;
            map[source.transform] = go.transform;
            if (parent != null)
            {
                go.transform.SetParent(parent);
            }
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localScale = source.transform.localScale;
            go.transform.rotation = source.transform.rotation;
            foreach (Component c in source.components.Where(c => !(c is Transform) && !c.destroyed))
            {
                Component n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.Attach(go);
                go.components.Add(n);
                map[c] = n;
                pairs.Add(new KeyValuePair<Component, Component>(c, n));
            }
            foreach (Transform child in source.transform.children.ToList())
            {
                CopyTree(child.gameObject, go.transform, map, pairs);
            }
            return go;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute)) || f.IsInitOnly || !(f.IsPublic || f.IsDefined(typeof(SerializeField))))
                    {
                        continue;
                    }
                    f.SetValue(to, Remap(f.GetValue(from), map));
                }
            }
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            Object o = value as Object;
            Object mapped;
            if (o != null && map.TryGetValue(o, out mapped))
            {
                return mapped;
            }
            Array array = value as Array;
            if (array != null)
            {
                Array copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++)
                {
                    copy.SetValue(Remap(copy.GetValue(i), map), i);
                }
                return copy;
            }
            IList list = value as IList;
            if (list != null && value.GetType().IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list)
                {
                    copy.Add(Remap(item, map));
                }
                return copy;
            }
            // Other class instances, such as an AnimationCurve, stay shared between original and
            // copy, whereas Unity's Instantiate duplicates serialized objects.
            return value;
        }

        static List<MonoBehaviour> Running()
        {
            return FindComponents(typeof(MonoBehaviour)).Cast<MonoBehaviour>().ToList();
        }

        static void Call(string message, bool needsStart = true)
        {
            foreach (MonoBehaviour mb in Running())
            {
                if (mb.IsAlive && mb.enabled && mb.gameObject.activeInHierarchy && (mb.started || !needsStart))
                {
                    Message(mb, message);
                }
            }
        }

        static void StartNew()
        {
            bool any = true;
            while (any)
            {
                any = false;
                foreach (MonoBehaviour mb in Running())
                {
                    if (!mb.started && mb.awoken && mb.enabled && mb.IsAlive && mb.gameObject.activeInHierarchy)
                    {
                        mb.started = true;
                        any = true;
                        Message(mb, "Start");
                    }
                }
            }
        }

        static void CheckVisibility()
        {
            Camera cam = Camera.main;
            if (cam == null)
            {
                return;
            }
            foreach (Renderer r in FindComponents(typeof(Renderer)).Cast<Renderer>().Where(r => r.enabled).ToList())
            {
                // Visibility is judged by the object's position alone against Camera.main's
                // viewport, where Unity uses the renderer's bounds and every camera, the editor's
                // scene view included.
                Vector3 v = cam.WorldToViewportPoint(r.transform.position);
                bool visible = v.x >= 0f && v.x <= 1f && v.y >= 0f && v.y <= 1f;
                if (visible != r.visible && r.IsAlive)
                {
                    r.visible = visible;
                    SendToObject(r.gameObject, visible ? "OnBecameVisible" : "OnBecameInvisible", null);
                }
            }
        }

        /// <summary>Clicks the queued UI Buttons and Toggles; returns the caption left for GUI.Button.</summary>
        static string DoClicks()
        {
            string caption = null;
            foreach (string name in clicks.ToList())
            {
                GameObject go = GameObject.Find(name);
                UI.Button button = go == null ? null : go.GetComponent<UI.Button>();
                UI.Toggle toggle = go == null ? null : go.GetComponent<UI.Toggle>();
                if (button != null)
                {
                    button.onClick.Invoke();
                }
                else if (toggle != null)
                {
                    toggle.isOn = !toggle.isOn;
                }
                else
                {
                    caption = name;
                }
            }
            clicks.Clear();
            return caption;
        }

        internal static void Step()
        {
            frame++;
            // Every frame lasts exactly 1/60 s of unscaled time, where Unity's frame times vary.
            float dt = 1f / 60f;
            Time.unscaledDeltaTime = dt;
            Time.deltaTime = dt * Time.timeScale;
            Time.time += Time.deltaTime;
            StartNew();

            fixedTime += Time.deltaTime;
            while (fixedTime >= Physics2D.fixedStep)
            {
                fixedTime -= Physics2D.fixedStep;
                float frameDelta = Time.deltaTime;
                Time.deltaTime = Physics2D.fixedStep;
                Call("FixedUpdate");
                Physics2D.Step();
                Time.deltaTime = frameDelta;
            }

            string caption = DoClicks();
            Call("Update");

            foreach (Invocation i in invokes.Where(i => i.due <= Time.time).ToList())
            {
                invokes.Remove(i);
                if (i.owner.IsAlive)
                {
                    Message(i.owner, i.method);
                }
            }
            foreach (Coroutine c in coroutines.ToList())
            {
                if (!c.done && c.owner.IsAlive && c.Ready() && !c.done)
                {
                    c.Step();
                }
            }
            coroutines.RemoveAll(c => c.done || !c.owner.IsAlive);

            Call("LateUpdate");
            CheckVisibility();

            drawn.Clear();
            GUI.color = Color.white;
            clickedCaption = caption;
            Call("OnGUI");
            clickedCaption = null;

            ProcessDestroyQueue();
            if (pendingScene.HasValue)
            {
                LoadNow(pendingScene.Value);
            }
            Input.down = new HashSet<string>();
            Input.up = new HashSet<string>();
        }

        internal static void LoadNow(int index)
        {
            pendingScene = null;
            unloading = true;
            foreach (GameObject go in objects.Where(o => o.transform.parent == null && !o.persistent).ToList())
            {
                DestroyNow(go);
            }
            unloading = false;
            Physics2D.triggerPairs.Clear();
            Physics2D.contactPairs.Clear();
            SceneManager.active = index;
            int first = objects.Count;
            deferWake++;
            try
            {
                SceneManager.scenes[index].Value();
            }
            finally
            {
                deferWake--;
            }
            foreach (GameObject go in objects.Skip(first).Where(o => o.transform.parent == null).ToList())
            {
                Wake(go);
            }
            SceneManager.FireLoaded();
            ProcessDestroyQueue();
        }
    }

    // ---------------------------------------------------------------- the host surface

    /// <summary>
    /// What the host program (the example, or a test) uses to play Unity's part: it registers the
    /// build scenes and prefabs, loads a scene, steps frames, gives input and reads what OnGUI drew.
    /// The game's scripts never call it.
    /// </summary>
    public static class EngineHost
    {
        /// <summary>The PlayerPrefs file; a test sets its own.</summary>
        public static string PlayerPrefsPath = Environment.GetEnvironmentVariable("PLAYERPREFS_PATH")
            ?? Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");

        /// <summary>Forgets every object, scene, prefab, timer and input; PlayerPrefs are re-read.</summary>
        public static void Reset()
        {
            foreach (GameObject go in Engine.objects)
            {
                go.destroyed = true;
                go.components.ForEach(c => c.destroyed = true);
            }
            Engine.objects.Clear();
            Engine.coroutines.Clear();
            Engine.invokes.Clear();
            Engine.destroyQueue.Clear();
            Engine.drawn.Clear();
            Engine.clicks.Clear();
            Engine.pendingScene = null;
            Engine.frame = 0;
            Physics2D.triggerPairs.Clear();
            Physics2D.contactPairs.Clear();
            SceneManager.scenes.Clear();
            SceneManager.ClearLoaded();
            Resources.prefabs.Clear();
            PlayerPrefs.Forget();
            Input.held.Clear();
            Input.down = new HashSet<string>();
            Input.up = new HashSet<string>();
            Input.axes.Clear();
            Input.mousePosition = Vector3.zero;
            Time.timeScale = 1f;
            Time.time = 0f;
            Screen.width = 1920;
            Screen.height = 1080;
            Screen.fullScreen = false;
            AudioListener.volume = 1f;
            Cursor.current = null;
            Application.quitRequested = false;
            Random.rng = new System.Random(1);
        }

        public static void AddScene(int buildIndex, string name, Action build)
        {
            SceneManager.scenes[buildIndex] = new KeyValuePair<string, Action>(name, build);
        }

        /// <summary>Builds an object that stays out of the scene: no messages, not found by searches.</summary>
        public static GameObject MakePrefab(Func<GameObject> build, string resourcesPath = null)
        {
            Engine.buildingPrefab = true;
            GameObject prefab;
            try
            {
                prefab = build();
            }
            finally
            {
                Engine.buildingPrefab = false;
            }
            if (resourcesPath != null)
            {
                Resources.prefabs[resourcesPath] = prefab;
            }
            return prefab;
        }

        public static void LoadScene(int buildIndex) { Engine.LoadNow(buildIndex); }
        public static void Step() { Engine.Step(); }

        /// <summary>A key (KeyCode name, any case), a button ("Fire1") or a mouse button ("Mouse0").</summary>
        public static void Press(string name)
        {
            string key = Input.Key(name);
            if (Input.held.Add(key))
            {
                Input.down.Add(key);
            }
        }

        public static void Release(string name)
        {
            string key = Input.Key(name);
            if (Input.held.Remove(key))
            {
                Input.up.Add(key);
            }
        }

        public static void SetAxis(string name, float value) { Input.axes[Input.Key(name)] = value; }
        public static void SetMousePosition(float x, float y) { Input.mousePosition = new Vector3(x, y, 0); }

        /// <summary>In the next frame: the UI Button or Toggle on the object, or the GUI.Button with that caption.</summary>
        public static void Click(string name) { Engine.clicks.Add(name); }

        public static IEnumerable<GameObject> RootObjects()
        {
            return Engine.objects.Where(o => !o.destroyed && o.transform.parent == null).ToList();
        }

        public static IList<string> DrawnThisFrame { get { return Engine.drawn.ToList(); } }
        public static bool QuitRequested { get { return Application.quitRequested; } }
        public static Texture2D CurrentCursor { get { return Cursor.current; } }
        public static string AnimatorState(Animator animator) { return animator.state; }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void Invoke() { listeners.ToList().ForEach(l => l()); }
    }

    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
        public void Invoke(T0 arg0) { listeners.ToList().ForEach(l => l(arg0)); }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
        public Color color = Color.white;
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
        public float fillAmount = 1f;
    }

    public class Button : Behaviour
    {
        public UnityEvent onClick = new UnityEvent();
    }

    public class Toggle : Behaviour
    {
        [SerializeField] bool on;
        public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();

        /// <summary>A new value calls onValueChanged.</summary>
        public bool isOn
        {
            get { return on; }
            set
            {
                if (value != on)
                {
                    on = value;
                    onValueChanged.Invoke(value);
                }
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single }

    /// <summary>default(Scene) has build index -1 and no name.</summary>
    public struct Scene
    {
        readonly int handle;
        internal Scene(int buildIndex) { handle = buildIndex + 1; }
        public int buildIndex { get { return handle - 1; } }
        public string name { get { return handle == 0 ? null : SceneManager.scenes[buildIndex].Key; } }
    }

    /// <summary>LoadScene happens at the end of the frame.</summary>
    public static class SceneManager
    {
        internal static readonly SortedDictionary<int, KeyValuePair<string, Action>> scenes = new SortedDictionary<int, KeyValuePair<string, Action>>();
        internal static int active = -1;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        internal static void FireLoaded()
        {
            if (sceneLoaded != null)
            {
                foreach (UnityAction<Scene, LoadSceneMode> handler in sceneLoaded.GetInvocationList())
                {
                    try
                    {
                        handler(GetActiveScene(), LoadSceneMode.Single);
                    }
                    catch (Exception e)
                    {
                        Engine.LogException(e);
                    }
                }
            }
        }

        internal static void ClearLoaded() { sceneLoaded = null; active = -1; }

        public static int sceneCountInBuildSettings { get { return scenes.Count; } }
        public static Scene GetActiveScene() { return new Scene(active); }
        public static void LoadScene(int sceneBuildIndex) { Engine.pendingScene = sceneBuildIndex; }
        /// <summary>
        /// An unknown name throws here, from First, and an unknown index throws when the load runs
        /// at the end of the frame; Unity logs an error instead.
        /// </summary>
        public static void LoadScene(string sceneName) { LoadScene(scenes.First(s => s.Value.Key == sceneName).Key); }
    }
}
