// Stand-in for UnityEngine.AudioSource and AudioClip (Unity engine): a played sound prints its clip's name.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        // A blank placeholder clip of that name (the host's stand-in for an imported sound)
        public AudioClip(string name)
        {
            this.name = name;
        }
    }

    public class AudioSource : Behaviour
    {
        public bool playOnAwake = true;
        public bool mute;

        public void PlayOneShot(AudioClip clip)
        {
            if (!mute && clip != null)
            {
                System.Console.WriteLine("Sound: " + clip.name);
            }
        }
    }
}
