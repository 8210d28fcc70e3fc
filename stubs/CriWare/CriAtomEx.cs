// Stand-in for CRI ADX2 (Atom): cue sheets from ACB files that exist, players and playbacks whose status and time advance with the engine's Time; no sound device.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

public static class CriAtomEx
{
    public enum Format : uint { HCA = 3 }
    public enum SoundRendererType { Native = 1, Asr = 2 }
    public enum ResumeMode { PreparedPlayback = 2 }

    public struct CueInfo
    {
        public string name;
    }

    // Length of a cue or stream whose file gives none.
    public const long DefaultLengthMs = 3000;

    // Lengths that a stand-in sound file lists as text lines "name length_ms" (or "name=length_ms"); other contents list nothing.
    internal static List<KeyValuePair<string, long>> ReadLengths(byte[] data)
    {
        var list = new List<KeyValuePair<string, long>>();
        if (data == null) return list;
        string text;
        try { text = new UTF8Encoding(false, true).GetString(data); }
        catch (ArgumentException) { return list; }
        foreach (string line in text.Split('\n'))
        {
            string[] parts = line.Trim().Split(new[] { ' ', '\t', '=', ',' }, StringSplitOptions.RemoveEmptyEntries);
            long ms;
            if (parts.Length == 2 && long.TryParse(parts[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out ms) && ms >= 0)
                list.Add(new KeyValuePair<string, long>(parts[0], ms));
        }
        return list;
    }
}

public class CriAtomExAcb : IDisposable
{
    private readonly List<KeyValuePair<string, long>> cues;

    internal CriAtomExAcb(byte[] data) { cues = CriAtomEx.ReadLengths(data); }

    public CriAtomEx.CueInfo[] GetCueInfoList()
    {
        var list = new CriAtomEx.CueInfo[cues.Count];
        for (int i = 0; i < cues.Count; i++) list[i] = new CriAtomEx.CueInfo { name = cues[i].Key };
        return list;
    }

    // The cue's length in ms, the default when the file lists no cues, -1 when it lists others only.
    internal long GetLength(string cueName)
    {
        if (string.IsNullOrEmpty(cueName)) return -1;
        if (cues.Count == 0) return CriAtomEx.DefaultLengthMs;
        foreach (var c in cues) if (c.Key == cueName) return c.Value;
        return -1;
    }

    public void Dispose() { }
}

public class CriAtomCueSheet
{
    public CriAtomExAcb acb;
}

public static class CriAtom
{
    private static readonly Dictionary<string, CriAtomCueSheet> sheets = new Dictionary<string, CriAtomCueSheet>();

    // Loads the ACB file through the binder (or from StreamingAssets without one); the sheet is kept with a null acb when the file is missing.
    public static CriAtomCueSheet AddCueSheet(string name, string acbFile, string awbFile, CriFsBinder binder = null)
    {
        CriAtomCueSheet sheet;
        if (sheets.TryGetValue(name, out sheet) && sheet.acb != null) return sheet;
        sheet = new CriAtomCueSheet();
        byte[] data = CriFsBinder.Read(binder, acbFile);
        if (data != null) sheet.acb = new CriAtomExAcb(data);
        else CriWareErrorHandler.Report(1001, "ACB file not found " + acbFile);
        sheets[name] = sheet;
        return sheet;
    }

    public static void RemoveCueSheet(string name) { sheets.Remove(name); }

    public static CriAtomCueSheet GetCueSheet(string name)
    {
        CriAtomCueSheet sheet;
        return name != null && sheets.TryGetValue(name, out sheet) ? sheet : null;
    }

    public static CriAtomExAcb GetAcb(string cueSheetName)
    {
        CriAtomCueSheet sheet = GetCueSheet(cueSheetName);
        return sheet != null ? sheet.acb : null;
    }

    public static void SetBusAnalyzer(bool sw) { }
}

public static class CriAtomPlugin
{
    public static bool IsPaused { get; private set; }

    // Pauses or resumes every sound, as the plugin does when the application is paused.
    public static void Pause(bool pause)
    {
        CriAtomVoice.AdvanceAll();
        IsPaused = pause;
    }
}

// One sounding cue or stream: Prep on the frame it starts, then Playing until its length has been played (a loop never ends) or it is stopped.
internal sealed class CriAtomVoice
{
    private static readonly List<CriAtomVoice> live = new List<CriAtomVoice>();

    public readonly long lengthMs;
    public readonly bool loop;
    public bool paused;
    // Started by Prepare and not yet let run.
    public bool prepared;
    private readonly int startFrame;
    private double playedMs, lastClock, stopAt = double.MaxValue;
    public bool IsError { get { return lengthMs < 0; } }
    public bool EndedNaturally { get; private set; }

    private static double Clock { get { return Time.unscaledTime * 1000.0; } }

    public CriAtomVoice(long lengthMs, bool loop, long startTimeMs, bool paused)
    {
        this.lengthMs = lengthMs;
        this.loop = loop;
        this.paused = paused;
        prepared = paused;
        playedMs = Math.Max(startTimeMs, 0);
        startFrame = Time.frameCount;
        lastClock = Clock;
        if (!IsError) live.Add(this);
    }

    public static void AdvanceAll()
    {
        foreach (CriAtomVoice v in live.ToArray()) v.Advance();
    }

    private void Advance()
    {
        double now = Clock;
        if (!paused && !CriAtomPlugin.IsPaused && Time.frameCount > startFrame) playedMs += now - lastClock;
        lastClock = now;
        if (!loop && playedMs >= lengthMs) End(true);
        else if (now >= stopAt) End(false);
    }

    private void End(bool natural)
    {
        if (!live.Remove(this)) return;
        EndedNaturally = natural;
    }

    public bool IsRemoved { get { Advance(); return IsError || !live.Contains(this); } }

    public bool IsPrep { get { return !IsRemoved && Time.frameCount <= startFrame; } }

    // Played time in ms, -1 once removed.
    public long TimeMs { get { return IsRemoved ? -1 : (long)(loop && lengthMs > 0 ? playedMs % lengthMs : playedMs); } }

    public void Stop(int fadeOutMs)
    {
        if (IsRemoved) return;
        if (fadeOutMs <= 0) End(false);
        else stopAt = Math.Min(stopAt, Clock + fadeOutMs);
    }
}

public struct CriAtomExPlayback
{
    public enum Status { Prep = 0, Playing, Removed }

    private readonly CriAtomVoice voice;
    private readonly int fadeOutMs;

    internal CriAtomExPlayback(CriAtomVoice voice, int fadeOutMs)
    {
        this.voice = voice;
        this.fadeOutMs = fadeOutMs;
    }

    public Status status { get { return GetStatus(); } }

    public Status GetStatus()
    {
        if (voice == null || voice.IsRemoved) return Status.Removed;
        return voice.IsPrep ? Status.Prep : Status.Playing;
    }

    public long GetTime() { return voice == null ? -1 : voice.TimeMs; }

    public bool GetNumPlayedSamples(out long numSamples, out int samplingRate)
    {
        long ms = GetTime();
        numSamples = ms < 0 ? -1 : ms * 48;
        samplingRate = ms < 0 ? -1 : 48000;
        return ms >= 0;
    }

    public void Stop() { if (voice != null) voice.Stop(fadeOutMs); }
    public void Resume(CriAtomEx.ResumeMode mode) { if (voice != null) voice.paused = voice.prepared = false; }
}
