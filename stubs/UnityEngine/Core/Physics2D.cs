// Stand-in for Unity's 2D physics, kept plain: bodies move by velocity, overlapping circles raise messages, no response.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Physics2D
    {
        // Trigger pairs that overlapped at the last step, so OnTriggerEnter2D is sent once per overlap.
        private static HashSet<(Collider2D, Collider2D)> _triggerPairs = new HashSet<(Collider2D, Collider2D)>();

        /// <summary>The first collider (in creation order) on a layer in layerMask whose circle overlaps this one.</summary>
        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask)
        {
            foreach (var collider in Engine.colliders)
            {
                if (Takes(collider) && (layerMask & (1 << collider.gameObject.layer)) != 0 &&
                    collider is CircleCollider2D circle && Overlap(circle.WorldCenter, circle.WorldRadius, point, radius))
                {
                    return collider;
                }
            }
            return null;
        }

        internal static void ResetState()
        {
            _triggerPairs = new HashSet<(Collider2D, Collider2D)>();
        }

        /// <summary>One fixed step: move the bodies, then find the overlapping pairs and send their messages.</summary>
        internal static void Step()
        {
            float dt = Time.fixedDeltaTime;
            foreach (var body in Engine.bodies.ToArray())
            {
                if (!body.destroyed && body.simulated && Engine.IsLiveActive(body.gameObject))
                {
                    var t = body.transform;
                    var v = body.linearVelocity;
                    var p = t.position;
                    t.position = new Vector3(p.x + v.x * dt, p.y + v.y * dt, p.z);
                }
            }

            // Each taking part collider once per step: its circle in world space and its body.
            var live = new List<(CircleCollider2D Collider, Vector2 Center, float Radius, Rigidbody2D Body)>();
            foreach (var collider in Engine.colliders)
            {
                if (collider is CircleCollider2D circle && Takes(circle))
                {
                    live.Add((circle, circle.WorldCenter, circle.WorldRadius, BodyOf(circle)));
                }
            }

            var contacts = new List<(Collider2D A, Collider2D B, string Message)>();
            var pairs = new HashSet<(Collider2D, Collider2D)>();
            for (var i = 0; i < live.Count; i++)
            {
                var a = live[i];
                for (var j = i + 1; j < live.Count; j++)
                {
                    var b = live[j];
                    if ((a.Body is null && b.Body is null) || (a.Body is not null && ReferenceEquals(a.Body, b.Body)))
                    {
                        continue;
                    }
                    if (!Overlap(a.Center, a.Radius, b.Center, b.Radius))
                    {
                        continue;
                    }
                    if (a.Collider.isTrigger || b.Collider.isTrigger)
                    {
                        var key = ((Collider2D)a.Collider, (Collider2D)b.Collider);
                        pairs.Add(key);
                        contacts.Add((a.Collider, b.Collider, _triggerPairs.Contains(key) ? "OnTriggerStay2D" : "OnTriggerEnter2D"));
                    }
                    else
                    {
                        contacts.Add((a.Collider, b.Collider, "OnCollisionStay2D"));
                    }
                }
            }
            _triggerPairs = pairs;

            foreach (var (a, b, message) in contacts)
            {
                // A message sent earlier in this step may have disabled or deactivated one of them.
                if (!Takes(a) || !Takes(b))
                {
                    pairs.Remove((a, b));
                    continue;
                }
                bool collision = message == "OnCollisionStay2D";
                SendTo(a.gameObject, message, collision ? new Collision2D(b) : b);
                SendTo(b.gameObject, message, collision ? new Collision2D(a) : a);
            }
        }

        /// <summary>Enabled colliders on live active objects whose body (if any) is simulated.</summary>
        private static bool Takes(Collider2D collider)
        {
            if (collider.destroyed || !collider.enabled || !Engine.IsLiveActive(collider.gameObject))
            {
                return false;
            }
            var body = BodyOf(collider);
            return body is null || body.simulated;
        }

        /// <summary>The body a collider belongs to: on its own object or the nearest parent.</summary>
        private static Rigidbody2D BodyOf(Collider2D collider)
        {
            for (var t = collider.transform; t != null; t = t.parent)
            {
                var body = t.gameObject.GetComponent<Rigidbody2D>();
                if (body is not null)
                {
                    return body;
                }
            }
            return null;
        }

        private static bool Overlap(Vector2 centerA, float radiusA, Vector2 centerB, float radiusB)
        {
            var d = centerA - centerB;
            var r = radiusA + radiusB;
            return d.sqrMagnitude < r * r;
        }

        /// <summary>As in Unity, physics messages go to disabled behaviours too.</summary>
        private static void SendTo(GameObject go, string message, object arg)
        {
            foreach (var component in go.components.ToArray())
            {
                if (component is Behaviour b && b.awoken && !b.destroyed)
                {
                    Engine.Send(b, message, arg);
                }
            }
        }
    }
}
