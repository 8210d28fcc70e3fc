/*
 * Shows main-quest achievement dialogs one list entry at a time, each with its cleared goal,
 * reward icon and text, and the next goal. OpenDialog activates the object and fills the first
 * entry. The decide button scales the dialog out, and OnFinishedScale then either shows the next
 * entry or hides the dialog and runs m_finishCallback with REFRESH. CloseDialog ends in
 * m_closeDialogCallback instead. OnClickBtnRefresh and OnClickBtnMoveDrama only set m_finishType,
 * which the callback reads, and run m_finishCallback.
 */
using UnityEngine;
using System.Collections.Generic;

public class MainQuestClearDialogController : MonoBehaviour
{
	//----------------------------------------------------

	private UILabel  m_clearMsgLabel;
	private UILabel  m_nextMsgLabel;
	private UILabel  m_itemLabel;
	private UITexture  m_itemTexture;
	private GameObject m_itemTextureLd;

	private UISprite m_itemOptionSprite;
	/// <summary>
	/// Index 0 is the decide button, 1 is close and 2 is move-to-drama; OpenDialogInternal hides
	/// all three, then shows those the reward type needs.
	/// </summary>
	private GameObject[] m_button = new GameObject[3];

	private Transform m_dialogTransform;
	private TweenScale m_tweenScale;

	[SerializeField]
	public MenuCommonDisp  m_menuCommonDisp;

	//----------------------------------------------------

	List<PlayerData.MainQuestInfo> m_mainQuestInfoList;
	/// <summary>
	/// Position in m_mainQuestInfoList of the entry on screen; OnFinishedScale advances it.
	/// </summary>
	int m_dispIndex;

	public  EventDelegate m_finishCallback;
	public  MainQuestClearDialogController.FinishType m_finishType;
	public  EventDelegate m_closeDialogCallback;
	private bool m_bOpenDialog = false;

	//----------------------------------------------------

	public enum FinishType
	{
		CLOSE,
		REFRESH, //演目一覧へ
		DRAMA,   //ドラマ画面へ
		CONFIRM, //ドラマ画面へ　途中再生確認させる
	}

	//----------------------------------------------------

	void Awake()
	{
		m_clearMsgLabel = transform.SafeFind("Dialog/SpriteClearMsgBase/Label").GetComponent<UILabel>();
		m_nextMsgLabel  = transform.SafeFind("Dialog/SpriteNextMsgBase/Label").GetComponent<UILabel>();

		m_itemLabel = transform.SafeFind("Dialog/ItemData/Item_0/background/Name").GetComponent<UILabel>();

		m_itemTexture   = transform.SafeFind("Dialog/ItemData/Item_0/Image").GetComponent<UITexture>();
        m_itemTextureLd = transform.SafeFind("Dialog/ItemData/Item_0/ImageLd").gameObject;

        m_itemOptionSprite  = transform.SafeFind("Dialog/ItemData/Item_0/Option").GetComponent<UISprite>();

        m_button[0]  = transform.SafeFind("Dialog/BtnDecide").gameObject;
        m_button[1]  = transform.SafeFind("Dialog/BtnClose").gameObject;
        m_button[2]  = transform.SafeFind("Dialog/BtnMoveDrama").gameObject;

		m_dialogTransform = transform.SafeFind("Dialog");
		m_tweenScale  = m_dialogTransform.GetSafeComponent<TweenScale>();

		// OpenDialog sets the flag before activating an object that has never been active, and
		// that activation runs Awake; without this check Awake would hide the dialog being opened.
		if(m_bOpenDialog == false){
			gameObject.SetActive(false);
		}
	}

	void Start()
	{
	}

	void Update()
	{
	}

	//----------------------------------------------------

	/**
	 * 目標達成ダイアログを開く
	 */
	public void OpenDialog(List<PlayerData.MainQuestInfo> info)
	{
		if(gameObject.activeSelf) return;

		m_mainQuestInfoList = info;
		m_dispIndex = 0;

		m_bOpenDialog = true;//事前処理が終わっていない状態で閉じないための対策

		// Activating first lets Awake cache the labels and tween that OpenDialogInternal uses.
		gameObject.SetActive(true);
		OpenDialogInternal();
	}

