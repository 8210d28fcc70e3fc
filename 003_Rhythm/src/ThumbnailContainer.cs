/*
 * Init creates two card thumbnails from a prefab under this object, an upper one and a lower one,
 * and keeps their components in mCardThumbnail. OnEnable copies the progress of mSampleTween onto
 * each thumbnail's join and evolution tweens, so re-enabled thumbnails resume in step with the
 * sample.
 */
using UnityEngine;

public class ThumbnailContainer : MonoBehaviour {

	/// <summary>
	/// Index 0 is the upper thumbnail and index 1 the lower; both stay null until Init runs.
	/// </summary>
	public CardThumbnail[] mCardThumbnail = new CardThumbnail[2];

	public TweenAlpha mSampleTween;

	public void Init( GameObject _CardThumbnailPrefab )
	{
		GameObject CardThumbnailM = (GameObject)GameObject.Instantiate(_CardThumbnailPrefab);
		CardThumbnailM.transform.parent = this.transform;
		CardThumbnailM.name = "0CardThumbnailM";
		// The two copies sit 232 units apart: 66 for the upper one and -166 for the lower one.
		CardThumbnailM.transform.localPosition = new Vector3(0,66,0);
		CardThumbnailM.transform.localScale = Vector3.one;
		mCardThumbnail[0] = CardThumbnailM.transform.GetComponent<CardThumbnail>();

		GameObject CardThumbnailM2 = (GameObject)GameObject.Instantiate(_CardThumbnailPrefab);
		CardThumbnailM2.transform.parent = this.transform;
		CardThumbnailM2.name = "1CardThumbnailM";
		CardThumbnailM2.transform.localPosition = new Vector3(0,-166,0);
		CardThumbnailM2.transform.localScale = Vector3.one;
		mCardThumbnail[1] = CardThumbnailM2.transform.GetComponent<CardThumbnail>();
	}



	void OnEnable()
	{
		// The null checks sit in the loop condition, so a missing array or sample tween ends the
		// loop before the first pass, and null slots are skipped.
		for(int j =0; (mCardThumbnail != null && mSampleTween != null && j < mCardThumbnail.Length);j++){
			if(mCardThumbnail[j] != null){
				mCardThumbnail[j].TweenJoin.tweenFactor = mSampleTween.tweenFactor;
				mCardThumbnail[j].TweenEvolution.tweenFactor = mSampleTween.tweenFactor;
			}
		}
	}
}
