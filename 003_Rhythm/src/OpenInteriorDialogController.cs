/*
 * Shows a dialog listing up to five unlocked interior items, each slot holding a frame sprite, an
 * icon texture and a name label. OpenDialog matches each requested theater avatar id against the
 * user's avatar list, fills a slot for each match, hides slots past the list's end, then scales
 * the dialog in. OnClickBtnDecide scales it out, and OnFinishedScale hides it and runs
 * m_finishCallback.
 */
using UnityEngine;
using System.Collections.Generic;

public class OpenInteriorDialogController : MonoBehaviour
{
	//----------------------------------------------------

	private UILabel  m_subTitleLabel;

	/// <summary>
	/// Number of slots; list entries beyond this count are not shown.
	/// </summary>
	static readonly int MAX_DISP_INTERIOR_NUM = 5;
	private class PanelInterior
	{
		public UISprite[] m_SpriteInteriorReward = new UISprite[MAX_DISP_INTERIOR_NUM];
		public UITexture[] m_TextureReward = new UITexture[MAX_DISP_INTERIOR_NUM];
		public UILabel[]  m_LabelInfo = new UILabel[MAX_DISP_INTERIOR_NUM];

		/// <summary>
		/// Each slot's children sit under SpriteInteriorRewardN, indexed 0 to 4 to match the
		/// arrays.
		/// </summary>
		public PanelInterior(Transform tr){
			m_SpriteInteriorReward[0] = tr.FindChild("SpriteInteriorReward0").GetComponent<UISprite>();
			m_SpriteInteriorReward[1] = tr.FindChild("SpriteInteriorReward1").GetComponent<UISprite>();
			m_SpriteInteriorReward[2] = tr.FindChild("SpriteInteriorReward2").GetComponent<UISprite>();
			m_SpriteInteriorReward[3] = tr.FindChild("SpriteInteriorReward3").GetComponent<UISprite>();
			m_SpriteInteriorReward[4] = tr.FindChild("SpriteInteriorReward4").GetComponent<UISprite>();
			m_TextureReward[0] = tr.FindChild("SpriteInteriorReward0/TextureReward").GetComponent<UITexture>();
			m_TextureReward[1] = tr.FindChild("SpriteInteriorReward1/TextureReward").GetComponent<UITexture>();
			m_TextureReward[2] = tr.FindChild("SpriteInteriorReward2/TextureReward").GetComponent<UITexture>();
			m_TextureReward[3] = tr.FindChild("SpriteInteriorReward3/TextureReward").GetComponent<UITexture>();
			m_TextureReward[4] = tr.FindChild("SpriteInteriorReward4/TextureReward").GetComponent<UITexture>();
			m_LabelInfo[0] = tr.FindChild("SpriteInteriorReward0/LabelInfo").GetComponent<UILabel>();
			m_LabelInfo[1] = tr.FindChild("SpriteInteriorReward1/LabelInfo").GetComponent<UILabel>();
			m_LabelInfo[2] = tr.FindChild("SpriteInteriorReward2/LabelInfo").GetComponent<UILabel>();
			m_LabelInfo[3] = tr.FindChild("SpriteInteriorReward3/LabelInfo").GetComponent<UILabel>();
			m_LabelInfo[4] = tr.FindChild("SpriteInteriorReward4/LabelInfo").GetComponent<UILabel>();
		}
	};
	private PanelInterior m_panelInterior;

	private Transform m_dialogTransform;
	private TweenScale m_tweenScale;

	public  EventDelegate m_finishCallback;

	//----------------------------------------------------

	void Awake()
	{
		m_subTitleLabel = transform.SafeFind("Dialog/LabelMsg").GetComponent<UILabel>();

		m_panelInterior = new PanelInterior(transform.SafeFind("Dialog/ItemData"));
		m_dialogTransform = transform.SafeFind("Dialog");
		m_tweenScale  = m_dialogTransform.GetSafeComponent<TweenScale>();

		// Starts hidden; OpenDialog needs the fields set here, so the object must have been active
		// once before OpenDialog is called.
		gameObject.SetActive(false);
	}

	void Start()
	{
	}

	void Update()
	{
	}

	//----------------------------------------------------

	public void OpenDialog( string message, List<MusicalData.TheaterAvatarInfo> interiorList)
	{
		if(gameObject.activeSelf) return;
		
		m_subTitleLabel.text = message;
		
		bool found = false;
		List<AvatarData> avatarList = Singleton<UserStatus>.GetInstance().allAvatarList;
		for(int i = 0; i < MAX_DISP_INTERIOR_NUM; ++i)
		{
			if(i < interiorList.Count){
				
				AvatarData info = avatarList.Find((AvatarData item) => {
					return item.id == interiorList[i].theaterAvatarMstID;
				});

				// An id missing from the user's list skips its slot without changing that slot's
				// visibility.
				if(info == null){
					//ないインテリアは無視
					continue;
				}
				
				m_panelInterior.m_SpriteInteriorReward[i].gameObject.SetActive(true);
				m_panelInterior.m_LabelInfo[i].text = info.name;
				// Loads icon_ plus the asset name into the slot's texture with no completion
				// callback.
				new TextureAssetCallBack( ref m_panelInterior.m_TextureReward[i] , "icon_" + info.assetName , null );
				found = true;
			}
			else{
				// Slots past the list's end are hidden; for example, three entries hide slots 3
				// and 4.
				m_panelInterior.m_SpriteInteriorReward[i].gameObject.SetActive(false);
			}
		}

		// Only logs when no entry matched; the dialog still opens.
		if(found == false){
			Debug.LogError("Error:無効なインテリア");
		}
		
		// Clears finish handlers from earlier use so scaling in runs none of them.
		m_tweenScale.onFinished.Clear();
		m_tweenScale.PlayForward();
		
		gameObject.SetActive(true);
		
		// 確定演出
		AdxSoundManager.GetInstance().PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_37", false);
	}

	//----------------------------------------------------

	public void OnClickBtnDecide()
	{
		EventDelegate deleParam = new EventDelegate();
		deleParam.Set(this , "OnFinishedScale");
		// One-shot handler, run when scaling out ends.
		EventDelegate.Add(m_tweenScale.onFinished, deleParam, true);

		m_tweenScale.PlayReverse();
	}

	//----------------------------------------------------
	
	public void OnFinishedScale()
	{
		// Stops the tween and hides the dialog before the callback runs, so a callback that
		// reopens the dialog passes OpenDialog's active check.
		m_tweenScale.enabled = false;
		gameObject.SetActive(false);

		if(m_finishCallback != null)
		{
			m_finishCallback.Execute();
		}
		
	}

	//----------------------------------------------------

	public void OpenTest()
	{
		List<MusicalData.TheaterAvatarInfo> list = new List<MusicalData.TheaterAvatarInfo>();
		// Takes ids from fixed MstTable rows for a test run of OpenDialog.
		list.Add( new MusicalData.TheaterAvatarInfo(NoHostAvatarData.MstTable[1].id,MusicalData.TheaterAvatarInfo.UNLOCK_TYPE.FULL_COMBO));
		list.Add( new MusicalData.TheaterAvatarInfo(NoHostAvatarData.MstTable[2].id,MusicalData.TheaterAvatarInfo.UNLOCK_TYPE.FULL_COMBO));
		list.Add( new MusicalData.TheaterAvatarInfo(NoHostAvatarData.MstTable[7].id,MusicalData.TheaterAvatarInfo.UNLOCK_TYPE.FULL_COMBO));

		OpenDialog("フルコンボを達成したので\n新しいインテリアが開放されました！" ,list);
	}
}
