using System.Collections;
using UnityEngine;

/// <summary>
/// Working state of the theatre layout: the avatar being placed (tgtData, its list position id and
/// frame idx), the prices of what the layout would buy, and the theatre's textures and info labels
/// the layout draws on.
/// </summary>
public class LayoutCtrlPrm
{
	public int id;
	public int idx;
	public AvatarData tgtData;
	public int buyPriceEp;
	public int buyPriceStone;

	public UITexture stageTex;
	public UITexture wallTexL;
	public UITexture wallTexR;
	public UITexture floorTex;
	public UISprite[] chairSprite;
	public UITexture[] interiorTex = new UITexture[12];

	public UITexture avatorTex;
	public UILabel priceLabel;
	public UISprite priceIcon;
	public UILabel numLabel;
	public UILabel nameLabel;
	public UILabel setEffectLabel;
	public UILabel seriesNameLabel;
	public UILabel seriesEffectLabel;

	private LayoutMain m_layoutMain;

	private EventDelegate.Callback m_loadCallback;

	private int m_loadCount;

	public LayoutLocalUserStatus LocalUserStatus
	{
		get { return m_layoutMain.LocalUserStatus; }
	}

	public void Setting(LayoutMain _layoutMain)
	{
		m_layoutMain = _layoutMain;
	}

	/// <summary>
	/// Drops the selection and the prices and shows the saved layout again.
	/// </summary>
	public void Init()
	{
		id = 0;
		idx = 0;
		tgtData = null;
		buyPriceEp = 0;
		buyPriceStone = 0;
		ResetAllTheaterAvatorDisp(LocalUserStatus.theatreDeck);
	}

	/// <summary>
	/// Loads stage, walls, floor, interiors and the layout chairs of _data; _callback runs once
	/// every load has finished.
	/// </summary>
	public void SetTheaterAvatorDispAll(LayoutTheatreDeckData _data, EventDelegate.Callback _callback)
	{
		m_loadCallback = _callback;
		// One count is held until every load has been started, so a load that finishes at once
		// cannot end the set early.
		m_loadCount = 1;
		LoadTex(ref stageTex, LocalUserStatus.stageList[_data.stageId].assetName);
		LoadTex(ref wallTexL, LocalUserStatus.wallList[_data.wallId].assetName + "_left");
		LoadTex(ref wallTexR, LocalUserStatus.wallList[_data.wallId].assetName + "_right");
		LoadTex(ref floorTex, LocalUserStatus.floorList[_data.floorId].assetName);
		for (int i = 0; i < _data.interiorId.Length; i++)
		{
			ChangeInteriorTexture(i, _data.interiorId[i]);
		}
		if (chairSprite != null)
		{
			ArrayList chairPool = new ArrayList(chairSprite);
			m_loadCount++;
			new VisitorAtlasAssetCallback(ref chairPool, LocalUserStatus.chairList[_data.chairId].assetName, OnFinishedLoad);
		}
		OnFinishedLoad();
	}

	/// <summary>
	/// As SetTheaterAvatorDispAll, with the visitors' chairs too.
	/// </summary>
	public void LayoutLoadAll(LayoutTheatreDeckData _data, EventDelegate.Callback _callback)
	{
		ArrayList visitorPool = m_layoutMain.VisitorPool;
		if (visitorPool != null)
		{
			new VisitorAtlasAssetCallback(ref visitorPool, LocalUserStatus.chairList[_data.chairId].assetName, null);
		}
		SetTheaterAvatorDispAll(_data, _callback);
	}

	public void ResetTheaterAvatorDisp(LayoutTheatreDeckData _data)
	{
		SetTheaterAvatorDispAll(_data, null);
	}

	public void ResetAllTheaterAvatorDisp(LayoutTheatreDeckData _data)
	{
		LayoutLoadAll(_data, null);
	}

