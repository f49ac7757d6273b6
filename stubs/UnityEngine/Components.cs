// Stand-in for the Unity engine: the built-in components. Nothing is drawn or played; colliders
// are boxes, and physics is only the contacts and queries that Engine works out.
using System.Collections.Generic;
using System.IO;
using StbImageWriteSharp;

namespace UnityEngine
{
    public abstract class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        internal abstract Bounds worldBounds { get; }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal override Bounds worldBounds => Engine.WorldBox(transform, center, size);
    }

    public enum RigidbodyConstraints
    {
        FreezeAll = 126
    }

    public class Rigidbody : Component
    {
        public bool useGravity = true;
        public RigidbodyConstraints constraints;
    }

    public class Collision
    {
        public GameObject gameObject { get; }

        internal Collision(GameObject other)
        {
            gameObject = other;
        }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
    }

    public static class Physics
    {
        /// <summary>
        /// The nearest box along the ray, triggers included; boxes that hold the origin are skipped.
        /// </summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            return Engine.Raycast(origin, direction, out hitInfo, maxDistance);
        }

        public static bool CheckSphere(Vector3 position, float radius, int layerMask)
        {
            return Engine.CheckSphere(position, radius, layerMask);
        }
    }

    public class Renderer : Component
    {
        /// <summary>
        /// The size of the art, set by the host.
        /// </summary>
        public Bounds localBounds;

        public Bounds bounds => Engine.WorldBox(transform, localBounds.center, localBounds.size);

        // Nothing is drawn, so no camera ever sees it.
        public bool isVisible => false;
    }

    public class MeshRenderer : Renderer
    {
        Material own;

        public Material material => own ??= new Material();
    }

    public class Material
    {
        public void SetTexture(string name, Texture2D value)
        {
        }
    }

    public class Camera : Behaviour
    {
        public static Camera main => FindObjectOfType<Camera>();

        /// <summary>
        /// A screen point taken to the world: one unit a hundred pixels from the screen's centre,
        /// in the camera's own axes, z units ahead.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            var offset = new Vector3((position.x - Screen.width / 2f) / 100, (position.y - Screen.height / 2f) / 100, position.z);
            return transform.position + transform.rotation * offset;
        }
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool isPlaying;

        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }

        public void PlayOneShot(AudioClip sound)
        {
        }
    }

    public class ParticleSystem : Component
    {
        public void Play()
        {
        }
    }

    public class AnimationState
    {
        public float speed = 1;
        public float time;
        public float length;
    }

    public class Animation : Behaviour
    {
        readonly Dictionary<string, AnimationState> clips = new Dictionary<string, AnimationState>();

        public AnimationState this[string name] => clips.TryGetValue(name, out AnimationState state) ? state : null;

        // Nothing plays, so no animation is ever under way.
        public bool isPlaying => false;

        public void AddClip(string name, float length)
        {
            clips[name] = new AnimationState { length = length };
        }

        public void Play()
        {
        }
    }

    public class TextMesh : Component
    {
        public string text;
    }

    public class Sprite : Object
    {
    }

    public enum TextureFormat
    {
        RGB24
    }

    public class Texture2D : Object
    {
        readonly int width;
        readonly int height;
        readonly byte[] pixels;

        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            this.width = width;
            this.height = height;
            pixels = new byte[width * height * 3];
        }

        /// <summary>
        /// Nothing is drawn, so the frame read is blank.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            System.Array.Clear(pixels);
        }

        public byte[] EncodeToPNG()
        {
            using var stream = new MemoryStream();
            new ImageWriter().WritePng(pixels, width, height, ColorComponents.RedGreenBlue, stream);
            return stream.ToArray();
        }
    }
}
