// Stand-in for UnityEngine.Camera (Unity engine): a screen point maps to the world one to one in x and y.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        // The first live enabled camera (tags are not modelled)
        public static Camera main
        {
            get
            {
                foreach (Camera camera in Object.FindObjectsOfType<Camera>())
                {
                    if (camera.enabled)
                    {
                        return camera;
                    }
                }
                return null;
            }
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            return new Ray(new Vector3(position.x, position.y, transform.position.z), new Vector3(0, 0, 1));
        }
    }
}
