// A plain stand-in for the Unity engine, not the engine: its objects, components and bodies, with
// only the members that the scripts, the example and the tests call.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        /// <summary>
        /// A new object in the scene with the original's name, tag, scale and a copy of each
        /// component, at the given position.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            GameObject g = new GameObject(original.name);
            g.tag = original.tag;
            g.transform.position = position;
            g.transform.localScale = original.transform.localScale;
            foreach (Component c in original.components)
            {
                if (c != original.transform) { g.components.Add(c.copyto(g)); }
            }
            return g;
        }

        /// <summary>
        /// A game object gets no more messages and leaves the scene at the end of the frame; a
        /// material holds nothing for the stand-in to release.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject g) { g.destroyed = true; }
        }

        public static T[] FindObjectsOfType<T>() where T : Component
        {
            List<T> found = new List<T>();
            foreach (GameObject g in Engine.scene)
            {
                T c = g.GetComponent<T>();
                if (c != null) { found.Add(c); }
            }
            return found.ToArray();
        }
    }

    public class GameObject : Object
    {
        public string name;
        public string tag = "Untagged";
        public readonly Transform transform;
        internal readonly List<Component> components = new List<Component>();
        internal bool destroyed;

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.scene.Add(this);
        }

        public static GameObject Find(string name)
        {
            foreach (GameObject g in Engine.scene)
            {
                if (g.name == name) { return g; }
            }
            return null;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T();
            c.gameObject = this;
            components.Add(c);
            return c;
        }

        public T GetComponent<T>() where T : Component
        {
            foreach (Component c in components)
            {
                if (c is T t) { return t; }
            }
            return null;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        internal bool started;

        internal Component copyto(GameObject g)
        {
            Component c = (Component)MemberwiseClone();
            c.gameObject = g;
            c.started = false;
            return c;
        }
    }

    public class MonoBehaviour : Component { }

    public class Transform : Component
    {
        public Vector3 position;
        public Vector3 localScale = new Vector3(1, 1, 1);
    }

    /// <summary>
    /// A body: the loop moves it by its velocity; its position is the transform's.
    /// </summary>
    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float mass = 1;
        public Vector3 position { get { return transform.position; } }
    }

    public class Collision
    {
        public readonly GameObject gameObject;
        internal Collision(GameObject other) { gameObject = other; }
    }

    public class MeshRenderer : Component
    {
        public Material material;
    }

    public class Material : Object
    {
        public Color color = new Color(1, 1, 1, 1);
        public Material(Shader shader) { }
        public void CopyPropertiesFromMaterial(Material mat)
        {
            color = mat.color;
        }
    }

    public class Shader
    {
        public static Shader Find(string name)
        {
            return new Shader();
        }
    }
}
