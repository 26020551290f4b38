// Stand-in for UnityEngine.Mesh and UnityEngine.MeshFilter (Unity engine): triangle mesh data and the component holding it.
namespace UnityEngine
{
    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public int[] triangles = new int[0];
        public Vector2[] uv = new Vector2[0];
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;

        // Unity hands out a copy of the shared mesh here; the game only passes it on, so the shared one serves
        public Mesh mesh
        {
            get { return sharedMesh; }
            set { sharedMesh = value; }
        }
    }
}
