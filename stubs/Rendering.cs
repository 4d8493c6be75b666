// Stand-in for the engine's renderer: nothing is drawn or animated. Renderers, materials and
// particle systems keep the state they are given; the camera tells a rendered object when it
// leaves its orthographic view.
using System;
using System.Linq;

namespace UnityEngine
{
    public class Material : Object
    {
        public Color color = Color.white;
        public Material(Material source) { name = source.name; color = source.color; }
        public Material(string name) { this.name = name; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material sharedMaterial = new Material("Default");
        [NonSerialized] Material own;
        [NonSerialized] internal bool visible;

        // The renderer's own copy, made on first use (a clone makes its own), so objects are
        // coloured one by one.
        public Material material
        {
            get => own ?? (own = new Material(sharedMaterial));
            set => own = value;
        }
    }

    public class MeshRenderer : Renderer { }

    public class TrailRenderer : Renderer { }

    public class LineRenderer : Renderer
    {
        public void SetPosition(int index, Vector3 position) { }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f, aspect = 16f / 9f;

        bool Sees(Vector3 p)
        {
            var c = transform.position;
            return Math.Abs(p.x - c.x) <= orthographicSize * aspect && Math.Abs(p.y - c.y) <= orthographicSize;
        }

        // OnBecameInvisible goes once to a rendered object that leaves every camera's view.
        internal static void CheckVisibility()
        {
            var cameras = Engine.FindAll<Camera>().Where(c => c.enabled).ToList();
            foreach (var r in Engine.FindAll<Renderer>().ToList())
            {
                if (!r.enabled || r.destroyed) continue;
                bool now = cameras.Any(c => c.Sees(r.transform.position));
                if (r.visible && !now) Engine.Send(r.gameObject, "OnBecameInvisible", null);
                r.visible = now;
            }
        }
    }

    // No animation plays.
    public class Animator : Behaviour
    {
        public void Play(string stateName) { }
        public void SetBool(string name, bool value) { }
    }

    public class ParticleSystem : Component
    {
        internal int plays;
        public void Play() => plays++;
    }
}
