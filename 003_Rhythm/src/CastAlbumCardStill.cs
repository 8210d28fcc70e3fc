/*
 * Shows one card slot in an album: the slot is hidden when there is no card data, an owned card
 * (totalNum > 0) shows a loading indicator and then its thumbnail, and any other card shows an
 * unknown placeholder. Callers set CardData and then call Show. Awake forwards each NGUI click as
 * the current CardData through OnClick. Clear drops the data, hides every part and clears the
 * thumbnail texture request.
 */
using UnityEngine;
using UniRx;
using UniRx.Triggers;

/// <summary>
/// [GUITemplete実装]カード静止画
/// </summary>
public class CastAlbumCardStill : MonoBehaviour {
	[SerializeField] UITexture _bgTexture;
	[SerializeField] UITexture _thumbTexture;
	[SerializeField] UISprite _unknownSprite;
	[SerializeField] UILabel _unknownLabel;
	[SerializeField] UISprite _loading;
	
	// カードデータ
	public CardData CardData { get; set; }

	// テクスチャ
	private TextureAssetCallBack _textureAssetCallBack;

	// タップイベント
	private Subject<CardData> _onClick = new Subject<CardData>();
	/// <summary>
	/// Emits whatever CardData holds at click time, so subscribers can get null after Clear.
	/// </summary>
	public IObservable<CardData> OnClick
	{
		get { return _onClick; }
	}

	void Awake()
	{
		ObservableNGUITrigger nguiTrigger = gameObject.AddComponent<ObservableNGUITrigger>();
		nguiTrigger.OnClickAsObservable().Subscribe(_ => {
			// Reads CardData when the click happens, not when the subscription is made, so a
			// reused slot reports its current card.
			_onClick.OnNext(this.CardData);
		}).AddTo(this);
	}

	public void Show()
	{
		// nullなら消す
		if (this.CardData == null){
			gameObject.SetActive(false);
		}else if(this.CardData.totalNum > 0){
			SetupStill(this.CardData);
		}else{
			SetupUnknown();
		}
	}
	
	/// <summary>
	/// 所持しているカードの表示
	/// </summary>
	private void SetupStill(CardData cardData)
	{
		ShowLoading();

		// The unknown sprite stays up as a placeholder until the texture callback below hides it.
		_unknownSprite.gameObject.SetActive(true);
		
		#region 背景
		// NORMAL cards of UR or SR rarity skip the background here, but the load callback still
		// turns it on once the thumbnail arrives.
		if(cardData.cardType == CardData.CARD_TYPE.NORMAL
		   && (cardData.rarity == CardData.RARITY.UR || cardData.rarity == CardData.RARITY.SR)){
			// マーキュリー、パスカルは背景省略
		}else{
			_bgTexture.gameObject.SetActive(true);
		}
		#endregion

		#region サムネイル
		// D6 pads the id to six digits, so mstId 42 gives "tsd_000042".
		string textureName = string.Format("tsd_{0:D6}", cardData.mstId);
		_textureAssetCallBack = new TextureAssetCallBack(ref _thumbTexture, textureName, delegate(UITexture tex)
		{
			HideLoading();

			_unknownSprite.gameObject.SetActive(false);
			_bgTexture.gameObject.SetActive(true);
			
			_thumbTexture.gameObject.SetActive(true);
		});
		#endregion
	}
	
	/// <summary>
	/// 未知のカードの表示
	/// </summary>
	private void SetupUnknown()
	{
		_bgTexture.gameObject.SetActive(false);
		_thumbTexture.gameObject.SetActive(false);
		_unknownLabel.gameObject.SetActive(true);
		_unknownSprite.gameObject.SetActive(true);
	}

	/// <summary>
	/// ロード表示
	/// </summary>
	private void ShowLoading()
	{
		_loading.gameObject.SetActive(true);
	}
	
	/// <summary>
	/// ロード非表示
	/// </summary>
	private void HideLoading()
	{
		_loading.gameObject.SetActive(false);
	}

	public void Clear()
	{
		CardData = null;


		HideContents();
	}

	private void HideContents()
	{
		_bgTexture.gameObject.SetActive(false);
		_thumbTexture.gameObject.SetActive(false);
		_unknownSprite.gameObject.SetActive(false);
		_unknownLabel.gameObject.SetActive(false);
		_loading.gameObject.SetActive(false);
		
		// The callback object exists only after SetupStill has run at least once, so a slot that
		// showed only unknown or empty cards has nothing to clear.
		if (_textureAssetCallBack != null)
		{
			_textureAssetCallBack.ClearSetTexture();
		}
	}
}
