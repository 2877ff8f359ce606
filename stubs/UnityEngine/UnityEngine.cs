// A plain stand-in of the Unity engine, not Unity itself: only the members that the game's
// scripts call, with no rendering, physics or audio behind them. The host (the tests and the
// example) plays the engine's part: it calls Start, FixedUpdate and the physics messages
// through GameObject.SendMessage and advances Time.time.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        /// <summary>
        /// Only a null test here; Unity's bool conversion is also false for a destroyed object.
        /// </summary>
        public static implicit operator bool(Object exists) => exists != null;
        public override string ToString() => name + " (" + GetType().Name + ")";
    }

    public class GameObject : Object
    {
        readonly List<Component> components = new List<Component>();
        public readonly Transform transform;
        public bool activeSelf { get; private set; } = true;

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            transform = AddComponent<Transform>();
        }

        /// <summary>
        /// Only sets the flag: unlike Unity, it does not deactivate the children in the hierarchy
        /// and sends no OnEnable or OnDisable.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this, name = name };
            // As Unity's serialization does, public array fields start empty.
            foreach (FieldInfo field in typeof(T).GetFields())
                if (field.FieldType.IsArray && field.GetValue(component) == null)
                    field.SetValue(component, Array.CreateInstance(field.FieldType.GetElementType(), 0));
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() where T : class => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() where T : class => components.OfType<T>().ToArray();

        // Calls the named method, public or not, on each enabled component of an active object.
        public void SendMessage(string methodName, object value = null)
        {
            // A message that no component handles is skipped silently; Unity by default logs an
            // error for a message with no receiver.
            if (!activeSelf)
                return;
            foreach (Component component in components.ToArray())
            {
                if (component is Behaviour behaviour && !behaviour.enabled)
                    continue;
                MethodInfo method = component.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (method != null)
                    method.Invoke(component, method.GetParameters().Length == 0 ? null : new[] { value });
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public Animation animation => GetComponent<Animation>();
        public T GetComponent<T>() where T : class => gameObject.GetComponent<T>();

        /// <summary>
        /// Inactive children are searched too, unlike Unity's default, which leaves them out.
        /// </summary>
        public T[] GetComponentsInChildren<T>() where T : class
        {
            List<T> found = new List<T>(gameObject.GetComponents<T>());
            foreach (Transform child in transform.children)
                found.AddRange(child.GetComponentsInChildren<T>());
            return found.ToArray();
        }
    }

    // Local and world values are the same: no hierarchy's maths.
    public class Transform : Component
    {
        public Vector3 position;
        public Vector3 eulerAngles;
        public Vector3 localScale = Vector3.one;
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;

        public Vector3 localPosition { get => position; set => position = value; }
        public Vector3 localEulerAngles { get => eulerAngles; set => eulerAngles = value; }

        public Transform parent
        {
            get => parentTransform;
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        // Unity's rotation: z, then x, then y (the heading); left-handed.
        public Vector3 forward
        {
            get
            {
                float x = eulerAngles.x * Mathf.Deg2Rad, y = eulerAngles.y * Mathf.Deg2Rad;
                return new Vector3(Mathf.Cos(x) * Mathf.Sin(y), -Mathf.Sin(x), Mathf.Cos(x) * Mathf.Cos(y));
            }
        }

        public Vector3 up
        {
            get
            {
                float x = eulerAngles.x * Mathf.Deg2Rad, y = eulerAngles.y * Mathf.Deg2Rad, z = eulerAngles.z * Mathf.Deg2Rad;
                return new Vector3(-Mathf.Sin(z) * Mathf.Cos(y) + Mathf.Cos(z) * Mathf.Sin(x) * Mathf.Sin(y), Mathf.Cos(z) * Mathf.Cos(x),
                    Mathf.Sin(z) * Mathf.Sin(y) + Mathf.Cos(z) * Mathf.Sin(x) * Mathf.Cos(y));
            }
            set
            {
                Vector3 v = value.normalized;
                bool vertical = new Vector2(v.x, v.z).sqrMagnitude < 1e-8f;
                eulerAngles = new Vector3(Mathf.Acos(v.y) * Mathf.Rad2Deg, vertical ? eulerAngles.y : Mathf.Atan2(v.x, v.z) * Mathf.Rad2Deg, 0f);
            }
        }
    }

    public class Behaviour : Component { public bool enabled = true; }
    public class MonoBehaviour : Behaviour { }
    public class Camera : Behaviour { }
    public class Renderer : Component { public bool enabled = true; }
    public class Collider : Component { public bool enabled = true; }
    public class CapsuleCollider : Collider { }
    public class MeshCollider : Collider { public Mesh sharedMesh; }
    public class MeshFilter : Component { public Mesh sharedMesh; }
    public class Mesh : Object { public Vector3[] vertices, normals; public Vector2[] uv2; }
    public class Material : Object { }

    public class Collision
    {
        public Vector3 relativeVelocity;
        public GameObject gameObject;
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity, angularVelocity;
        public bool isKinematic;
    }

    public class NavMeshAgent : Behaviour
    {
        /// <summary>
        /// Only stores the destination: nothing steers the object toward it here, unlike Unity's
        /// agent, which moves its object along a path.
        /// </summary>
        public Vector3 destination;
        public bool updatePosition = true, updateRotation = true;
    }

    public class AudioSource : Behaviour
    {
        /// <summary>
        /// A plain field that stays true until something clears it, unlike Unity, where it is
        /// read-only and turns false when the clip ends.
        /// </summary>
        public bool isPlaying;
        public void Play() => isPlaying = true;
    }

    public enum QueueMode { CompleteOthers, PlayNow }

    public class Animation : Behaviour
    {
        string playing;
        public void CrossFade(string animation) => playing = animation;
        /// <summary>
        /// The fade length is ignored, and a CompleteOthers request is dropped rather than played
        /// after the current animation, as Unity would.
        /// </summary>
        public void CrossFadeQueued(string animation, float fadeLength, QueueMode queue)
        {
            if (queue == QueueMode.PlayNow)
                playing = animation;
        }
        public bool IsPlaying(string animation) => playing == animation;
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute { }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public float sqrMagnitude => x * x + y * y;
        public float magnitude => Mathf.Sqrt(sqrMagnitude);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero => new Vector3(0f, 0f, 0f);
        public static Vector3 one => new Vector3(1f, 1f, 1f);
        public static Vector3 up => new Vector3(0f, 1f, 0f);
        public float sqrMagnitude => x * x + y * y + z * z;
        public float magnitude => Mathf.Sqrt(sqrMagnitude);
        public Vector3 normalized => magnitude > 1e-5f ? this / magnitude : zero;
        public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator *(float d, Vector3 a) => a * d;
        public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
        public override string ToString() => $"({x:F1}, {y:F1}, {z:F1})";
    }

    public static class Mathf
    {
        public const float PI = (float)Math.PI, Deg2Rad = PI / 180f, Rad2Deg = 180f / PI;
        public static int Abs(int value) => Math.Abs(value);
        public static float Abs(float f) => Math.Abs(f);
        public static float Sqrt(float f) => (float)Math.Sqrt(f);
        public static float Sin(float f) => (float)Math.Sin(f);
        public static float Cos(float f) => (float)Math.Cos(f);
        public static float Acos(float f) => (float)Math.Acos(f);
        public static float Atan2(float y, float x) => (float)Math.Atan2(y, x);
        public static int Clamp(int value, int min, int max) => Math.Clamp(value, min, max);
        public static int FloorToInt(float f) => (int)Math.Floor(f);
        public static int CeilToInt(float f) => (int)Math.Ceiling(f);
    }

    public static class Time
    {
        public static float time;
        public static float fixedDeltaTime = 0.02f;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.Error.WriteLine(message);
    }

    public static class Random
    {
        static readonly System.Random generator = new System.Random();
        public static int Range(int min, int max) => generator.Next(min, max);
    }
}

namespace UnityEditor
{
    using UnityEngine;

    public static class Unwrapping
    {
        // The lightmap UVs, simply: each vertex takes the two coordinates across its normal's main axis.
        public static void GenerateSecondaryUVSet(Mesh mesh)
        {
            // The coordinates are the raw positions, neither packed nor scaled into 0 to 1 as
            // Unity's unwrapper does.
            Vector2[] uv = new Vector2[mesh.vertices.Length];
            for (int i = 0; i < uv.Length; i++)
            {
                Vector3 v = mesh.vertices[i], n = mesh.normals[i];
                float ax = Mathf.Abs(n.x), ay = Mathf.Abs(n.y), az = Mathf.Abs(n.z);
                uv[i] = ax >= ay && ax >= az ? new Vector2(v.z, v.y) : ay >= az ? new Vector2(v.x, v.z) : new Vector2(v.x, v.y);
            }
            mesh.uv2 = uv;
        }
    }
}
