/*
 * Builds a row of page-indicator icons from a prefab and marks one as current. Init destroys any
 * earlier icons and spawns _length copies, spaced 40 apart and centred on the parent. change turns
 * every icon to the passive sprite, then turns the chosen one active, resizing each to its atlas
 * size. Index reports the last valid index given to change.
 */
using UnityEngine;
using System.Collections.Generic;

public class PagerFrame : MonoBehaviour
{
	private const float	BETWEEN_POS		= 40f;

	/// <summary>
	/// アイコン格納フレームオブジェクト
	/// </summary>
	public GameObject		IconPrefab;
	public Transform		ParentList;

	private List<UISprite>	mSpriteList;

	private int				kListLength;

	private int				kIndex;
	public int Index{
		get{ return kIndex; }
	}


	// Use this for initialization
	void Awake () {
	}
	
	void Start () {
	}

	void Update () {

	}


	public void Delete(){
		if( mSpriteList != null ){
			for( int i = 0; i < kListLength; ++i ){
				Object.Destroy( mSpriteList[i].gameObject );
			}
			mSpriteList = null;
		}
	}


	/// <summary>
	/// 初期化：コルーチンで待たず一気に生成
	/// </summary>
	public void Init( Transform _parent, int _length )
	{
		kIndex = 0;
		if( mSpriteList != null ){
			Delete();
		}
		mSpriteList = new List<UISprite>();
		
		kListLength = _length;
		
		// Integer division centres the row. For 5 icons the start is -80, giving -80 to 80. For 4
		// icons the start is -80 + 20 = -60, giving -60, -20, 20 and 60.
		float addwid = (_length % 2 == 1) ? _length/2*BETWEEN_POS*-1 : _length/2*BETWEEN_POS*-1 + 20;
		for( int i = 0; i < _length; i++ ){
			GameObject obj = (GameObject)Object.Instantiate(IconPrefab);
			// Clones are activated explicitly because the prefab is deactivated after the first
			// Init, so later calls still produce visible icons.
			obj.SetActive( true );
			obj.name = i.ToString();

			obj.transform.parent        = _parent;
			
			var pos_x = (float)( addwid + ( BETWEEN_POS * i ) );
			obj.transform.localPosition = new Vector3(pos_x, 0f, 0f);
			obj.transform.localScale    = new Vector3( 1f, 1f, 1f );
			
			UISprite icon = obj.GetComponent<UISprite>();
			mSpriteList.Add( icon );
		}
		IconPrefab.SetActive( false );
	}

	public void Init( int _length ) {
		Init( ParentList, _length );
	}



	public void change( int _index ){
		// An out-of-range index logs a warning and keeps the current index. Init must have run
		// first, since the list is null before then.
		if( _index < 0 || _index >= mSpriteList.Count ){
			Dorbetor.Log.w( "[Warning] ArgumentOutOfRangeException"+
			            " - Index: " + _index );
			return;
		}

		kIndex = _index;

		for( int i = 0; i < mSpriteList.Count; i++ )
		{
			ChangeSprite( mSpriteList[i], "musical_passive" );
		}

		ChangeSprite( mSpriteList[_index], "musical_active" );
		
	}

	// 見た目を変える
	private void ChangeSprite( UISprite _spr, string _name )
	{
		_spr.spriteName = _name;
		
		UISpriteData spr = _spr.GetAtlasSprite();
		_spr.width  = spr.width;
		_spr.height = spr.height;
	}
}
