// Stand-in for Unity's Bounds, collider bounds, Physics.OverlapSphere and the CharacterController. There is no
// physics world: a CharacterController moves its transform by the motion it is given and hits nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public partial struct Bounds
    {
        Vector3 mCenter;
        Vector3 mExtents;

        public Bounds(Vector3 center, Vector3 size)
        {
            mCenter = center;
            mExtents = size * 0.5f;
        }

        public Vector3 center
        {
            get { return mCenter; }
            set { mCenter = value; }
        }

        public Vector3 extents
        {
            get { return mExtents; }
            set { mExtents = value; }
        }

        public Vector3 size
        {
            get { return mExtents * 2f; }
            set { mExtents = value * 0.5f; }
        }

        public Vector3 min
        {
            get { return mCenter - mExtents; }
        }

        public Vector3 max
        {
            get { return mCenter + mExtents; }
        }

        /// <summary>Grows the box so it holds the point.</summary>
        public void Encapsulate(Vector3 point)
        {
            Vector3 lo = Vector3.Min(min, point);
            Vector3 hi = Vector3.Max(max, point);
            mCenter = (lo + hi) * 0.5f;
            mExtents = (hi - lo) * 0.5f;
        }

        internal Vector3 ClosestPoint(Vector3 p)
        {
            Vector3 lo = min;
            Vector3 hi = max;
            return new Vector3(Mathf.Clamp(p.x, lo.x, hi.x), Mathf.Clamp(p.y, lo.y, hi.y), Mathf.Clamp(p.z, lo.z, hi.z));
        }

        public override string ToString()
        {
            return "Center: " + mCenter + ", Extents: " + mExtents;
        }
    }

    public partial class Collider
    {
        /// <summary>The world-space box around the collider; a bare collider is a point at its object.</summary>
        public Bounds bounds
        {
            get
            {
                Vector3 c;
                Vector3 half;
                LocalBox(out c, out half);
                Bounds b = new Bounds(transform.TransformPoint(c), Vector3.zero);
                for (int i = 0; i < 8; i++)
                {
                    Vector3 corner = new Vector3((i & 1) == 0 ? -half.x : half.x, (i & 2) == 0 ? -half.y : half.y, (i & 4) == 0 ? -half.z : half.z);
                    b.Encapsulate(transform.TransformPoint(c + corner));
                }
                return b;
            }
        }

        internal virtual void LocalBox(out Vector3 localCenter, out Vector3 halfSize)
        {
            localCenter = Vector3.zero;
            halfSize = Vector3.zero;
        }

        public Vector3 ClosestPointOnBounds(Vector3 position)
        {
            return bounds.ClosestPoint(position);
        }
    }

    public partial class BoxCollider
    {
        internal override void LocalBox(out Vector3 localCenter, out Vector3 halfSize)
        {
            localCenter = center;
            halfSize = size * 0.5f;
        }
    }

    [Flags]
    public enum CollisionFlags
    {
        None = 0,
        CollidedSides = 1,
        CollidedAbove = 2,
        CollidedBelow = 4
    }

    public partial class CharacterController : Collider
    {
        // The capsule's shape, as Unity's defaults; OverlapSphere finds the controller by it.
        public float radius = 0.5f;
        public float height = 2f;
        public Vector3 center;
        CollisionFlags mFlags;

        internal override void LocalBox(out Vector3 localCenter, out Vector3 halfSize)
        {
            localCenter = center;
            halfSize = new Vector3(radius, Math.Max(height * 0.5f, radius), radius);
        }

        /// <summary>Moves the transform by the motion; with no physics world nothing is hit, so the flags are None.</summary>
        public CollisionFlags Move(Vector3 motion)
        {
            if (!enabled) return mFlags;
            transform.position = transform.position + motion;
            mFlags = CollisionFlags.None;
            return mFlags;
        }
    }

    public static partial class Physics
    {
        /// <summary>The enabled colliders of active objects whose bounds reach into the sphere.</summary>
        public static Collider[] OverlapSphere(Vector3 position, float radius)
        {
            List<Collider> found = new List<Collider>();
            foreach (Object o in Object.FindObjectsOfType(typeof(Collider)))
            {
                Collider c = (Collider)o;
                if (!c.enabled) continue;
                if ((c.bounds.ClosestPoint(position) - position).sqrMagnitude <= radius * radius) found.Add(c);
            }
            return found.ToArray();
        }
    }
}
