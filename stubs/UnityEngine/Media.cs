// Stand-in for the Unity engine: it is also the renderer and the speaker, so each animator
// parameter, sound played and UI text set prints one line with the game time.
namespace UnityEngine
{
    public class Animator : Component
    {
        public void SetBool(string name, bool value)
        {
            Engine.Log(gameObject.name + ": " + name + " = " + value);
        }

        public void SetTrigger(string name)
        {
            Engine.Log(gameObject.name + ": " + name);
        }
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Component
    {
        public void PlayOneShot(AudioClip clip)
        {
            Engine.Log("sound " + clip.name);
        }
    }

    // The game's sounds are not here: each clip loaded is a blank placeholder of that name.
    public static class Resources
    {
        public static T Load<T>(string path) where T : Object, new()
        {
            return new T { name = path };
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text
        {
            set { Engine.Log(gameObject.name + ": " + value); }
        }
    }
}
