// Stand-in for the Unity engine: UnityEngine.Renderer.
namespace UnityEngine
{
    /// <summary>
    /// Keeps the renderer's materials in one array, which reading material or materials replaces
    /// once with renamed copies; materials can only be read here, while Unity's Renderer.materials
    /// can also be assigned.
    /// </summary>
    public class Renderer : Component
    {
        private Material[] _materials = { new Material { name = "Default-Material" } };
        private bool _instanced;

        public bool enabled { get; set; } = true;

        public int lightmapIndex { get; set; } = -1;

        public Vector4 lightmapScaleOffset { get; set; } = new Vector4(1f, 1f, 0f, 0f);

        public Material sharedMaterial
        {
            get { return _materials.Length > 0 ? _materials[0] : null; }
            set
            {
                _materials = new[] { value };
                _instanced = false;
            }
        }

        // As in Unity, reading material gives this renderer its own copies of its materials.
        public Material material
        {
            get
            {
                InstanceMaterials();
                return _materials.Length > 0 ? _materials[0] : null;
            }
            set
            {
                _materials = new[] { value };
                _instanced = true;
            }
        }

        public Material[] materials
        {
            get
            {
                InstanceMaterials();
                return (Material[])_materials.Clone();
            }
        }

        private void InstanceMaterials()
        {
            if (_instanced)
            {
                return;
            }
            Material[] copies = new Material[_materials.Length];
            for (int i = 0; i < copies.Length; i++)
            {
                if (_materials[i] != null)
                {
                    copies[i] = new Material(_materials[i]);
                    copies[i].name = _materials[i].name + " (Instance)";
                }
            }
            _materials = copies;
            _instanced = true;
        }
    }
}
