/*
 * Links the BGM, SE and voice volume sliders and mute toggles to AdxSoundManager. Every enable
 * copies the manager's current values into the UI and registers onChange handlers by method name.
 * ResetVolume restores the defaults and runs the same sync again. OnClickTestSound plays a sample
 * sound chosen by the parent's name.
 */
using UnityEngine;

public class MenuSoundSetting : MonoBehaviour {
	public UISlider SliderBGM;
	public UISlider SliderSE;
	public UISlider SliderVoice;

	public UIToggle ToggleBGM;
	public UIToggle ToggleSE;
	public UIToggle ToggleVoice;

	private void OnEnable () {
		// ゲーム内で上げ下げするかもしれないので毎回更新する
		UpdateGui();
	}

	// 音量をUIに
	private void UpdateGui() {
		AdxSoundManager instance = AdxSoundManager.GetInstance();
		EventDelegate itemDel = new EventDelegate();

		// BGM
		SliderBGM.value = instance.m_volumeBGM;
		itemDel.Set(instance, "SetVolumeUISliderBGM"); // onChangeで反映するように設定
		EventDelegate.Add(SliderBGM.onChange, itemDel);

		ToggleBGM.value = instance.m_muteBGM;
		itemDel = new EventDelegate();
		itemDel.Set(instance, "SetMuteUIToggleBGM"); // onChangeで反映するように設定
		EventDelegate.Add(ToggleBGM.onChange, itemDel);

		// SE
		itemDel = new EventDelegate();
		SliderSE.value = instance.m_volumeSE;
		itemDel.Set(instance, "SetVolumeUISliderSE"); // onChangeで反映するように設定
		EventDelegate.Add(SliderSE.onChange, itemDel);

		ToggleSE.value = instance.m_muteSE;
		itemDel = new EventDelegate();
		itemDel.Set(instance, "SetMuteUIToggleSE"); // onChangeで反映するように設定
		EventDelegate.Add(ToggleSE.onChange, itemDel);

		// Voice
		itemDel = new EventDelegate();
		SliderVoice.value = instance.m_volumeVoice;
		itemDel.Set(instance, "SetVolumeUISliderVoice"); // onChangeで反映するように設定
		EventDelegate.Add(SliderVoice.onChange, itemDel);

		ToggleVoice.value = instance.m_muteVoice;
		itemDel = new EventDelegate();
		itemDel.Set(instance, "SetMuteUIToggleVoice"); // onChangeで反映するように設定
		EventDelegate.Add(ToggleVoice.onChange, itemDel);

		// Random.Range with int arguments excludes the maximum, so the test voice uses a chara id
		// from 1 to 7.
		voiceCharaId = Random.Range(1, 8);
	}

	// テスト再生
	private int voiceCharaId = 1;
	public void OnClickTestSound(){
		// Reads the number after "ScrollBar" in the parent's name. For example, "ScrollBar2" gives
		// 2 and plays a voice. A suffix that is not a number throws FormatException, and numbers
		// other than 1 or 2 do nothing.
		int i = int.Parse((UIButtonCustom.current.transform.parent.name).Substring(("ScrollBar").Length));

		switch (i) {
		case 1:
			AdxSoundManager.GetInstance().PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_38");
			break;
		case 2:
			// Stops the current voice first so that repeated taps do not overlap.
			AdxSoundManager.GetInstance().Stop(AdxSoundManager.CueSheetType.VOICE);
			AdxSoundManager.GetInstance().PlayVoice(voiceCharaId, 1 , "sv_" );
			break;
		}
	}

	private void OnDisable() {
	}

	// 初期化の操作をしたとき
	public void ResetVolume() {
		AdxSoundManager instance = AdxSoundManager.GetInstance();
		instance.SetVolumeByDefault();
        
		// GUIも戻す
		UpdateGui();
	}
}
