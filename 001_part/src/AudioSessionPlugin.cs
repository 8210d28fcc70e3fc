using UnityEngine;

public class AudioSessionPlugin
{
    /// <summary>
    /// Always returns false, so callers never see other audio playing.
    /// </summary>
    public static bool IsOtherAudioPlaying(){
        return false;
    }
}
