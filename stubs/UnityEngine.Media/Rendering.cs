// Stand-in for Unity's rendering assets and components (Sprite, Texture, Material, Mesh, renderers, Camera, Skybox, ParticleSystem, Graphics): nothing is drawn; they keep the values the code sets.
using System.Collections.Immutable;
using System.Linq;

namespace UnityEngine
{
    public class Sprite : Object { }

    public class Texture : Object
    {
        public int width { get; set; }
        public int height { get; set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D() { }

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class RenderTexture : Texture { }

    public class Material : Object
    {
        // Immutable, so that an Instantiated copy (a shallow copy) and its original change apart.
        ImmutableDictionary<string, object> _values = ImmutableDictionary<string, object>.Empty;

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }

        public Texture mainTexture
        {
            get { return _values.TryGetValue("_MainTex", out var t) ? (Texture)t : null; }
            set { _values = _values.SetItem("_MainTex", value); }
        }

        public void SetFloat(string name, float value) { _values = _values.SetItem(name, value); }
        public float GetFloat(string name) { return _values.TryGetValue(name, out var v) && v is float f ? f : 0f; }
        public void SetColor(string name, Color value) { _values = _values.SetItem(name, value); }
        public Color GetColor(string name) { return _values.TryGetValue(name, out var v) && v is Color c ? c : Color.white; }
    }

    public class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public int[] triangles { get; set; } = new int[0];
        public Vector2[] uv { get; set; } = new Vector2[0];

        public void Clear()
        {
            vertices = new Vector3[0];
            triangles = new int[0];
            uv = new Vector2[0];
        }

        public void RecalculateNormals() { }
        public void RecalculateBounds() { }
    }

    public class MeshFilter : Component
    {
        Mesh _mesh;
        bool _ownMesh;

        /// <summary>As in Unity, the first read gives this filter its own copy of its mesh (a new one if it has none).</summary>
        public Mesh mesh
        {
            get
            {
                if (!_ownMesh) _mesh = _mesh == null ? new Mesh { name = name } : Instantiate(_mesh);
                _ownMesh = true;
                return _mesh;
            }
            set
            {
                _mesh = value;
                _ownMesh = true;
            }
        }

        internal override void ResetState()
        {
            base.ResetState();
            _ownMesh = false;
        }
    }

    public class Renderer : Component
    {
        Material[] _materials = new Material[0];
        bool _ownMaterials;

        public Rendering.ShadowCastingMode shadowCastingMode { get; set; } = Rendering.ShadowCastingMode.On;

        /// <summary>As in Unity, the first read gives this renderer its own copies of its materials.</summary>
        public Material[] materials
        {
            get
            {
                if (!_ownMaterials)
                {
                    _materials = _materials.Select(m => m == null ? null : Instantiate(m)).ToArray();
                    _ownMaterials = true;
                }
                return _materials.ToArray();
            }
            set
            {
                _materials = value == null ? new Material[0] : value.ToArray();
                _ownMaterials = true;
            }
        }

        internal override void ResetState()
        {
            base.ResetState();
            _ownMaterials = false;
        }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh { get; set; }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
    }

    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

    public class Camera : Behaviour
    {
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public float depth { get; set; }
        public int cullingMask { get; set; } = -1;

        /// <summary>A ray straight into the screen from the point; nothing is drawn, so Physics hits nothing on it.</summary>
        public Ray ScreenPointToRay(Vector3 position) { return new Ray(new Vector3(position.x, position.y, 0f), Vector3.forward); }
    }

    public class Skybox : Behaviour { }

    public class ParticleSystem : Component
    {
        bool _useUnscaledTime;

        public MainModule main { get { return new MainModule(this); } }

        /// <summary>Nothing is drawn, so emitted particles are not kept.</summary>
        public void Emit(int count) { }

        /// <summary>As in Unity, a handle whose settings write through to its particle system.</summary>
        public struct MainModule
        {
            readonly ParticleSystem _system;

            internal MainModule(ParticleSystem system) { _system = system; }

            public bool useUnscaledTime { get { return _system._useUnscaledTime; } set { _system._useUnscaledTime = value; } }
        }
    }

    public static class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest, Material mat) { }
    }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly }
}
