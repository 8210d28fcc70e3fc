/*
 * Runs the options menu, with tabbed windows for notification and effect switches, sound volume
 * and a tap sound selector. Switch states live in the OptionMenuData singleton, which is pushed
 * into the switches on enable and saved on disable or application pause. The switch, reset and
 * info handlers find their source by parsing the digits at the end of a GameObject name, so those
 * names must keep their format. The selected tap sound's master id is stored in PlayerPrefs and
 * turned into the rhythm panel's tap sound names, which the static methods can restore without
 * opening the menu.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;


using ItemSelectMain;

using Rhythm;

public class OptionMenuController : MonoBehaviour
{
	/// <summary>
	/// PlayerPrefs key that holds the selected tap sound master id.
	/// </summary>
	private static readonly string TAP_SOUND_MST_ID = "TAP_SOUND_CURRENT_MST_ID";
	/// <summary>
	/// Master id of the default list entry. It is also the fallback when no id is stored or the
	/// stored id is not found.
	/// </summary>
	private static readonly int DEFAULT_TAP_SOUND_MST_ID = 38;

	private MenuCommonDisp m_menuDisp		= null;
	private SimpleDialogCtrl m_dialog		= null;
	private MenuSoundSetting m_soundSetting	= null;
	private TabButtonManager m_tabButtonManager = null;

	/// <summary>
	/// Index 0 holds VolumeContainer and index 2 the voice selector. Tab indices map directly onto
	/// this array.
	/// </summary>
	public GameObject[] m_optionWindow;

	/// <summary>
	/// Order matters: entries 0 and 1 are the two notification flags, and entries from 2 onward are
	/// the swRhythmEffect items. The array therefore needs at least swRhythmEffect.Length + 2
	/// entries.
	/// </summary>
	public ContainerSwitchCtrl[] m_switchCtr;
	public UILabel m_labelEffectInfo;


	// ボイスリスト
	private Transform m_itemListBase;
	private UIPanel m_itemListPanel;
	private List<GameObject> m_itemContentsList;
	private UIScrollBar m_itemScrollBar;

	/// <summary>
	/// Shares indices with m_itemContentsList. Each row is named by its index, so click handlers
	/// can find the matching entry.
	/// </summary>
	private List<ITEM_INFO> voiceList = null;
	private List<ITEM_INFO> itemList = null;

	private UILabel m_labelCurVoiceName;


	private void Awake()
	{
		m_menuDisp		= GameObject.Find("MenuCommonDisp").transform.GetSafeComponent<MenuCommonDisp>();
		m_dialog		= GameObject.Find("DialogPanelSimple").transform.FindChild("Dialog").GetSafeComponent<SimpleDialogCtrl>();
		m_soundSetting	= m_optionWindow[0].transform.FindChild("VolumeContainer").GetSafeComponent<MenuSoundSetting>();

		for( int i = 0; i < m_switchCtr.Length; ++i )
		{
			// Every switch reports to OnValueChangeSwitch, which tells them apart by the parent
			// object's name.
			m_switchCtr[i].m_onChangeValueSw = new EventDelegate( this.OnValueChangeSwitch );
		}

		m_tabButtonManager = transform.FindChild("PanelTab/ContainerTabs").GetComponent<TabButtonManager>();
		m_tabButtonManager.switchEvent = new TabButtonManager.SwitchDelegate(this.OnSwitchTab);

		InitVoiceList();
	}

	private void Start()
	{
		m_menuDisp.Init(false,true,true,true);
		m_menuDisp.SetHeaderEpDisp(false);
		m_menuDisp.SetHeaderTpDisp(false);
		m_menuDisp.InitTitle(true, "オプション", true);
	}

	private void OnEnable()
	{
		// Reloads the data first so the switches show the current saved state.
		Singleton<OptionMenuData>.GetInstance().UpdateData();
		UpdateSwitch();
	}

	private void OnDisable()
	{
		Singleton<OptionMenuData>.GetInstance().SaveData();
	}

	private void OnApplicationPause(bool pauseStatus)
	{
		if( pauseStatus == true )
		{
			Singleton<OptionMenuData>.GetInstance().SaveData();
		}
	}

	private void Update()
	{
	}


	private void UpdateSwitch()
	{
		OptionMenuData data = Singleton<OptionMenuData>.GetInstance();

		m_switchCtr[0].valueSw = data.swPnoteByNotice;
		m_switchCtr[1].valueSw = data.swPnoteByApRecover;

		for( int i = 0; i < data.swRhythmEffect.Length; ++i )
		{
			int idx = i + 2;
			m_switchCtr[idx].valueSw = data.swRhythmEffect[i];
		}
	}


	private void OnSwitchTab(int index)
	{
		foreach( GameObject window in m_optionWindow )
		{
			window.gameObject.SetActive( false );
		}
		
		m_optionWindow[index].gameObject.SetActive( true );

		m_labelEffectInfo.text = "ここはミュージカルの演出設定をする画面だよ。\n【演出個別設定】の項目をタップすると詳細が出るよ。";
	}


	public void OnValueChangeSwitch()
	{
		// With no current control the sender cannot be identified, so nothing is changed.
		if( UIProgressBar.current == null )
		{
			return;	// Awake時
		}

		ContainerSwitchCtrl ctrl = UIProgressBar.current as ContainerSwitchCtrl;

		string objName = UIProgressBar.current.transform.parent.name;
		Debug.Log( "OnValueChangeSwitch:" + objName );

		OptionMenuData data = Singleton<OptionMenuData>.GetInstance();

		switch( objName )
		{
		case "SpriteSwitchBase0":
			data.swPnoteByNotice = ctrl.valueSw;
			break;
		case "SpriteSwitchBase1":
			data.swPnoteByApRecover = ctrl.valueSw;
			break;
		case "SpriteSwitchBase2":
		case "SpriteSwitchBase3":
		case "SpriteSwitchBase4":
			// The digit suffix minus 2 gives the effect index, so SpriteSwitchBase3 maps to 1. The
			// info text is updated to describe that effect.
			int infoIndex = int.Parse( objName.Substring("SpriteSwitchBase".Length) );
			infoIndex -= 2;
			OnClickInfoInternal( infoIndex );

			data.swRhythmEffect[infoIndex] = ctrl.valueSw;
			break;
		}
	}


	public void OnClickReset()
	{
		string objName = UIButtonCustom.current.transform.parent.name;
		// Parses the reset type from the parent name after "Dialog", so Dialog1 gives 1. Type 1
		// also resets the volume, and the data reset uses the type for every case.
		m_currentResetType = int.Parse( objName.Substring("Dialog".Length) );

		// The dialog callback reads m_currentResetType, which is why it is set before Open.
		m_dialog.Open(
			"設定リセットの確認",
			(m_currentResetType == 1) ?
				"以下の設定を初期値に戻します。\n"+"【通知設定】\n"+"【サウンド設定】\n\n"+"よろしいですか？" :
				"以下の設定を初期値に戻します。\n"+"【演出設定】\n\n"+"よろしいですか？",
			SimpleDialogCtrl.GetButtonPreset(SimpleDialogCtrl.PresetType.CANCEL_OK),
			false,
			new SimpleDialogCtrl.Callback(OnClickResetDialog));
	}

	private void OnClickResetDialog(int idx)
	{
		// Only button index 1 applies the reset. Any other index closes without changes.
		if( idx == 1 )
		{
			if( m_currentResetType == 1 )
			{
				m_soundSetting.ResetVolume();
			}

			// Switch
			OptionMenuData data = Singleton<OptionMenuData>.GetInstance();
			data.SetByDefault( m_currentResetType );

			// Pushes the reset values back into the switches.
			UpdateSwitch();
		}
	}
	public void OnClickRestDefault()
	{
		// Index 0 is always the default entry that InitVoiceList adds first.
		onSetVoice(0);
	}
	public void OnClickEffectOff()
	{
		// Buttons are listed cancel first, then the effect-cut action, and the callback acts only
		// on index 1.
		List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE,string>> buttons = new List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE,string>>();
		buttons.Add( new KeyValuePair<SimpleDialogCtrl.BTN_TYPE,string>(SimpleDialogCtrl.BTN_TYPE.NEGATIVE, "キャンセル") );
		buttons.Add( new KeyValuePair<SimpleDialogCtrl.BTN_TYPE,string>(SimpleDialogCtrl.BTN_TYPE.POSITIVE, "演出カット") );

		m_dialog.Open(
			"演出カット確認",
			"演出をすべてＯＦＦ(シンプル)にすることで、\nミュージカルの動作が軽くなる場合があります。\n\n" +
			"演出カットを行いますか？\n（標準状態に戻すには、全ての演出をＯＮにしてください）",
			buttons,
			false,
			new SimpleDialogCtrl.Callback(OnClickEffectOffDialog),
			null,
			new Vector2(700f,440f));
	}

	private void OnClickEffectOffDialog(int idx)
	{
		if( idx == 1 )
		{
			if( m_currentResetType == 1 )
			{
				m_soundSetting.ResetVolume();
			}

			// Switch
			OptionMenuData data = Singleton<OptionMenuData>.GetInstance();
			// Turns every effect flag off, and UpdateSwitch then shows them all as off.
			for( int i=0; i<data.swRhythmEffect.Length; ++i )
			{
				data.swRhythmEffect[i] = false;
			}

			UpdateSwitch();
		}
	}


	public void OnClickInfoFrame()
	{
		AdxSoundManager.GetInstance(true).PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_01", false);

		// Uses the same suffix parsing as the switch handler, but reads the clicked button's own
		// name.
		int idx = int.Parse( UIButton.current.name.Substring("SpriteSwitchBase".Length) );
		idx -= 2;

		OnClickInfoInternal(idx);
	}

	private void OnClickInfoInternal(int infoIndex)
	{
		switch( infoIndex )
		{
		case 0:
			m_labelEffectInfo.text = "【ソロチャレンジ演出】をOFFにすると、\nソロチャレンジが始まっても背景はいつものままになるよ。";
			break;
		case 1:
			m_labelEffectInfo.text = "【スキル発動演出】をOFFにすると、\nスキルが発動した時のカットインが表示されなくなるよ。";
			break;
		case 2:
			m_labelEffectInfo.text = "【エフェクト演出】をOFFにすると、ブラボーマーカーのSEや\nタップした時のエフェクトなどミュージカルのエフェクトがシンプルになるよ。";
			break;
		case 3:
			m_labelEffectInfo.text = "---";
			break;
		}
	}

	public void OnClickTiming()
	{
		Singleton<RhythmRamData>.GetInstance().calibrationType = 1;	// 手動にして調整する

		m_menuDisp.SetChangeMusicPlay(true);
	}


	public void InitVoiceList()
	{
		// The voice selector lives under window 2.
		Transform voice_area = m_optionWindow[2].transform.SafeFind("SelectBase");
		m_labelCurVoiceName = voice_area.SafeFind("LabelCurVoiceName").GetComponent<UILabel>();

		voiceList = new List<ITEM_INFO>();

		// The default entry is always added first, so it sits at index 0.
		ITEM_INFO default_item = new ITEM_INFO();
		default_item.name = "デフォルト";
		default_item.id = DEFAULT_TAP_SOUND_MST_ID;
		voiceList.Add(default_item);

		foreach( ItemData item in Singleton<UserStatus>.GetInstance().itemStock )
		{
			// Only owned tap sound items, meaning a count above zero, are listed, in itemStock
			// order.
			if( item.num > 0 && item.type == ItemData.TYPE.TAP_SOUND )
			{
				ITEM_INFO info = new ITEM_INFO();
				info.name = item.name;
				info.id = item.mstId;
				voiceList.Add(info);
			}
		}

		// リスト初期化
		m_itemListBase = voice_area.SafeFind("ItemListBase");
		m_itemListBase.gameObject.SetActive(true);

		m_itemListPanel = m_itemListBase.SafeFind("ListPanel").GetSafeComponent<UIPanel>();
		Transform itembase_tmp = m_itemListPanel.transform.SafeFind("ItemBase");

		m_itemContentsList = new List<GameObject>();
		for( int i = 0; i < voiceList.Count; i++ )
		{
			// Each row is cloned from the ItemBase template and spaced 90 units down. Row 2, for
			// example, sits 180 below the template.
			GameObject content_tmp = (GameObject)GameObject.Instantiate(itembase_tmp.gameObject);
			content_tmp.SetActive(true);
			content_tmp.transform.parent = m_itemListPanel.transform;
			content_tmp.transform.localScale = Vector3.one;
			content_tmp.transform.localPosition = itembase_tmp.localPosition + new Vector3(0, -(90f * i), 0);
			// The row is named by its index, which the click handlers parse back out.
			content_tmp.name = i.ToString();

			content_tmp.transform.SafeFind("LabelName").GetSafeComponent<UILabel>().text = voiceList[i].name;
			content_tmp.transform.SafeFind("BtnVoice").GetSafeComponent<UIButton>().onClick.Add(new EventDelegate(onClickVoiceItem));
			content_tmp.transform.SafeFind("BtnPlay").GetComponent<UIButton>().onClick.Add(new EventDelegate(onClickPlayVoice));

			content_tmp.SetActive(true);
			m_itemContentsList.Add(content_tmp);
		}

		int mstId = PlayerPrefs.GetInt(TAP_SOUND_MST_ID, DEFAULT_TAP_SOUND_MST_ID);
		int index = voiceList.FindIndex((ITEM_INFO voice) => {
			return voice.id == mstId;
		});
		// When the saved id is not among the listed items, the default entry at index 0 is
		// selected.
		if (index == -1) {
			index = 0;
		}
		// onSetVoice also writes the id back to PlayerPrefs, so an unlisted saved id is replaced
		// by the default one.
		onSetVoice(index);

		m_itemScrollBar = voice_area.SafeFind("GUIPanel/ItemScrollBar").GetSafeComponent<UIScrollBar>();
		m_itemScrollBar.value = 0;
	}

	private void onClickVoiceItem()
	{
		Singleton<ValreTo>.GetInstance().PlaySE("yt_01", AdxSoundManager.CueSheetType.COMMON_SE);

		string itemName = UIButton.current.transform.parent.name;
		int idx = int.Parse( itemName );
		Dorbetor.Log.d("#####################" + idx.ToString());

		onSetVoice(idx);
	}

	private void onClickPlayVoice()
	{
		string itemName = UIButton.current.transform.parent.name;
		int idx = int.Parse( itemName );
		int mstId = voiceList[idx].id;

		var soundType = AdxSoundManager.CueSheetType.COMMON_SE;
		// The default sound plays from the common SE cue sheet and every other sound from the NOTE
		// cue sheet. Both use a cue name built from the master id.
		if (mstId != DEFAULT_TAP_SOUND_MST_ID) {
			soundType = AdxSoundManager.CueSheetType.NOTE;
		}
		Singleton<ValreTo>.GetInstance().PlaySE("yt_" + mstId.ToString(), soundType);
	}

	/// <summary>
	/// Clears every selection frame, marks the chosen row and shows its name. It then stores the
	/// row's master id and applies it as the tap sound. An index past the end of the list falls
	/// back to 0.
	/// </summary>
	private void onSetVoice(int index)
	{
		for( int i=0; i<m_itemContentsList.Count; ++i )
		{
			m_itemContentsList[i].transform.SafeFind("SelectFrame").gameObject.SetActive(false);
		}

		// リストになかったらデフォルト
		if( index >= m_itemContentsList.Count )
		{
			index = 0;
		}
		m_itemContentsList[index].transform.SafeFind("SelectFrame").gameObject.SetActive(true);

		m_labelCurVoiceName.text = m_itemContentsList[index].transform.SafeFind("LabelName").GetComponent<UILabel>().text;

		int mstId = voiceList[index].id;
		PlayerPrefs.SetInt(TAP_SOUND_MST_ID, mstId);

		SetTapSound(mstId, mstId == DEFAULT_TAP_SOUND_MST_ID);
	}

	/// <summary>
	/// Builds the three tap SE names. A non-default id uses its own cue plus an _a variant, so id
	/// 50 gives yt_40, yt_50 and yt_50_a. The default uses a fixed set.
	/// </summary>
	private static void SetTapSound(int id, bool isDefault = false)
	{
		if (!isDefault) {
			RhythmPanelController.TapSeName = new string[] {
				"yt_40", "yt_" + id.ToString(), "yt_" + id.ToString() + "_a"};
		} else {
			RhythmPanelController.TapSeName = new string[] {
				"yt_40", "yt_38", "yt_93"};
		}
		
	}

	/// <summary>
	/// Applies the saved tap sound without opening the menu. It checks only that the id exists in
	/// the asset master and uses the default id otherwise.
	/// </summary>
	public static void RestoreTapSound()
	{
		// マスタに限定して確認する。
		int mstId = PlayerPrefs.GetInt(TAP_SOUND_MST_ID, DEFAULT_TAP_SOUND_MST_ID);
		MasterData.AssetMst mst = Singleton<MasterStatus>.GetInstance().GetAssetMst(mstId);
		if (mst == null) {
			mstId = DEFAULT_TAP_SOUND_MST_ID;
		}

		bool isDefault = (mstId == DEFAULT_TAP_SOUND_MST_ID);
		SetTapSound(mstId, isDefault);
	}

	/// <summary>
	/// Runs the same master check as RestoreTapSound and returns the id that would be applied.
	/// </summary>
	public static int CurrentTapSoundId() {
		int mstId = PlayerPrefs.GetInt(TAP_SOUND_MST_ID, DEFAULT_TAP_SOUND_MST_ID);
		MasterData.AssetMst mst = Singleton<MasterStatus>.GetInstance().GetAssetMst(mstId);
		if (mst == null) {
			mstId = DEFAULT_TAP_SOUND_MST_ID;
		}
		return mstId;
	}

	public static void ClearTapSound()
	{
		// Once the key is removed, later reads return the default id.
		PlayerPrefs.DeleteKey(TAP_SOUND_MST_ID);
	}

	/// <summary>
	/// OnClickReset sets this value, and the dialog callbacks read it.
	/// </summary>
	private int m_currentResetType;
	
}
