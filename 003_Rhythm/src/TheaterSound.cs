using System.Collections;
using UnityEngine;

/// <summary>
/// Sounds of the theatre screens, named by label: sound effects, the theatre BGM and the idols'
/// voices, played through the ADX sound manager.
/// </summary>
public class TheaterSound : MonoSingleton<TheaterSound>
{
	public enum SE_LABEL
	{
		CMN_TAP,
		CMN_DECIDE,
		CMN_HEAL,
		CMN_BANNER_SLIDE,
		SET_AVATOR,
		SET_AVATOR_INTERIOR,
		BUY_AVATOR,
		TAP_DOOR,
		CLOSE_DOOR,
		EFC_CHEER,
	}

	public enum BGM_LABEL
	{
		HOME,
	}

	/// <summary>
	/// Cue of each SE_LABEL, in its order.
	/// </summary>
	private static readonly string[] SE_CUE =
	{
		"yt_01", "yt_02", "th_cmn_heal", "th_cmn_banner_slide", "th_set_avator", "th_set_avator_interior",
		"th_buy_avator", "th_tap_door", "th_close_door", "th_efc_cheer",
	};

	private static readonly string[] BGM_CUE = { "bgm_home01" };

	/// <summary>
	/// _isStopBefore stops the sound effects still playing first.
	/// </summary>
	public void PlaySE(SE_LABEL _label, bool _isLoop = false, bool _isStopBefore = false)
	{
		if (_isStopBefore)
		{
			AdxSoundManager.GetInstance(true).Stop(AdxSoundManager.CueSheetType.COMMON_SE);
		}
		Singleton<ValreTo>.GetInstance().PlaySE(SE_CUE[(int)_label], AdxSoundManager.CueSheetType.COMMON_SE, _isLoop);
	}

	/// <summary>
	/// Restarts the BGM even when it is the one playing.
	/// </summary>
	public void PlayBGMStrong(BGM_LABEL _label)
	{
		Singleton<ValreTo>.GetInstance().PlayBGMStrong(BGM_CUE[(int)_label]);
	}

	/// <summary>
	/// Plays the voice cue after the given number of frames.
	/// </summary>
	public void PlayVoiceWait(string _voice, int _waitFrame, bool _isLoop)
	{
		StartCoroutine(PlayVoiceAfter(_voice, _waitFrame, _isLoop));
	}

	private IEnumerator PlayVoiceAfter(string _voice, int _waitFrame, bool _isLoop)
	{
		for (int i = 0; i < _waitFrame; i++)
		{
			yield return null;
		}
		if (AdxSoundManager.GetInstance(true).IsReady)
		{
			AdxSoundManager.GetInstance(true).PlayAdx(AdxSoundManager.CueSheetType.VOICE, _voice, _isLoop);
		}
	}
}