	public void CloseDialog()
	{
		if (gameObject.activeSelf == false) { return; }

		// Clearing drops any OnFinishedScale queued by the decide button, so this scale-out ends
		// only in the close path.
		m_tweenScale.onFinished.Clear();
		
		EventDelegate deleParam = new EventDelegate();
		deleParam.Set(this , "OnFinishedScaleForClose");
		// The true argument adds the handler as one-shot, so it runs once and is removed.
		EventDelegate.Add(m_tweenScale.onFinished, deleParam, true);
		
		m_tweenScale.PlayReverse();
	}

	public void ItemTexLoaded(UITexture _tex){
		_tex.gameObject.SetActive(true);
		m_itemTextureLd.SetActive(false);
	}
	//----------------------------------------------------

	void OpenDialogInternal()
	{
		// Clears handlers left from the previous scale-out so the opening tween doesn't run them.
		m_tweenScale.onFinished.Clear();
		m_tweenScale.PlayForward();

		PlayerData.MainQuestInfo info = m_mainQuestInfoList[m_dispIndex];

		// 達成演目
		m_clearMsgLabel.text = "[EC559C]" + info.termsText.Replace("[br]","\n") + Utility.ColorDefaultTextStr + "を達成しました！";
		
		// 獲得報酬
		m_itemLabel.text = "[EC559C]" + info.rewardText;

		foreach(GameObject button in m_button)
		{
			button.SetActive(false);
		}

		// With a MenuCommonDisp assigned, a drama reward shows the close and move-to-drama buttons
		// instead of decide.
		bool isMenuCommon = (m_menuCommonDisp != null);

		switch(info.rewardType)
		{
		case PlayerData.MainQuestInfo.RewardType.UNLOCK_DORAMA:
			// Each branch shows the loading image until TextureAssetCallBack calls ItemTexLoaded,
			// which swaps in the texture.
			m_itemTexture.gameObject.SetActive(false);
			m_itemTextureLd.SetActive(true);
			new TextureAssetCallBack( ref m_itemTexture , "item_drama" , ItemTexLoaded );
			m_itemLabel.text += Utility.ColorDefaultTextStr + "が開放されました！";
			m_itemOptionSprite.spriteName = "achieve_icon_unlock";

			m_button[0].SetActive(isMenuCommon == false);
			m_button[1].SetActive(isMenuCommon);
			m_button[2].SetActive(isMenuCommon);
			break;

		case PlayerData.MainQuestInfo.RewardType.UNLOCK_PERFORM_PUBLICLY:
			m_itemTexture.gameObject.SetActive(false);
			m_itemTextureLd.SetActive(true);
			new TextureAssetCallBack( ref m_itemTexture , "item_music" , ItemTexLoaded );
			m_itemLabel.text += Utility.ColorDefaultTextStr + "が開放されました！";
			m_itemOptionSprite.spriteName = "achieve_icon_unlock";

			m_button[0].SetActive(true);

			// Stores the reward id as the musical to play.
			Rhythm.RhythmRamData.GetInstance().playMusicalId = info.rewardItemID;

			break;

		default:
			AssetData.Asset asset = new AssetData.Asset();
			asset.assetId 		= info.rewardItemID;
			// Only the id and type are filled; fileIconS supplies the icon file name for the
			// texture load.
			asset.assetType 	= 1;
			m_itemTexture.gameObject.SetActive(false);
			m_itemTextureLd.SetActive(true);
			new TextureAssetCallBack( ref m_itemTexture , asset.fileIconS , ItemTexLoaded );
			m_itemLabel.text += Utility.ColorDefaultTextStr + "を入手しました！";
			m_itemOptionSprite.spriteName = "achieve_icon_get";

			m_button[0].SetActive(true);
			break;
		}
		
		// The list must hold an element after the current one; a null there selects the
		// all-cleared message, as the trailing null in GetDummy does.
		if(m_mainQuestInfoList[m_dispIndex + 1] != null)
		{
			PlayerData.MainQuestInfo nextInfo = m_mainQuestInfoList[m_dispIndex + 1];
			m_nextMsgLabel.text = Utility.ColorDefaultTextStr + "次の目標は[EC559C]" + nextInfo.termsText.Replace("[br]","\n") + Utility.ColorDefaultTextStr + "です。";
		}
		else
		{
			// 全達成
			m_nextMsgLabel.text = Utility.ColorDefaultTextStr + "全ての目標を達成したよ！\n次の目標が追加されるまで待っててね。";
		}
		
		// 確定演出
		AdxSoundManager.GetInstance().PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_37", false);
	}

