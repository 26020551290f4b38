// Stand-in for UnityEngine.Material, Renderer and MeshRenderer (Unity engine): data only, nothing is drawn.
using System;

namespace UnityEngine
{
    public class Material : Object
    {
        public Color color = new Color(1f, 1f, 1f, 1f);

        // A placeholder material of that name (the host's stand-in for an asset made in the editor)
        public Material(string name)
        {
            this.name = name;
        }
    }

    public class Renderer : Component
    {
        [SerializeField] private Material m_Material;
        [NonSerialized] private bool m_OwnsMaterial;

        public Material sharedMaterial
        {
            set { m_Material = value; m_OwnsMaterial = false; }
        }

        // As in Unity: the first read gives this renderer its own copy, so changing it leaves the shared one alone
        public Material material
        {
            get
            {
                if (m_Material != null && !m_OwnsMaterial)
                {
                    m_Material = new Material(m_Material.name + " (Instance)") { color = m_Material.color };
                    m_OwnsMaterial = true;
                }
                return m_Material;
            }
            set { sharedMaterial = value; }
        }
    }

    public class MeshRenderer : Renderer
    {
    }
}
