/*
 * EffectWrapper is a do-nothing base that effects override for Play and isPlaying. In Awake,
 * TweenAnimeWrapper creates a hidden copy of a prefab under itself, sets the same layer on every
 * level and gathers the copy's UITweeners. Play shows the copy, restarts every tween and can play
 * a common sound effect. Update hides the copy again once no tween is still running.
 */
using System.Collections.Generic;
using UnityEngine;

public class EffectWrapper : MonoBehaviour
{
	public virtual void Play( bool isRefresh=false ) {}
    public virtual bool isPlaying{get{return false;}}
}

public class TweenAnimeWrapper : EffectWrapper
{
	public enum RenderType
	{
		FRONT,
		BACK,
	}

	[SerializeField] string m_onSoundCueName = string.Empty;
	[SerializeField] private GameObject prefabTweenAnime;
	public bool m_PlayOnEnable = false;

	private GameObject instanceTweenAnime;
	private List<UITweener> m_tweenList;

	void Awake()
	{
		instanceTweenAnime = Instantiate( prefabTweenAnime ) as GameObject;
		this.instanceTweenAnime.transform.parent = this.transform;
        
        this.instanceTweenAnime.transform.localScale = Vector3.one;
        this.instanceTweenAnime.transform.localPosition = Vector3.zero;

		this.m_tweenList = new List<UITweener>(this.instanceTweenAnime.GetComponentsInChildren<UITweener>());
		// With no tweens the list is set to null, which makes Play, Update and isPlaying do
		// nothing.
		if ( this.m_tweenList.Count == 0 ) this.m_tweenList = null;

		SetLayerByRecursive(this.instanceTweenAnime, this.gameObject.layer);
        this.instanceTweenAnime.SetActive( false );
	}

	private static void SetLayerByRecursive(GameObject go, int layer)
	{
		go.layer = layer;
		for (int i = 0; i < go.transform.childCount; ++i) {
			SetLayerByRecursive(go.transform.GetChild(i).gameObject, layer);
		}
	}

	void Update()
	{
		if ( this.m_tweenList == null ) return;

        // Only hides the copy. Tweens are restarted by the next Play.
        if( this.instanceTweenAnime.activeSelf && !this.isPlaying ) {
            this.instanceTweenAnime.SetActive( false );
        }
	}

	void OnEnable()
	{
        if( m_PlayOnEnable ) {
            Play();
        }
	}

	public override void Play( bool isRefresh=false ) 
	{
		if ( this.m_tweenList == null ) return;

        this.instanceTweenAnime.SetActive( true );
        // Each tween is reset before it is enabled, so a Play during a running animation starts
        // from the beginning.
        for ( int i = 0; i < this.m_tweenList.Count; ++i ){
            this.m_tweenList[i].ResetToBeginning();
            this.m_tweenList[i].enabled = true;
        }

		if (this.m_onSoundCueName == string.Empty) return;

		AdxSoundManager.GetInstance().PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, this.m_onSoundCueName);
	}

	public override bool isPlaying
	{
		get
		{
			if ( this.m_tweenList == null ) return false;
			// A tween counts only while it is enabled and its object is active in the hierarchy.
			return this.m_tweenList.Find( item => (item.enabled && item.gameObject.activeInHierarchy) ) != null;
		}
	}
}
