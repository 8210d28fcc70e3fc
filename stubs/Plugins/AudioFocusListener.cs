// Stand-in for the Android audio focus listener plug-in: no other app plays sound here, so the focus never changes.
public static class AudioFocusListener
{
    private static bool otherAudioPlayingChanged;

    public static bool IsOtherAudioPlayingChanged() { return otherAudioPlayingChanged; }

    public static void ResetOtherAudioPlayingChanged() { otherAudioPlayingChanged = false; }
}
