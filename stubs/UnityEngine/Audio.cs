// Stand-in for the Unity engine's audio (the engine is not here): nothing is heard or printed; an
// AudioSource only records the clips it was asked to play.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name };
    }

    public sealed class AudioSource : Behaviour
    {
        /// <summary>Stand-in only: the clips played, in order.</summary>
        public readonly List<AudioClip> Played = new List<AudioClip>();

        public void PlayOneShot(AudioClip clip) => Played.Add(clip);
    }
}
