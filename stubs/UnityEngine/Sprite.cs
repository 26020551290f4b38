// Stand-in for UnityEngine.Sprite (Unity engine): a blank placeholder with a name.
namespace UnityEngine
{
    public class Sprite : Object
    {
        // A blank placeholder sprite of that name (the host's stand-in for an imported image)
        public Sprite(string name)
        {
            this.name = name;
        }
    }
}
