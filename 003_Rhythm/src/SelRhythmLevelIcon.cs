/*
 * Tints a rank star every frame according to its state: half-transparent white when off, the
 * rank's color when small, and parentTween's current color when big, which needs parentTween
 * assigned. SetState sizes it 26x24 for big and 20x18 otherwise.
 */
using UnityEngine;

public class SelRhythmLevelIcon : MonoBehaviour
{
	public enum State
	{
		Off,
		OnSmall,
		OnBig
	}

	UISprite mSprite;
	State mState;
	MusicalData.Rank mRank = MusicalData.Rank.EASY;
	static readonly Color32 offStarColor = new Color32(0xFF, 0xFF, 0xFF, 0x80);
	public TweenColor parentTween;


	void Awake()
	{
		mSprite = this.transform.GetSafeComponent<UISprite>();
	}

	void Update()
	{
		switch (mState)
		{
		case State.Off:
			mSprite.color = offStarColor;
			break;
		case State.OnSmall:
			mSprite.color = mRank.ToColor();
			break;
		case State.OnBig:
			mSprite.color = parentTween.value;
			break;
		}
	}

	public void SetState(State _state, MusicalData.Rank _rank)
	{
		mState = _state;
		mRank = _rank;

		if (_state == State.OnBig)
		{
			mSprite.width = 26;
			mSprite.height = 24;
		}
		else
		{
			mSprite.width = 20;
			mSprite.height = 18;
		}
	}
}
