// Stand-in for the Unity engine: rendering as data (Material, Shader, Renderer, Sprite, Camera, Light, effects), no renderer.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        // No shader assets here: every name finds a shader of that name.
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Material : Object
    {
        public Shader shader;
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();

        public Material(Shader shader) { this.shader = shader; name = ""; }

        public Material(Material source)
        {
            shader = source.shader; name = source.name;
            colors = new Dictionary<string, Color>(source.colors);
            offsets = new Dictionary<string, Vector2>(source.offsets);
        }

        // As Unity, color is the "_Color" property (white until set).
        public Color color { get { Color c; return colors.TryGetValue("_Color", out c) ? c : Color.white; } set { colors["_Color"] = value; } }

        public void SetColor(string propertyName, Color value) { colors[propertyName] = value; }

        public void SetTextureOffset(string propertyName, Vector2 offset) { offsets[propertyName] = offset; }
    }

    public class Sprite : Object { }

    public class Renderer : Component
    {
        public bool enabled = true;
        Material[] mats = new Material[0];
        bool instanced;

        // What the Inspector sets: materials shared with every renderer that uses them.
        public Material[] sharedMaterials { get { return (Material[])mats.Clone(); } set { mats = (Material[])value.Clone(); instanced = false; } }

        // As Unity, the first read gives this renderer its own copies of the shared materials.
        public Material[] materials
        {
            get
            {
                if (!instanced)
                {
                    var own = new Material[mats.Length];
                    for (int i = 0; i < mats.Length; i++)
                        if (mats[i] != null) own[i] = new Material(mats[i]) { name = mats[i].name + " (Instance)" };
                    mats = own;
                    instanced = true;
                }
                return (Material[])mats.Clone();
            }
        }
    }

    public class MeshRenderer : Renderer { }
    public class TrailRenderer : Renderer { }
    public class LineRenderer : Renderer { }
    public class MeshFilter : Component { }

    public class Camera : Behaviour { }
    public class Animator : Behaviour { }

    public class Light : Behaviour
    {
        public float intensity = 1f;
    }

    public class ParticleSystem : Component
    {
        public void Play() { }
    }
}
