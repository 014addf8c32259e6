// Stand-in for UnityEngine.Audio: the scripts only hold a mixer reference.
namespace UnityEngine.Audio
{
    public class AudioMixer : Object { }
}
