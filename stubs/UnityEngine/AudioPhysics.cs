// Stand-in for UnityEngine's audio (AudioClip, AudioSource) and 2D physics (Collider2D, BoxCollider2D, Physics2D.Raycast, RaycastHit2D): silent sources that remember what they play, and point hit-tests on boxes.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        internal AudioClip(string name) => this.name = name;
    }

    public sealed class AudioSource : Behaviour
    {
        bool playing;
        bool paused;

        public AudioClip clip { get; set; }
        public bool mute { get; set; }
        public bool loop { get; set; }
        public float volume { get; set; } = 1f;
        // The last clip given to PlayOneShot, for the player to show.
        public AudioClip lastOneShot;

        public bool isPlaying => playing;

        public void Play()
        {
            playing = clip != null;
            paused = false;
        }

        public void PlayOneShot(AudioClip oneShot) => lastOneShot = oneShot;

        public void Stop()
        {
            playing = false;
            paused = false;
        }

        public void Pause()
        {
            paused = playing;
            playing = false;
        }

        public void UnPause()
        {
            if (paused)
            {
                playing = true;
                paused = false;
            }
        }
    }

    public class Collider2D : Behaviour
    {
        internal virtual bool OverlapPoint(Vector2 point) => false;
    }

    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
        public Vector2 offset { get; set; }

        // The box is centred on the world position + offset, its size scaled by the lossy scale.
        internal override bool OverlapPoint(Vector2 point)
        {
            Vector3 scale = transform.lossyScale;
            Vector2 centre = (Vector2)transform.position + offset;
            float halfW = Mathf.Abs(size.x * scale.x) * 0.5f;
            float halfH = Mathf.Abs(size.y * scale.y) * 0.5f;
            return Mathf.Abs(point.x - centre.x) <= halfW && Mathf.Abs(point.y - centre.y) <= halfH;
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; internal set; }
        public Transform transform => collider != null ? collider.transform : null;

        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public static class Physics2D
    {
        // Hit-tests the origin point only: the topmost (last created) enabled collider on an active object.
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
        {
            Collider2D best = null;
            foreach (GameObject go in Engine.objects)
            {
                if (go.destroyed || !go.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component c in go.components)
                {
                    Collider2D col = c as Collider2D;
                    if (col != null && !col.destroyed && col.enabled && (best == null || col.id > best.id) && col.OverlapPoint(origin))
                    {
                        best = col;
                    }
                }
            }
            RaycastHit2D hit = new RaycastHit2D();
            if (best != null)
            {
                hit.collider = best;
                hit.point = origin;
            }
            return hit;
        }
    }
}
