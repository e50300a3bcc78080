// Stand-in for the Unity engine (not part of the game): orthographic cameras, 2D colliders, the
// point raycast and trigger enter/exit.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public bool orthographic = true;
        public float orthographicSize = 5f;
        public int pixelWidth = Screen.width;
        public int pixelHeight = Screen.height;
        public RenderTexture targetTexture;
        public Color backgroundColor = Color.black;
        public float aspect => targetTexture != null ? (float)targetTexture.width / targetTexture.height : (float)pixelWidth / pixelHeight;

        public static Camera main =>
            Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.CompareTag("MainCamera"));

        /// <summary>Screen pixels (0,0 bottom left) to the world, orthographic, around the camera's position.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            // The camera is treated as orthographic and unrotated even when orthographic is false,
            // unlike Unity, which uses its projection and rotation.
            float unitsPerPixel = orthographicSize * 2 / pixelHeight;
            var c = transform.position;
            return new Vector3(c.x + (p.x - pixelWidth / 2f) * unitsPerPixel, c.y + (p.y - pixelHeight / 2f) * unitsPerPixel, c.z + p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            float pixelsPerUnit = pixelHeight / (orthographicSize * 2);
            var c = transform.position;
            return new Vector3((p.x - c.x) * pixelsPerUnit + pixelWidth / 2f, (p.y - c.y) * pixelsPerUnit + pixelHeight / 2f, p.z - c.z);
        }

        /// <summary>Renders into the target texture: nothing is drawn, so it holds the background colour.</summary>
        public void Render()
        {
            if (targetTexture == null) return;
            var fill = new Texture2D(1, 1);
            fill.SetPixel(0, 0, backgroundColor);
            targetTexture.Fill(fill);
        }
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
        public abstract bool OverlapPoint(Vector2 point);
        public abstract Bounds bounds { get; }
        /// <summary>
        /// Only the axis-aligned bounds are compared, not the real shapes as in Unity.
        /// </summary>
        internal bool Overlaps(Collider2D other)
        {
            Bounds a = bounds, b = other.bounds;
            return a.min.x < b.max.x && b.min.x < a.max.x && a.min.y < b.max.y && b.min.y < a.max.y;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        Vector2 Center => (Vector2)transform.position + offset;
        /// <summary>
        /// The box is never rotated with the transform, unlike Unity's.
        /// </summary>
        public override Bounds bounds => new Bounds(Center, Vector3.Scale(size, transform.lossyScale));
        public override bool OverlapPoint(Vector2 p)
        {
            var b = bounds;
            return p.x >= b.min.x && p.x <= b.max.x && p.y >= b.min.y && p.y <= b.max.y;
        }
    }

    public class PolygonCollider2D : Collider2D
    {
        public Vector2[] points = { new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f) };
        Vector2[] World => points.Select(p => (Vector2)transform.TransformPoint(p + offset)).ToArray();
        public override Bounds bounds
        {
            get
            {
                var w = World;
                float minX = w.Min(p => p.x), maxX = w.Max(p => p.x), minY = w.Min(p => p.y), maxY = w.Max(p => p.y);
                return new Bounds(new Vector3((minX + maxX) / 2, (minY + maxY) / 2), new Vector3(maxX - minX, maxY - minY));
            }
        }
        public override bool OverlapPoint(Vector2 p)
        {
            var w = World;
            bool inside = false;
            for (int i = 0, j = w.Length - 1; i < w.Length; j = i++)
                if ((w[i].y > p.y) != (w[j].y > p.y) && p.x < (w[j].x - w[i].x) * (p.y - w[i].y) / (w[j].y - w[i].y) + w[i].x)
                    inside = !inside;
            return inside;
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Transform transform => collider != null ? collider.transform : null;
        public Vector2 point { get; internal set; }
        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public static class Physics2D
    {
        static readonly HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        static IEnumerable<Collider2D> Colliders() => Object.FindObjectsOfType<Collider2D>();

        /// <summary>A zero-direction raycast: the collider whose shape holds the point, the topmost (last created) first.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
        {
            // Only the origin point is tested, whatever the direction, and the last collider wins
            // rather than the nearest one along the ray, as in Unity.
            var hit = Colliders().LastOrDefault(c => c.OverlapPoint(origin));
            return new RaycastHit2D { collider = hit, point = origin };
        }

        public static Collider2D OverlapPoint(Vector2 point) => Raycast(point, Vector2.zero).collider;

        /// <summary>Trigger enter/exit for pairs that move into or out of each other (one of them a trigger).</summary>
        internal static void CheckTriggers()
        {
            // In a fixed order, so that a pair stays the same pair from one step to the next.
            var all = Colliders().OrderBy(c => c.GetInstanceID()).ToList();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                    if ((all[i].isTrigger || all[j].isTrigger) && all[i].gameObject != all[j].gameObject && all[i].Overlaps(all[j]))
                        now.Add((all[i], all[j]));
            // No OnTriggerStay2D is sent for pairs that stay touching, unlike Unity.
            foreach (var pair in now.Where(p => !touching.Contains(p)).ToList())
            {
                pair.Item1.SendMessage("OnTriggerEnter2D", pair.Item2);
                pair.Item2.SendMessage("OnTriggerEnter2D", pair.Item1);
            }
            foreach (var pair in touching.Where(p => !now.Contains(p)).ToList())
            {
                if (pair.Item1) pair.Item1.SendMessage("OnTriggerExit2D", pair.Item2);
                if (pair.Item2) pair.Item2.SendMessage("OnTriggerExit2D", pair.Item1);
            }
            touching.Clear();
            touching.UnionWith(now);
        }
    }
}