	/// <summary>
	/// An interior position of -1 empties the slot. Slots 0 to 3 hang on the walls and take a
	/// side suffix; slots 1 and 2 share the centre texture.
	/// </summary>
	public void ChangeInteriorTexture(int _placeId, int _interiorId)
	{
		UITexture tex = interiorTex[_placeId];
		if (tex == null)
		{
			return;
		}
		if (_interiorId == -1)
		{
			tex.mainTexture = Resources.Load("ARPG/Menu/card_blank_transparency") as Texture;
			tex.enabled = false;
			return;
		}
		tex.enabled = true;
		string texName = LocalUserStatus.interiorList[_interiorId].assetName;
		switch (_placeId)
		{
		case 0: texName += "_left"; break;
		case 1: texName += "_center"; break;
		case 2: texName += "_center"; break;
		case 3: texName += "_right"; break;
		}
		LoadTex(ref interiorTex[_placeId], texName);
	}

	/// <summary>
	/// Shows the chosen stage, wall, floor or chair on the theatre. Interiors are shown slot by
	/// slot through ChangeInteriorTexture.
	/// </summary>
	public void RenewTheaterAvatorDisp()
	{
		if (tgtData == null)
		{
			return;
		}
		m_loadCallback = null;
		m_loadCount = 1;
		if (LocalUserStatus.stageList.Contains(tgtData))
		{
			LoadTex(ref stageTex, tgtData.assetName);
		}
		else if (LocalUserStatus.wallList.Contains(tgtData))
		{
			LoadTex(ref wallTexL, tgtData.assetName + "_left");
			LoadTex(ref wallTexR, tgtData.assetName + "_right");
		}
		else if (LocalUserStatus.floorList.Contains(tgtData))
		{
			LoadTex(ref floorTex, tgtData.assetName);
		}
		else if (LocalUserStatus.chairList.Contains(tgtData) && chairSprite != null)
		{
			ArrayList chairPool = new ArrayList(chairSprite);
			new VisitorAtlasAssetCallback(ref chairPool, tgtData.assetName, null);
		}
	}

	/// <summary>
	/// Fills the info panel with the chosen avatar. A positive price is paid in EP, any other in
	/// stones.
	/// </summary>
	public void RenewAvatorInfoDisp()
	{
		if (tgtData == null)
		{
			return;
		}
		if (avatorTex != null)
		{
			new TextureAssetCallBack(ref avatorTex, tgtData.assetName);
		}
		priceLabel.text = Mathf.Abs(tgtData.price).ToString();
		priceIcon.spriteName = (tgtData.price > 0) ? "icon_ep" : "icon_stone";
		numLabel.text = tgtData.num.ToString();
		nameLabel.text = tgtData.name;
		setEffectLabel.text = tgtData.skillText;
		seriesNameLabel.text = tgtData.seriesName;
		seriesEffectLabel.text = tgtData.seriesText;
	}

	/// <summary>
	/// Counts the bought avatars into the owned numbers. -1 means nothing bought; an interior entry
	/// is the number of units bought.
	/// </summary>
	public void RenewStatus(LayoutMain.BuyAvator _buy)
	{
		if (_buy == null)
		{
			return;
		}
		AddNum(LocalUserStatus.stageList, _buy.stageId, 1);
		AddNum(LocalUserStatus.wallList, _buy.wallId, 1);
		AddNum(LocalUserStatus.floorList, _buy.floorId, 1);
		AddNum(LocalUserStatus.chairList, _buy.chairId, 1);
		for (int i = 0; i < _buy.interiorId.Length; i++)
		{
			AddNum(LocalUserStatus.interiorList, i, _buy.interiorId[i]);
		}
	}

	private static void AddNum(System.Collections.Generic.List<AvatarData> _list, int _idx, int _num)
	{
		if (_idx < 0 || _num <= 0 || _idx >= _list.Count)
		{
			return;
		}
		_list[_idx].num += _num;
		_list[_idx].isBuy = true;
	}

	private void LoadTex(ref UITexture _tex, string _assetName)
	{
		if (_tex == null)
		{
			return;
		}
		m_loadCount++;
		new TextureAssetCallBack(ref _tex, _assetName, OnFinishedLoadTex);
	}

	private void OnFinishedLoadTex(UITexture _tex)
	{
		OnFinishedLoad();
	}

	private void OnFinishedLoad()
	{
		m_loadCount--;
		if (m_loadCount == 0 && m_loadCallback != null)
		{
			EventDelegate.Callback callback = m_loadCallback;
			m_loadCallback = null;
			callback();
		}
	}
}
