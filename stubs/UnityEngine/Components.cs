// Stand-in for Unity's plain components and assets: Animator, AudioSource, AudioClip, Camera, Texture.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        /// <summary>No clips here: every state is 0 seconds long.</summary>
        public float length => 0;
    }

    /// <summary>Keeps its parameters; plays nothing.</summary>
    public class Animator : Behaviour
    {
        private readonly Dictionary<string, bool> _bools = new Dictionary<string, bool>();

        public void SetBool(string name, bool value) => _bools[name] = value;
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo();
    }

    /// <summary>Keeps its state; no sound.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public float pitch { get; set; } = 1;
        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = clip != null;
        public void Stop() => isPlaying = false;
    }

    public sealed class AudioClip : Object
    {
        private AudioClip()
        {
        }

        /// <summary>A blank placeholder clip.</summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name };
    }

    public class Camera : Behaviour
    {
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }
}
