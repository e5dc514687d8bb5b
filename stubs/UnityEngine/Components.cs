// Stand-in for the Unity engine (a host, not rebuilt): the built-in components that the scripts use. Physics is
// not simulated: bodies keep their velocity and AddForce changes it as one physics step would, but nothing moves
// them; 2D contacts are found each frame by the host (see Host), and OverlapSphere looks at collider positions.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        public Color backgroundColor { get; set; }
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }

        public Color color { get; set; } = Color.white;

        public Vector2 size { get; set; }

        public string sortingLayerName { get; set; } = "Default";
    }

    public sealed class Animator : Behaviour
    {
        public void SetBool(string name, bool value) { }

        public void SetFloat(string name, float value) { }
    }

    /// <summary>Play makes isPlaying true until the clip's length has passed (unless it loops); Stop ends it.</summary>
    public sealed class AudioSource : Behaviour
    {
        private bool playing;
        private double startedAt;

        public AudioClip clip { get; set; }

        public bool loop { get; set; }

        public float pitch { get; set; } = 1f;

        public bool isPlaying { get { return playing && clip != null && (loop || Time.real - startedAt < clip.length); } }

        public void Play()
        {
            playing = true;
            startedAt = Time.real;
        }

        public void Stop() { playing = false; }
    }

    public enum ForceMode2D
    {
        Force = 0,
        Impulse = 1
    }

    [System.Flags]
    public enum RigidbodyConstraints2D
    {
        None = 0,
        FreezePositionX = 1,
        FreezePositionY = 2,
        FreezeRotation = 4
    }

    public sealed class Rigidbody2D : Component
    {
        public Vector2 velocity { get; set; }

        public float angularVelocity { get; set; }

        public RigidbodyConstraints2D constraints { get; set; }

        public bool simulated { get; set; } = true;

        public float mass { get; set; } = 1f;

        /// <summary>Force: F * fixedDeltaTime / mass, as one physics step; Impulse: F / mass.</summary>
        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            velocity += force * ((mode == ForceMode2D.Force ? Time.fixedDeltaTime : 1f) / mass);
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }

        public Vector2 offset { get; set; }

        /// <summary>The body of the collider: on its object or the nearest parent, as in Unity.</summary>
        internal Rigidbody2D body
        {
            get
            {
                for (Transform t = transform; !(t is null); t = t.parent)
                {
                    Rigidbody2D found = t.GetComponent<Rigidbody2D>();
                    if (found != null) return found;
                }
                return null;
            }
        }
    }

    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;

        internal bool Overlaps(BoxCollider2D other)
        {
            Vector3 scale = transform.lossyScale, otherScale = other.transform.lossyScale;
            Vector3 centre = transform.position + Vector3.Scale(offset, scale);
            Vector3 otherCentre = other.transform.position + Vector3.Scale(other.offset, otherScale);
            return Mathf.Abs(centre.x - otherCentre.x) * 2f < Mathf.Abs(size.x * scale.x) + Mathf.Abs(other.size.x * otherScale.x)
                && Mathf.Abs(centre.y - otherCentre.y) * 2f < Mathf.Abs(size.y * scale.y) + Mathf.Abs(other.size.y * otherScale.y);
        }
    }

    public sealed class Collision2D
    {
        internal Collision2D(Collider2D other) { collider = other; }

        public Collider2D collider { get; private set; }

        public GameObject gameObject { get { return collider.gameObject; } }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
    }

    public static class Physics
    {
        /// <summary>The enabled colliders on active objects on the masked layers whose position lies within the radius.</summary>
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
        {
            List<Collider> found = new List<Collider>();
            foreach (GameObject go in Host.Objects())
            {
                Collider collider = go.GetComponent<Collider>();
                if (collider != null && collider.enabled && (layerMask & (1 << go.layer)) != 0 && (go.transform.position - position).sqrMagnitude <= radius * radius)
                    found.Add(collider);
            }
            return found.ToArray();
        }
    }
}
