/*
 * Holds one drawn card's reveal settings: sheet order index, card, sheet grade, spot flag and new
 * flag. The sheet grade indexes PROFILE_SETTING_LIST to pick the image base name and tint for that
 * sheet. Rare2Grade maps card rarity to a grade, and GetDummy builds test entries from it.
 */
using UnityEngine;

public class GachaCardEffectData
{
	/** シートの順番 */
	public int index = 0;

	/** カード */
	public CardData card;

	// シートレア度
	public SheetGrade sheetGrade = SheetGrade.D;

	/** 種火・巻物シートか？ */
	public bool isSpot;

	/** 新カードか */
	public bool isNew;

	public GachaCardEffectData(){
	}

	public GachaCardEffectData (int idx, CardData c, SheetGrade sg, bool isSp, bool isN)
	{
		index = idx;
		card = c;
		sheetGrade = sg;
		isSpot = isSp;
		isNew = isN;
	}
	
	/// <summary>
	/// Entry i belongs to SheetGrade i (D to A), so the order must match the enum. Colors are given
	/// as 0–255 and scaled by ProfileOpt.
	/// </summary>
	public static readonly ProfileOpt[] PROFILE_SETTING_LIST = new ProfileOpt[] {
		new ProfileOpt("gacha_mekuri2_silver", 255, 180, 132),
		new ProfileOpt("gacha_mekuri2_silver", 255, 255, 255),
		new ProfileOpt("gacha_mekuri2_silver", 255, 228, 0),
		new ProfileOpt("gacha_mekuri2_rainbow", 255, 255, 255),
	};

	public static SheetGrade Rare2Grade(CardData.RARITY rare)
	{
		SheetGrade _sheetGrade = SheetGrade.D;
		// A rarity outside the four cases keeps grade D.
		switch(rare)
		{
			case CardData.RARITY.N: _sheetGrade = SheetGrade.D; break;
			case CardData.RARITY.R: _sheetGrade = SheetGrade.C; break;
			case CardData.RARITY.SR: _sheetGrade = SheetGrade.B; break;
			case CardData.RARITY.UR: _sheetGrade = SheetGrade.A; break;
		}

		return _sheetGrade;
	}

	/**
	 * ダミーデータ作成
	 */
	static public GachaCardEffectData GetDummy (int idx, CardData.RARITY rare, bool isSp)
	{
		SheetGrade grade = Rare2Grade(rare);

		GachaCardEffectData _data = new GachaCardEffectData(
							idx,
							CardData.getTestData(0),
							grade,
							isSp,
							idx%2 == 0
							);
		_data.card.rarity = rare;
		return _data;
	}

	/// <summary>
	/// SheetGradeからプロフィール設定を取得します.
	/// </summary>
	/// <returns>The profile opt.</returns>
	public ProfileOpt GetProfileOpt ()
	{
		// sheetGrade must be D to A. MAX (4) is past the four entries and would throw an
		// IndexOutOfRangeException.
		return PROFILE_SETTING_LIST[(int)sheetGrade];
	}

	public class ProfileOpt
	{
		/** 展開用カード */
		public string img;

		/** 色 */
		public float r;
		public float g;
		public float b;

		public ProfileOpt(string _img, float _r, float _g, float _b )
		{
			img = _img;
			// The division is done in float because the parameters are float. For example, 180 /
			// 255 ≈ 0.706.
			r = (_r / 255);
			g = (_g / 255);
			b = (_b / 255);
		}
	}

	// シートのレア度.
	public enum SheetGrade : int {
		D = 0,
		C,
		B,
		A,
		MAX,
	}
}
