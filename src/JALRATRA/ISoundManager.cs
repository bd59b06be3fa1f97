
/*
 * A service that plays clips by SoundCode, either looped or after a delay, stops them, and sets
 * volumes through VoiumAudio and VolumeSounds.
 */
namespace JALRATRA
{
    public interface ISoundManager : IService
    {
        void PlaySound(Enumerators.SoundCode soundCode, bool isLoop = false);
        void PlaySound(Enumerators.SoundCode soundCode, float delay);
        void StopPlaying(Enumerators.SoundCode code);
        void VoiumAudio(float value);
        void VolumeSounds(float value);
    }
}
