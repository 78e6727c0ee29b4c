// Stand-in for the engine's physics (BoxCollider, Rigidbody, trigger messages, OverlapSphere) and for
// the navigation package's NavMeshAgent. Boxes are axis-aligned; nothing falls or bounces.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool isTrigger;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        Vector3 Middle => transform.position + transform.rotation * center;

        internal bool Overlaps(BoxCollider other)
        {
            Vector3 gap = Middle - other.Middle;
            Vector3 reach = (size + other.size) / 2;
            return Math.Abs(gap.x) < reach.x && Math.Abs(gap.y) < reach.y && Math.Abs(gap.z) < reach.z;
        }

        internal float Distance(Vector3 point)
        {
            Vector3 middle = Middle;
            Vector3 half = size / 2;
            Vector3 nearest = new(Math.Clamp(point.x, middle.x - half.x, middle.x + half.x),
                Math.Clamp(point.y, middle.y - half.y, middle.y + half.y), Math.Clamp(point.z, middle.z - half.z, middle.z + half.z));
            return Vector3.Distance(point, nearest);
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 linearVelocity;
    }

    public static class Physics
    {
        static HashSet<(BoxCollider, BoxCollider)> pairs = new();

        public static Collider[] OverlapSphere(Vector3 position, float radius) =>
            Engine.Find<BoxCollider>().Where(c => c.Distance(position) <= radius).ToArray<Collider>();

        /// <summary>
        /// Moves each body by its velocity unless that carries it into a solid collider it was not
        /// already touching, then sends trigger messages for pairs that began or stopped overlapping.
        /// As in the engine, a pair counts only when one side has a Rigidbody and the two are not
        /// under the same one.
        /// </summary>
        internal static void Step()
        {
            foreach (Rigidbody body in Engine.Find<Rigidbody>().ToList())
            {
                BoxCollider box = body.GetComponent<BoxCollider>();
                List<BoxCollider> touching = Solid(box);
                body.transform.position += body.linearVelocity * Time.fixedDeltaTime;
                if (Solid(box).Except(touching).Any())
                {
                    body.transform.position -= body.linearVelocity * Time.fixedDeltaTime;
                }
            }
            List<BoxCollider> live = Engine.Find<BoxCollider>().ToList();
            HashSet<(BoxCollider, BoxCollider)> now = new();
            for (int i = 0; i < live.Count; i++)
            {
                for (int j = i + 1; j < live.Count; j++)
                {
                    if ((live[i].isTrigger || live[j].isTrigger) && Body(live[i]) != Body(live[j]) && live[i].Overlaps(live[j]))
                    {
                        now.Add((live[i], live[j]));
                    }
                }
            }
            foreach (var (a, b) in now.Except(pairs))
            {
                Send(a, b, "OnTriggerEnter");
            }
            foreach (var (a, b) in pairs.Except(now).Where(pair => live.Contains(pair.Item1) && live.Contains(pair.Item2)))
            {
                Send(a, b, "OnTriggerExit");
            }
            pairs = now;
        }

        static List<BoxCollider> Solid(BoxCollider box) =>
            box == null || box.isTrigger ? new() : Engine.Find<BoxCollider>().Where(c => c != box && !c.isTrigger && c.Overlaps(box)).ToList();

        static Rigidbody Body(Collider collider)
        {
            for (Transform t = collider.transform; t != null; t = t.parent)
            {
                if (t.GetComponent<Rigidbody>() is Rigidbody body)
                {
                    return body;
                }
            }
            return null;
        }

        static void Send(Collider a, Collider b, string message)
        {
            a.gameObject.components.OfType<MonoBehaviour>().ToList().ForEach(m => Engine.Call(m, message, b));
            b.gameObject.components.OfType<MonoBehaviour>().ToList().ForEach(m => Engine.Call(m, message, a));
        }
    }
}

namespace UnityEngine.AI
{
    /// <summary>
    /// Walks straight over the ground to its destination at speed each frame, facing the way it goes.
    /// </summary>
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        Vector3? destination;

        public bool SetDestination(Vector3 target)
        {
            destination = target;
            return true;
        }

        internal void Move()
        {
            Vector3 way = (destination ?? transform.position) - transform.position;
            way.y = 0;
            float step = speed * Time.deltaTime;
            if (way.magnitude > 1e-4f && step > 0)
            {
                transform.rotation = Quaternion.LookRotation(way, Vector3.up);
                transform.position += way.magnitude <= step ? way : way.normalized * step;
            }
        }
    }
}
