// Stand-ins for the engine parts the game touches beyond its object model: camera, canvas,
// renderers and sprites (blank placeholders), particles, audio (what plays is printed), and 2D
// box colliders with a real ray test. Nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        /// <summary>The camera of the last frame the stand-in 'rendered'; null while a frame runs.</summary>
        public static Camera current;
        /// <summary>The scene's first active camera (the stand-in keeps no tags).</summary>
        public static Camera main { get { return Object.FindObjectOfType<Camera>(); } }
        public float orthographicSize = 5f;
        public float aspect { get { return Screen.width / (float)Screen.height; } }
    }

    public class Canvas : Behaviour { }

    /// <summary>A blank placeholder image.</summary>
    public class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
    }

    public class Material : Object
    {
        readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
        public Material(string name) { this.name = name; }
        public void SetTextureOffset(string property, Vector2 offset) { offsets[property] = offset; }
        public Vector2 GetTextureOffset(string property) { return offsets.TryGetValue(property, out var v) ? v : Vector2.zero; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material[] materials = new Material[0];
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class ParticleSystem : Component
    {
        public void Play()
        {
            Console.WriteLine("[particles] " + name);
        }
    }

    public class AudioClip : Object
    {
        public AudioClip(string name) { this.name = name; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool mute;
        public bool loop;
        public void Play()
        {
            // The enabled flag is not checked, unlike Unity, which will not play a disabled
            // AudioSource.
            if (!mute && clip != null) Console.WriteLine("[sound] " + clip.name + (loop ? " (loop)" : ""));
        }

        public void PlayOneShot(AudioClip oneShot)
        {
            if (!mute && oneShot != null) Console.WriteLine("[sound] " + oneShot.name);
        }
    }

    public class Collider2D : Behaviour { }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        public Vector2 offset;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public float distance;
    }

    public static class Physics2D
    {
        /// <summary>Active, enabled box colliders on the mask's layers that the ray crosses, nearest first.</summary>
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            var hits = new List<RaycastHit2D>();
            var dir = direction.normalized;
            foreach (var go in Engine.objects.ToArray())
            {
                if (!go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0) continue;
                foreach (var box in go.GetComponents<BoxCollider2D>())
                {
                    if (!box.enabled) continue;
                    // Only position and offset place the box; the transform's rotation and scale
                    // are ignored, unlike Unity, where a box collider turns and scales with its
                    // transform.
                    var center = (Vector2)go.transform.position + box.offset;
                    var half = box.size / 2f;
                    if (Slab(origin.x, dir.x, center.x - half.x, center.x + half.x, Slab(origin.y, dir.y, center.y - half.y, center.y + half.y, (0f, distance))) is (float enter, float _))
                    {
                        hits.Add(new RaycastHit2D { collider = box, distance = enter });
                    }
                }
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits.ToArray();
        }

        static (float, float)? Slab(float o, float d, float min, float max, (float, float)? range)
        {
            if (range == null) return null;
            var (t0, t1) = range.Value;
            if (Math.Abs(d) < 1e-6f) return o >= min && o <= max ? range : null;
            float a = (min - o) / d, b = (max - o) / d;
            if (a > b) (a, b) = (b, a);
            t0 = Math.Max(t0, a);
            t1 = Math.Min(t1, b);
            return t0 <= t1 ? (t0, t1) : ((float, float)?)null;
        }
    }
}
