/*
 * Describes a whole draw's reveal: effect type, board highlight flag, binder flip effect number
 * and the list of cards. The effect type and isBoardHighColor together choose both the binder
 * color and the background grade.
 */
using UnityEngine;
using System.Collections.Generic;

public class GachaEffectData {
	public bool isBoardHighColor = false;
	public int mekuriEffectType = 0;
	public EffectType effectType = EffectType.Solo; //ガチャを何個引くか。
	public List<GachaCardEffectData> cardEffectData = new List<GachaCardEffectData>();
	
	/** バインダー裏表色 */
	private static readonly Color32[] BINDER_COLOR_LIST = {
		new Color32(50, 152, 211 ,255),		// 青
		new Color32(211, 50, 50 ,255),		// 赤
		new Color32(211, 193 , 50 ,255)		// 金
	};

	/** 取得 */
	public Color32 GetBoradColor ()
	{
		// Solo gives gold when highlighted and red otherwise. Every other type gives red when
		// highlighted and blue otherwise.
		if(effectType == EffectType.Solo)
		{
			return isBoardHighColor ? BINDER_COLOR_LIST[2] : BINDER_COLOR_LIST[1];
		}

		return isBoardHighColor ? BINDER_COLOR_LIST[1] : BINDER_COLOR_LIST[0];
	}

	/** バインダー表色取得 */
	public GachaGrade GetGachaGrade()
	{
		// The same choice as GetBoradColor, so the blue, red and gold colors pair with GG_BLUE,
		// GG_RED and GG_YELLOW.
		if(effectType == EffectType.Solo)
		{
			return isBoardHighColor ? GachaGrade.GG_YELLOW : GachaGrade.GG_RED;
		}
		
		return isBoardHighColor ? GachaGrade.GG_RED : GachaGrade.GG_BLUE;
	}

	// ガチャの演出.
	public enum EffectType : int {
		None = 0,
		Solo,		// 1枚
		All,		// まとめて
		Max,
	}

	// ガチャのグレード.
	public enum GachaGrade : int {
		GG_BLUE = 0,
		GG_RED,
		GG_YELLOW,
	}
}
