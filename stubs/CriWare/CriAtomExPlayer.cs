// Stand-in for CRI ADX2's player: plays a cue of a cue sheet or a whole file from a binder as a CriAtomVoice; parameters are kept, nothing sounds.
using System;
using System.Collections.Generic;

public class CriAtomExPlayer : IDisposable
{
    public enum Status { Stop = 0, Prep, Playing, PlayEnd, Error }

    private CriAtomExAcb acb;
    private string cueName;
    private CriFsBinder fileBinder;
    private string filePath;
    private bool loop;
    private bool fader;
    private long startTimeMs;
    private readonly List<CriAtomVoice> voices = new List<CriAtomVoice>();
    private CriAtomVoice last;

    private int fadeOutTimeMs;

    public CriAtomExPlayer() { }

    public CriAtomExPlayer(int maxPath, int maxPathStrings) { }

    public void SetCue(CriAtomExAcb acb, string name)
    {
        this.acb = acb;
        cueName = name;
        filePath = null;
    }

    public void SetFile(CriFsBinder binder, string path)
    {
        fileBinder = binder;
        filePath = path;
        acb = null;
        cueName = null;
    }

    public void SetFormat(CriAtomEx.Format format) { }
    public void SetSoundRendererType(CriAtomEx.SoundRendererType type) { }
    public void Loop(bool sw) { loop = sw; }
    public void AttachFader() { fader = true; }
    public void SetFadeInTime(int ms) { }
    public void SetFadeOutTime(int ms) { fadeOutTimeMs = ms; }
    /// <summary>
    /// The volume is ignored here; the real player applies it to what it plays.
    /// </summary>
    public void SetVolume(float volume) { }
    public void SetStartTime(long startTimeMs) { this.startTimeMs = startTimeMs; }
    /// <summary>
    /// Does nothing here; the real method applies changed parameters to that playback.
    /// </summary>
    public void Update(CriAtomExPlayback playback) { }
    public void UpdateAll() { }

    // Lets a prepared sound run, or starts a new one when none is waiting.
    public CriAtomExPlayback Start()
    {
        CriAtomVoice waiting = voices.Find(v => v.prepared && !v.IsRemoved);
        if (waiting == null) return Begin(false);
        waiting.paused = waiting.prepared = false;
        return new CriAtomExPlayback(waiting, FadeOut);
    }

    // Starts the sound paused; its playback reports Playing once ready, and Resume lets it run.
    public CriAtomExPlayback Prepare() { return Begin(true); }

    private CriAtomExPlayback Begin(bool paused)
    {
        long length;
        if (filePath != null)
        {
            byte[] data = CriFsBinder.Read(fileBinder, filePath);
            if (data == null)
            {
                length = -1;
                CriWareErrorHandler.Report(1003, "file not found " + filePath);
            }
            else
            {
                var listed = CriAtomEx.ReadLengths(data);
                length = listed.Count > 0 ? listed[0].Value : CriAtomEx.DefaultLengthMs;
            }
        }
        else
        {
            length = acb != null ? acb.GetLength(cueName) : -1;
            if (length < 0) CriWareErrorHandler.Report(1002, "cue not found " + cueName);
        }
        last = new CriAtomVoice(length, loop, startTimeMs, paused);
        voices.RemoveAll(v => v.IsRemoved);
        if (!last.IsError) voices.Add(last);
        return new CriAtomExPlayback(last, FadeOut);
    }

    private int FadeOut { get { return fader ? fadeOutTimeMs : 0; } }

    public void Stop() { foreach (CriAtomVoice v in voices) v.Stop(FadeOut); }
    public void Stop(bool ignoresReleaseTime) { foreach (CriAtomVoice v in voices) v.Stop(ignoresReleaseTime ? 0 : FadeOut); }
    public void Pause(bool sw) { foreach (CriAtomVoice v in voices) v.paused = sw; }

    public Status GetStatus()
    {
        if (last == null) return Status.Stop;
        if (last.IsError) return Status.Error;
        voices.RemoveAll(v => v.IsRemoved);
        if (voices.Count > 0) return voices.Exists(v => !v.IsPrep) ? Status.Playing : Status.Prep;
        return last.EndedNaturally ? Status.PlayEnd : Status.Stop;
    }

    public void Dispose()
    {
        Stop(true);
    }
}
