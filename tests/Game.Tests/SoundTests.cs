// The sound debug scenes, each played as a developer plays one scene in the editor, against the server stand-in: SoundTest's
// BGM sample, SoundTest2's archive list (one downloaded, bound, its cues listed and played) and VoiceTest's typed archive and
// cue base; the CRI stand-in's playback runs for its cue's length, then ends.
using System;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class SoundTests : IDisposable
{
    readonly GameServer.Server server = GameServer.Server.Start(0);
    readonly Action<string> onLoad;

    public SoundTests()
    {
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "soundtests-" + Guid.NewGuid().ToString("N"));
        PreviewLabs.PlayerPrefs.DeleteAll();
        Engine.Reset();
        Boot.Reboot();
        Boot.ip_addr = Boot.final_ip_addr;
        Engine.TimeStep = 0.02f;
        onLoad = scene => Scenes.AddController(scene, server.Port);
        Engine.SceneLoaded += onLoad;
    }

    public void Dispose()
    {
        Engine.SceneLoaded -= onLoad;
        Engine.Reset();
        server.Dispose();
    }

    static string Screen => string.Join("\n", SceneHost.Screen());
    static void Frame() { Engine.RunFrame(); Thread.Sleep(1); }

    // Each tap once the scene is ready; a tap ending in "=> text" repeats (a list shown only once its archive is bound) until the screen shows that text.
    static void Play(string scene, params string[] taps)
    {
        Application.LoadLevel(scene);
        foreach (string tap in taps)
        {
            string[] until = tap.Split(" => ");
            Assert.True(SceneHost.RunUntilReady(scene, () => true, Frame, 60), "not ready: " + scene);
            Assert.True(Scenes.RunUntil(() => SceneHost.Tap(until[0], Frame) == null && (until.Length == 1 || Screen.Contains(until[1]))), tap + "\n" + Screen);
        }
    }

    // The playing source runs for its cue's length (the archive's SoloVoice<id> cue lasts 4 s, its _end cue 1.5 s), then ends.
    static void PlaysFor(CriAtomSource source, float seconds)
    {
        Assert.True(Scenes.RunUntil(() => source.status == CriAtomSource.Status.Playing, 1));
        for (float end = Time.unscaledTime + seconds - 0.2f; Time.unscaledTime < end;) Frame();
        Assert.Equal(CriAtomSource.Status.Playing, source.status);
        Assert.True(Scenes.RunUntil(() => source.status == CriAtomSource.Status.PlayEnd, 5));
    }

    [Fact]
    public void SoundTestsPlayTheirSamples_AndADownloadedArchivesCues_ForTheirLengths()
    {
        Play("SoundTest", "SoundTest:SoundTestController.OnClickTest");
        Assert.Equal("bgm_drama_basic01", AdxSoundManager.GetInstance().GetCurrentBgmName());
        Assert.True(Scenes.RunUntil(() => AdxSoundManager.GetInstance().CriAtomSourceBGM.status == CriAtomSource.Status.Playing, 5));

        Play("SoundTest2", "SoundTest2:m_FileSelectListGrid/5/UIButton.OnClick", "SoundTest2:SoundTest2Controller.OnClickSettingCpk",
            "SoundTest2:SoundTest2Controller.OnClickDispSeList => m_currentSeLabel: label \"SoloVoice601_000-SoloVoice601\"", "SoundTest2:SoundTest2Controller.OnClickPlay");
        Assert.Contains("m_FileSelectListGrid/6/Label: label \"SoloVoice701_000\"", Screen);
        Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "SoloVoice601_000.cpk")));
        PlaysFor(((SoundTest2Controller)UnityEngine.Object.FindObjectOfType(typeof(SoundTest2Controller))).m_CriAtomSource, 4f);

        Play("VoiceTest", "VoiceTest:m_inputCpk/UIInput.set_value=SoloVoice701_000", "VoiceTest:m_inputAwb/UIInput.set_value=SoloVoice701",
            "VoiceTest:VoiceTestController.OnClickSettingCpk", "VoiceTest:VoiceTestController.OnClickDispSeList => m_currentSeLabel: label \"SoloVoice701_000-SoloVoice701\"",
            "VoiceTest:VoiceTestController.OnClickCursorR");
        Assert.Contains("m_currentSeLabel: label \"SoloVoice701_000-SoloVoice701_end\"", Screen);
        PlaysFor(((VoiceTestController)UnityEngine.Object.FindObjectOfType(typeof(VoiceTestController))).m_CriAtomSource, 1.5f);
    }
}
