// Stand-in for Unity: simple 2D physics. Bodies fall and slide against static boxes and tilemap cells; casts sweep boxes.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Tilemaps;

namespace UnityEngine
{
    [Flags]
    public enum RigidbodyConstraints2D
    {
        FreezePositionX = 1,
        FreezePositionY = 2,
        FreezeRotation = 4,
        FreezeAll = 7,
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1f;
        public RigidbodyConstraints2D constraints;

        public Vector2 position { get => transform.position; set => transform.position = new Vector3(value.x, value.y, transform.position.z); }
    }

    public abstract class Collider2D : Behaviour
    {
        internal abstract IEnumerable<Bounds> Boxes(Bounds region);
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        public Vector2 offset;

        public Bounds bounds
        {
            get
            {
                var scale = transform.lossyScale;
                var absolute = new Vector2(Math.Abs(scale.x), Math.Abs(scale.y));
                return new Bounds((Vector2)transform.position + offset * absolute, size * absolute);
            }
        }

        internal override IEnumerable<Bounds> Boxes(Bounds region) => new[] { bounds };
    }

    public class DistanceJoint2D : Behaviour
    {
        public Rigidbody2D connectedBody;
        public float distance = 1f;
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
        public static Vector2 gravity = new Vector2(0, -9.81f);
        const float Touch = 1e-4f;

        static IEnumerable<Collider2D> Colliders() => Object.FindObjectsOfType<Collider2D>().Where(c => c.enabled);

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask) =>
            BoxCast(origin, Vector2.zero, 0, direction, distance, layerMask);

        /// <summary>
        /// The angle is ignored and the box stays axis-aligned; Unity rotates the cast box by it.
        /// </summary>
        public static RaycastHit2D BoxCast(Vector2 origin, Vector2 size, float angle, Vector2 direction, float distance, int layerMask) =>
            BoxCastAll(origin, size, angle, direction, distance, layerMask).FirstOrDefault();

        public static RaycastHit2D[] BoxCastAll(Vector2 origin, Vector2 size, float angle, Vector2 direction, float distance, int layerMask) =>
            Sweep(new Bounds(origin, size), direction.normalized, distance, Colliders().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0));

        static RaycastHit2D[] Sweep(Bounds box, Vector2 direction, float distance, IEnumerable<Collider2D> colliders)
        {
            var end = new Bounds(box.center + (Vector3)(direction * distance), box.size);
            var region = new Bounds((box.center + end.center) * 0.5f,
                new Vector3(box.size.x + Math.Abs(direction.x * distance), box.size.y + Math.Abs(direction.y * distance)));
            var hits = new List<RaycastHit2D>();
            foreach (var collider in colliders)
            {
                float best = float.PositiveInfinity;
                foreach (var other in collider.Boxes(region))
                {
                    var t = Entry(box, direction, other);
                    if (t <= distance && t < best) best = t;
                }
                if (best <= distance)
                    hits.Add(new RaycastHit2D { collider = collider, distance = best, point = (Vector2)box.center + direction * best });
            }
            return hits.OrderBy(h => h.distance).ToArray();
        }

        /// <summary>How far box moves along direction before it meets other: 0 when it starts inside or touching and moving in, infinity when never.</summary>
        static float Entry(Bounds box, Vector2 direction, Bounds other)
        {
            float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
            for (int axis = 0; axis < 2; axis++)
            {
                float min = axis == 0 ? box.min.x : box.min.y, max = axis == 0 ? box.max.x : box.max.y;
                float otherMin = axis == 0 ? other.min.x : other.min.y, otherMax = axis == 0 ? other.max.x : other.max.y;
                float d = axis == 0 ? direction.x : direction.y;
                if (Math.Abs(d) < 1e-6f)
                {
                    bool overlaps = max - min < Touch
                        ? min >= otherMin && min < otherMax
                        : min < otherMax - Touch && max > otherMin + Touch;
                    if (!overlaps) return float.PositiveInfinity;
                    continue;
                }
                float t1 = (otherMin - max) / d, t2 = (otherMax - min) / d;
                enter = Math.Max(enter, Math.Min(t1, t2));
                exit = Math.Min(exit, Math.Max(t1, t2));
            }
            if (enter > exit || exit <= Touch) return float.PositiveInfinity;
            return Math.Max(0, enter);
        }

        /// <summary>One fixed step: gravity, constraints, moves along x then y against static colliders, then distance joints.</summary>
        internal static void Step(float dt)
        {
            // Only colliders without a Rigidbody2D block movement, so bodies pass through one
            // another, unlike Unity, where dynamic bodies collide with each other.
            var statics = Colliders().Where(c => c.GetComponent<Rigidbody2D>() == null).ToList();
            foreach (var body in Object.FindObjectsOfType<Rigidbody2D>())
            {
                var c = body.constraints;
                var v = body.velocity + gravity * body.gravityScale * dt;
                if (c.HasFlag(RigidbodyConstraints2D.FreezePositionX)) v.x = 0;
                if (c.HasFlag(RigidbodyConstraints2D.FreezePositionY)) v.y = 0;
                var own = body.GetComponent<BoxCollider2D>();
                for (int axis = 0; axis < 2; axis++)
                {
                    float move = (axis == 0 ? v.x : v.y) * dt;
                    if (move == 0) continue;
                    var direction = axis == 0 ? new Vector2(Math.Sign(move), 0) : new Vector2(0, Math.Sign(move));
                    float allowed = Math.Abs(move);
                    if (own != null && own.enabled)
                    {
                        var hit = Sweep(own.bounds, direction, allowed, statics).FirstOrDefault();
                        if (hit && hit.distance < allowed)
                        {
                            allowed = hit.distance;
                            if (axis == 0) v.x = 0; else v.y = 0;
                        }
                    }
                    body.position += direction * allowed;
                }
                var joint = body.GetComponent<DistanceJoint2D>();
                // The joint here only pulls the body back when it is farther than distance, and
                // does nothing without a connectedBody. Unity by default holds the exact distance,
                // and with no connected body it anchors the joint to a fixed point in the world.
                if (joint != null && joint.enabled && joint.connectedBody != null)
                {
                    var offset = body.position - joint.connectedBody.position;
                    if (offset.magnitude > joint.distance)
                    {
                        var outward = offset.normalized;
                        body.position = joint.connectedBody.position + outward * joint.distance;
                        var radial = Vector2.Dot(v, outward);
                        if (radial > 0) v -= outward * radial;
                    }
                }
                body.velocity = v;
            }
        }
    }
}

namespace UnityEngine.Tilemaps
{
    public class TilemapCollider2D : Collider2D
    {
        /// <summary>
        /// Each cell with a collider counts as a whole 1×1 box offset by half a unit. Unity uses
        /// the tile's physics shape and the grid's actual cell size.
        /// </summary>
        internal override IEnumerable<Bounds> Boxes(Bounds region)
        {
            var tilemap = GetComponent<Tilemap>();
            var from = tilemap.WorldToCell(region.min);
            var to = tilemap.WorldToCell(region.max);
            for (int x = from.x; x <= to.x; x++)
                for (int y = from.y; y <= to.y; y++)
                    if (tilemap.HasColliderAt(new Vector3Int(x, y)))
                        yield return new Bounds(tilemap.CellToWorld(new Vector3Int(x, y)) + new Vector3(0.5f, 0.5f), Vector3.one);
        }
    }
}
