// Stand-in for CRI ADX2's CriAtomSource component: plays cues of a cue sheet added through CriAtom; no sound device.
using UnityEngine;

public class CriAtomSource : MonoBehaviour
{
    public enum Status { Stop = 0, Prep, Playing, PlayEnd, Error }

    public string cueSheet = string.Empty;
    public string cueName = string.Empty;
    public bool playOnStart;
    public bool loop;
    /// <summary>
    /// Never read here; the real component positions the sound from its transform.
    /// </summary>
    public bool use3dPositioning = true;
    private float volumeValue = 1f;
    private CriAtomExPlayer player;

    public float volume
    {
        get { return volumeValue; }
        set { volumeValue = value; Player.SetVolume(value); }
    }

    public CriAtomExPlayer Player { get { return player ?? (player = new CriAtomExPlayer()); } }

    public Status status { get { return (Status)(int)Player.GetStatus(); } }

    private void Start()
    {
        if (playOnStart) Play();
    }

    public CriAtomExPlayback Play() { return Play(cueName); }

    public CriAtomExPlayback Play(string cueName)
    {
        Player.SetCue(CriAtom.GetAcb(cueSheet), cueName);
        Player.Loop(loop);
        return Player.Start();
    }

    public void Stop() { Player.Stop(); }

    public void Pause(bool sw) { Player.Pause(sw); }

    private void OnDestroy()
    {
        if (player != null) player.Dispose();
    }
}
