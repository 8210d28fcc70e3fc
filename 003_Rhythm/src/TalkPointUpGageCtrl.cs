/*
 * Shows a card's talk point change: a message for each status, the gauge at its final rate, the
 * lock sprites and the card texture. A looping animation plays only when points went up, using the
 * full or half variant depending on the lock.
 */
using UnityEngine;

public class TalkPointUpGageCtrl : MonoBehaviour
{
	public Animation talkPointUpAnim;

	public Animation talkPointUpHarfAnim;

	public GameObject talkPointUpRoot;
	public GameObject talkPointUpHarfRoot;

	public Transform gaugeTalkPt;

	public UISprite lockedBase;
	public UISprite lockedIcon;
	public UITexture castCardTex;

	public UILabel talkPointMaxText;
	public UILabel talkPointUpText;

	private PlayerData.RevolTalkPointUpParam talkPointUpParam = null;

	private bool m_isPointUp = false;
	public bool IsPointUp { get { return m_isPointUp; } }

	public void Init(PlayerData.RevolTalkPointUpParam _param, bool isStartAnimation = true)
	{
		talkPointUpParam = _param;

		// With a null parameter the previous display is left as it was, and StartAnimation does
		// nothing.
		if (talkPointUpParam == null)
		{
			return;
		}

		string pointUpText = string.Empty;

		m_isPointUp = false;

		bool isMaxText = false;

		// NONE and unknown values leave the text empty. Only GET_PONINT counts as a rise, and the
		// max label shows for POINT_MAX and COMPLETION but not for BEFORE_MAX.
		switch (talkPointUpParam.RevolStatus)
		{
			case PlayerData.REVOL_TALK_POINT_STATUS.NONE:
			default:
				// 同じカードなので状態変化なし
				break;
			case PlayerData.REVOL_TALK_POINT_STATUS.GET_PONINT:
				pointUpText = "[000000]・トークptがアップ！[-]";
				m_isPointUp = true;
				break;
			case PlayerData.REVOL_TALK_POINT_STATUS.BEFORE_MAX:
				pointUpText = "[000000]・トークptがMAXです。ロック解除しましょう。[-]";
				break;
			case PlayerData.REVOL_TALK_POINT_STATUS.POINT_MAX:
				pointUpText = "[000000]・トークptがMAXです。スター覚醒しましょう。[-]";
				isMaxText = true;
				break;
			case PlayerData.REVOL_TALK_POINT_STATUS.COMPLETION:
				pointUpText = "[000000]・スター覚醒済みの為、トークptが貯まりません。[-]";
				isMaxText = true;
				break;
		}

		if (talkPointUpText != null)
		{
			talkPointUpText.text = pointUpText;
		}

		if (talkPointMaxText != null)
		{
			talkPointMaxText.enabled = isMaxText;
		}

		// ゲージの最終値をセット
		gaugeTalkPt.localScale = new Vector3(talkPointUpParam.afterGaugeRate, 1, 1);

		// アニメ開始
		StartAnimation(isStartAnimation && m_isPointUp);

		// ロックの有無で表示調整
		lockedBase.enabled = talkPointUpParam.isLocked;
		lockedIcon.enabled = talkPointUpParam.isLocked;

		if (!string.IsNullOrEmpty(talkPointUpParam.cardTexName))
		{
			// カードテクスチャをセット
			new TextureAssetCallBack(ref castCardTex, talkPointUpParam.cardTexName, OnFinishedLoadBg);
		}
	}

	void Start()
	{
	}

	void Update()
	{
	}

	/// <summary>
	/// Locked cards use the half root and clip, and other cards use the full root. The unused root
	/// is always hidden, and the matching root shows only when _isPointUp is set. Passing _isLoop
	/// false leaves the wrap mode unchanged, so a clip once set to Loop keeps looping.
	/// </summary>
	public void StartAnimation(bool _isPointUp, bool _isLoop = true)
	{
		if (talkPointUpParam == null)
		{
			return;
		}

		if (talkPointUpParam.isLocked)
		{
			talkPointUpRoot.SetActive(false);

			talkPointUpHarfRoot.SetActive(_isPointUp);

			if (_isPointUp)
			{
				// 繰り返しアニメか
				if (_isLoop)
				{
					talkPointUpHarfAnim.wrapMode = WrapMode.Loop;
				}

				talkPointUpHarfAnim.Play("TalkPointUpHalf");
			}

		}
		else
		{
			talkPointUpRoot.SetActive(_isPointUp);

			talkPointUpHarfRoot.SetActive(false);

			if (_isPointUp)
			{
				if (_isLoop)
				{
					talkPointUpAnim.wrapMode = WrapMode.Loop;
				}

				talkPointUpAnim.Play("TalkPointUp");
			}
		}
	}

	/// <summary>
	/// テクスチャロード終了
	/// </summary>
	/// <param name="_tex"></param>
	private void OnFinishedLoadBg(UITexture _tex)
	{
		// Reveals the card texture once its load has finished.
		_tex.gameObject.SetActive(true);
		_tex.enabled = true;
	}
}
