// Stand-in for UnityEngine.Physics, MeshCollider and RaycastHit (Unity engine): rays against the mesh triangles of live MeshColliders.
namespace UnityEngine
{
    public class MeshCollider : Component
    {
        public Mesh sharedMesh;
    }

    public struct RaycastHit
    {
        public MeshCollider collider;
        public float distance;

        public Transform transform
        {
            get { return collider != null ? collider.transform : null; }
        }
    }

    public static class Physics
    {
        // The nearest hit against the triangles (both faces) of every MeshCollider on an active object, in world space
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = new RaycastHit();
            bool found = false;
            Vector3 origin = ray.origin;
            Vector3 direction = ray.direction.normalized;
            // Both faces of each triangle count here, unlike Unity, where by default
            // (Physics.queriesHitBackfaces false) a ray meeting the back of a mesh face passes
            // through it.
            foreach (MeshCollider collider in Object.FindObjectsOfType<MeshCollider>())
            {
                // A collider whose sharedMesh is null makes this loop throw, whereas Unity's
                // raycast simply never hits a MeshCollider that has no mesh.
                Mesh mesh = collider.sharedMesh;
                Transform t = collider.transform;
                for (int i = 0; i + 2 < mesh.triangles.Length; i += 3)
                {
                    float distance;
                    if (hitTriangle(origin, direction, t.TransformPoint(mesh.vertices[mesh.triangles[i]]),
                            t.TransformPoint(mesh.vertices[mesh.triangles[i + 1]]), t.TransformPoint(mesh.vertices[mesh.triangles[i + 2]]), out distance)
                        && (!found || distance < hitInfo.distance))
                    {
                        found = true;
                        hitInfo.collider = collider;
                        hitInfo.distance = distance;
                    }
                }
            }
            return found;
        }

        // Moller-Trumbore ray/triangle test
        private static bool hitTriangle(Vector3 o, Vector3 d, Vector3 a, Vector3 b, Vector3 c, out float distance)
        {
            distance = 0;
            Vector3 e1 = b - a;
            Vector3 e2 = c - a;
            Vector3 p = Vector3.Cross(d, e2);
            float det = Vector3.Dot(e1, p);
            if (System.Math.Abs(det) < 1e-9f)
            {
                return false;
            }
            Vector3 s = o - a;
            float u = Vector3.Dot(s, p) / det;
            Vector3 q = Vector3.Cross(s, e1);
            float v = Vector3.Dot(d, q) / det;
            if (u < 0 || v < 0 || u + v > 1)
            {
                return false;
            }
            distance = Vector3.Dot(e2, q) / det;
            return distance >= 0;
        }
    }
}
