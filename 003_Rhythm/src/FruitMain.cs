/*
 * A tappable star item in the theatre. Setting maps the type to a texture asset name, disables the
 * collider, mirrors the texture when the grandparent is flipped in x, and shows a placeholder
 * while the star texture loads. When the load callback fires, it keeps the group-3 alpha tween,
 * plays every group-4 tween and enables tapping. DispSprite fades the star in or out through that
 * alpha tween. CallHit disables the collider, starts FruitGetAction and creates a star effect at
 * the item's position.
 */
using UnityEngine;

public class FruitMain : MonoBehaviour
{
	public enum FRUIT_TYPE
	{
		TYPE_CMN,
		TYPE_RARE,
		TYPE_HIGH_RARE,
		TYPE_AP,
		TYPE_EVENT,
		TYPE_KIZUNA
	}

	public const int BEAR_FRUIT_TIME_CMN = 3;

	private UITexture m_tex;

	private FruitGetAction m_fruitGetAction;

	private TweenAlpha m_dispTa;

	private BoxCollider2D m_collider;

	private FruitMain.FRUIT_TYPE m_fruitType;

	public FruitMain.FRUIT_TYPE FruitType
	{
		get
		{
			return m_fruitType;
		}
	}

	public void Setting(FruitMain.FRUIT_TYPE type_)
	{
		if (m_tex == null)
		{
			m_tex = base.transform.GetSafeComponent<UITexture>();
		}
		m_fruitType = type_;
		string text = string.Empty;
		switch (m_fruitType)
		{
		case FruitMain.FRUIT_TYPE.TYPE_CMN:
			text = "theatre_star_common";
			break;
		case FruitMain.FRUIT_TYPE.TYPE_RARE:
			text = "theatre_star_rare";
			break;
		case FruitMain.FRUIT_TYPE.TYPE_HIGH_RARE:
			text = "theatre_star_event";
			break;
		case FruitMain.FRUIT_TYPE.TYPE_AP:
			text = "theatre_star_ap";
			break;
		case FruitMain.FRUIT_TYPE.TYPE_EVENT:
			text = "theatre_star_eitem";
			break;
		case FruitMain.FRUIT_TYPE.TYPE_KIZUNA:
			text = "theatre_star_talkpt";
			break;
		}
		// The collider stays off until the texture has loaded, so the star cannot be tapped before
		// it is visible.
		m_collider = base.GetComponent<BoxCollider2D>();
		m_collider.enabled = false;
		// The texture is mirrored only when the grandparent's x scale is negative and no flip is
		// set yet.
		if (base.transform.parent.parent.localScale.x < 0f && m_tex.flip == UIBasicSprite.Flip.Nothing)
		{
			m_tex.flip = UIBasicSprite.Flip.Horizontally;
		}
		m_tex.mainTexture = Resources.Load<Texture>("DORVELIO/Common/Effect/dot_clear");
		new TextureAssetCallBack(ref m_tex, text, OnFinishedLoadStarAsset);
	}

	private void OnFinishedLoadStarAsset(UITexture tex_)
	{
		UITweener[] components = base.transform.GetComponents<UITweener>();
		for (int i = 0; i < components.Length; i++)
		{
			// The first group-3 tween becomes m_dispTa; DispSprite needs it, so it works only
			// after the load callback has run.
			if (components[i].tweenGroup == 3)
			{
				if (m_dispTa == null)
				{
					m_dispTa = (TweenAlpha)components[i];
				}
			}
			else if (components[i].tweenGroup == 4)
			{
				components[i].ResetToBeginning();
				components[i].PlayForward();
			}
		}
		m_collider.enabled = true;
	}

	public void OnFinishedPopAction()
	{
	}

	public void DispSprite(bool flag_)
	{
		if (flag_)
		{
			// Showing plays the alpha tween in reverse and hiding plays it forward, so the forward
			// direction is the hide.
			m_dispTa.PlayReverse();
			m_collider.enabled = true;
		}
		else
		{
			m_dispTa.PlayForward();
			m_collider.enabled = false;
		}
	}

	public bool IsExecGetAction()
	{
		if (m_fruitGetAction == null)
		{
			// FruitGetAction is fetched on first use, here or in CallHit.
			m_fruitGetAction = base.transform.GetSafeComponent<FruitGetAction>();
		}
		if (!m_fruitGetAction.IsWorking())
		{
			return false;
		}
		return true;
	}

	public void CallHit(Vector2 tap_)
	{
		base.GetComponent<BoxCollider2D>().enabled = false;
		if (m_fruitGetAction == null)
		{
			m_fruitGetAction = base.transform.GetSafeComponent<FruitGetAction>();
		}
		m_fruitGetAction.Begin(tap_);
		Singleton<TheaterComponent>.GetInstance().effectFruitStarCtrl.Create(base.transform.parent, 0, base.transform.localPosition, true);
	}
}
