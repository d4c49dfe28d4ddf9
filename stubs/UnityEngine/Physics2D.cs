// A stand-in for Unity's 2D physics, not the engine: circles only, velocity moves bodies, triggers report overlaps, no collision response.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Moves active bodies by velocity, then sends trigger enter and exit messages by comparing
    /// this step's overlapping circle pairs with the last. Unlike Unity, gravity is never applied,
    /// nothing is pushed apart, triggers need no Rigidbody2D and radii ignore scale.
    /// </summary>
    public enum CollisionDetectionMode2D { Discrete, Continuous }

    public class Rigidbody2D : Component
    {
        public Vector2 linearVelocity { get; set; }
        public float gravityScale { get; set; } = 1f;
        public bool freezeRotation { get; set; }
        public CollisionDetectionMode2D collisionDetectionMode { get; set; }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;
    }

    public static class Physics2D
    {
        private static HashSet<(CircleCollider2D, CircleCollider2D)> _touching = new HashSet<(CircleCollider2D, CircleCollider2D)>();

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius) =>
            Colliders().Where(c => Vector2.Distance(c.transform.position, point) <= c.radius + radius).ToArray();

        private static CircleCollider2D[] Colliders() =>
            StandIn.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<CircleCollider2D>())
                .Where(c => c.enabled && !c.destroyed).ToArray();

        internal static void Reset() => _touching.Clear();

        internal static void Step(float dt)
        {
            foreach (Rigidbody2D body in StandIn.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<Rigidbody2D>()).ToArray())
                body.transform.position += (Vector3)(body.linearVelocity * dt);

            CircleCollider2D[] all = Colliders();
            var now = new HashSet<(CircleCollider2D, CircleCollider2D)>();
            foreach (CircleCollider2D a in all)
                foreach (CircleCollider2D b in all)
                    if (a.id < b.id && a.gameObject != b.gameObject && (a.isTrigger || b.isTrigger)
                        && Vector2.Distance(a.transform.position, b.transform.position) <= a.radius + b.radius)
                        now.Add((a, b));

            foreach (var (a, b) in now.Except(_touching))
            {
                StandIn.SendToObject(a.gameObject, "OnTriggerEnter2D", b);
                StandIn.SendToObject(b.gameObject, "OnTriggerEnter2D", a);
            }
            foreach (var (a, b) in _touching.Except(now).Where(p => p.Item1 != null && p.Item2 != null))
            {
                StandIn.SendToObject(a.gameObject, "OnTriggerExit2D", b);
                StandIn.SendToObject(b.gameObject, "OnTriggerExit2D", a);
            }
            _touching = now;
        }
    }
}
