/*
 * Shows a dialog announcing that a difficulty of a musical was unlocked, with its title, rank name
 * and jacket image, and scales it in with a sound. The decide button scales it out, and
 * OnFinishedScale hides it and runs m_finishCallback.
 */
using UnityEngine;

public class OpenMusicalDialogController : MonoBehaviour
{
	//----------------------------------------------------

	private UILabel  m_subTitleLabel;
	private UITexture  m_itemTexture;

	//----------------------------------------------------
	private Transform m_dialogTransform;
	private TweenScale m_tweenScale;

	public  EventDelegate m_finishCallback;

	//----------------------------------------------------

	void Awake()
	{
		m_subTitleLabel = transform.SafeFind("Dialog/LabelMsg").GetComponent<UILabel>();

		m_itemTexture   = transform.SafeFind("Dialog/ItemData/Item_0/Base/Image").GetComponent<UITexture>();

		m_dialogTransform = transform.SafeFind("Dialog");
		m_tweenScale  = m_dialogTransform.GetSafeComponent<TweenScale>();

		// Starts hidden; OpenDialog uses the fields set here.
		gameObject.SetActive(false);
	}

	void Start()
	{
	}

	void Update()
	{
	}

	//----------------------------------------------------

	/**
	 * ダイアログを開く
	 */
	public void OpenDialog(MusicalGameData mgd, Texture jacket = null)
	{
		if(gameObject.activeSelf) return;

		m_subTitleLabel.text = "演目【" + mgd.mm_title + "】の\n"
							 + "難易度【" + mgd.mm_rank.ToName() + "】が開放されました！";
		// Without a supplied jacket, the texture is loaded by the musical's jacket file name; a
		// supplied one is shown at once.
		if(jacket == null)
		{
			new TextureAssetCallBack( ref m_itemTexture , mgd.GetJacketFileName(false) , null );
		}
		else
		{
			m_itemTexture.mainTexture = jacket;
		}
		
		// Clears finish handlers so scaling in doesn't run an earlier close handler.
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
		EventDelegate.Add(m_tweenScale.onFinished, deleParam, true);

		m_tweenScale.PlayReverse();
	}

	//----------------------------------------------------
	
	public void OnFinishedScale()
	{
		// Hidden before the callback runs, so the callback may open the dialog again.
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
		// Test run with dummy data at EASY rank.
		OpenDialog(Rhythm.SelectorMusicalData.GetDummyData(1 , MusicalData.Rank.EASY , false).UnionData);
	}
}
