// A plain stand-in for the Unity engine, not the engine: the scene and the frame loop that the
// engine plays. No gravity, no rendering, no pushing apart.
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        const float frameTime = 0.02f;
        internal static readonly List<GameObject> scene = new List<GameObject>();
        static HashSet<(GameObject, GameObject)> touching = new HashSet<(GameObject, GameObject)>();

        /// <summary>
        /// An empty scene at game time 0.
        /// </summary>
        public static void NewScene()
        {
            scene.Clear();
            touching.Clear();
            Time.time = 0;
        }

        /// <summary>
        /// One frame: Start of each behaviour not yet started (an object made during this frame
        /// starts in the next), Update of each, game time moves on, bodies move by their velocity,
        /// two bodies that come to touch each get OnCollisionEnter, and destroyed objects leave.
        /// </summary>
        public static void PlayFrame()
        {
            List<GameObject> present = new List<GameObject>(scene);
            foreach (GameObject g in present)
            {
                foreach (Component c in g.components.ToArray())
                {
                    if (!c.started && !g.destroyed) { c.started = true; send(c, "Start"); }
                }
            }
            foreach (GameObject g in present)
            {
                foreach (Component c in g.components.ToArray())
                {
                    if (!g.destroyed) { send(c, "Update"); }
                }
            }
            Time.time += frameTime;
            List<Rigidbody> bodies = new List<Rigidbody>();
            foreach (GameObject g in scene)
            {
                Rigidbody r = g.GetComponent<Rigidbody>();
                if (r == null || g.destroyed) { continue; }
                Vector3 p = g.transform.position;
                g.transform.position = new Vector3(p.x + r.velocity.x * frameTime, p.y + r.velocity.y * frameTime, p.z + r.velocity.z * frameTime);
                bodies.Add(r);
            }
            // Bodies are spheres of diameter localScale.x; a pair gets OnCollisionEnter only in the
            // frame in which it comes to touch.
            HashSet<(GameObject, GameObject)> now = new HashSet<(GameObject, GameObject)>();
            for (int i = 0; i < bodies.Count; i++)
            {
                for (int j = i + 1; j < bodies.Count; j++)
                {
                    GameObject a = bodies[i].gameObject;
                    GameObject b = bodies[j].gameObject;
                    if (a.destroyed || b.destroyed) { continue; }
                    Vector3 pa = a.transform.position;
                    Vector3 pb = b.transform.position;
                    float dx = pa.x - pb.x, dy = pa.y - pb.y, dz = pa.z - pb.z;
                    float reach = (a.transform.localScale.x + b.transform.localScale.x) / 2;
                    if (dx * dx + dy * dy + dz * dz > reach * reach) { continue; }
                    now.Add((a, b));
                    if (touching.Contains((a, b))) { continue; }
                    foreach (Component c in a.components.ToArray()) { send(c, "OnCollisionEnter", new Collision(b)); }
                    foreach (Component c in b.components.ToArray()) { send(c, "OnCollisionEnter", new Collision(a)); }
                }
            }
            touching = now;
            scene.RemoveAll(g => g.destroyed);
        }

        // The scripts' messages are private: they are called by name, as the engine does.
        static void send(Component c, string message, params object[] args)
        {
            MethodInfo m = c.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            m?.Invoke(c, BindingFlags.DoNotWrapExceptions, null, args, null);
        }
    }
}