	//----------------------------------------------------

	public void OnClickBtnDecide()
	{
		EventDelegate deleParam = new EventDelegate();
		deleParam.Set(this , "OnFinishedScale");
		// One-shot handler: once the scale-out ends, OnFinishedScale shows the next entry or
		// closes.
		EventDelegate.Add(m_tweenScale.onFinished, deleParam, true);

		m_tweenScale.PlayReverse();
	}

	public void OnClickBtnRefresh()
	{
		if(m_finishCallback != null)
		{
			m_finishType = FinishType.REFRESH;
			m_finishCallback.Execute();
		}

	}

	public void OnClickBtnMoveDrama()
	{
		if(m_finishCallback != null)
		{
			// Saved main-story data selects CONFIRM; otherwise DRAMA.
			if(Rhythm.RhythmRamData.GetInstance().m_mainStoryOldData != null){
				m_finishType= FinishType.CONFIRM;
			}
			else{
				m_finishType= FinishType.DRAMA;
			}
			
			m_finishCallback.Execute();
		}
	}

	//----------------------------------------------------
	
	
	public void OnFinishedScale()
	{
		m_dispIndex++;

		// The last element is never shown. With GetDummy's four entries (three and a null),
		// indexes 1 and 2 reopen the dialog; at 3 the check 3 > 3 fails, so the dialog hides and
		// reports REFRESH.
		if(m_mainQuestInfoList.Count - 1 > m_dispIndex)
		{
			OpenDialogInternal();
		}
		else
		{
			gameObject.SetActive(false);

			if(m_finishCallback != null)
			{
				m_finishType = FinishType.REFRESH;
				m_finishCallback.Execute();
			}
		}
	}

	//----------------------------------------------------

	public void OnFinishedScaleForClose()
	{
		gameObject.SetActive(false);
		
		if (m_closeDialogCallback != null)
		{
			m_closeDialogCallback.Execute();
		}
	}
	
	public void SetCloseCallback( EventDelegate.Callback callback_ ){
		
		m_closeDialogCallback = new EventDelegate ();
		// Keeps only the target and method name, replacing any earlier callback.
		m_closeDialogCallback.Set ( callback_.Target as MonoBehaviour , callback_.Method.Name );
	}

	//----------------------------------------------------

	public void OpenTest()
	{
		// Test entry point that runs the normal open path on GetDummy's list.
		OpenDialog(GetDummy());
	}

	public static List<PlayerData.MainQuestInfo> GetDummy()
	{
		List<PlayerData.MainQuestInfo> tets = new List<PlayerData.MainQuestInfo>();
		tets.Add(new PlayerData.MainQuestInfo());
		tets.Add(new PlayerData.MainQuestInfo());
		tets.Add(new PlayerData.MainQuestInfo());
		// The trailing null ends the list for the next-goal check and is never displayed.
		tets.Add(null);

		tets[2].termsText				= "あああああ" ;
		tets[2].rewardText				= "新しいドラマ" ;
		tets[2].rewardType				= PlayerData.MainQuestInfo.RewardType.UNLOCK_DORAMA ;
		tets[2].rewardItemID			= 200412 ;
		
		tets[1].termsText				= "メインドラマ3章1幕の閲覧" ;
		tets[1].rewardText				= "新しい演目" ;
		tets[1].rewardType				= PlayerData.MainQuestInfo.RewardType.UNLOCK_PERFORM_PUBLICLY ;
		tets[1].rewardItemID			= 200412 ;
		
		tets[0].termsText				= "演目AAAA「NORMAL」Part AのDランク以上クリア" ;
		tets[0].rewardText				= "交換チケット" ;
		tets[0].rewardType				= PlayerData.MainQuestInfo.RewardType.PRESENT_ASSET_ITEM ;
		tets[0].rewardItemID			= 401 ;

		return tets;
	}
	
}
