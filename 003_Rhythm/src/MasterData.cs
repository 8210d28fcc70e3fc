using System;
using UnityEngine;

/// <summary>
/// マスターデータ
/// </summary>
public class MasterData
{
	/// <summary>
	/// マスターバージョンテーブル
	/// フィールドごとに、そのフィールドの改定時期が記録されます。
	/// 
	/// 現在は未使用です。
	/// </summary>
	public class VersionMaster
	{
		/// <summary> ID </summary>
		public int id;
		/// <summary>
		/// サーバ版テーブル名
		/// フィールドによってはクラス名と同じ場合があるかもしれません。
		/// </summary>
		public string name;
		/// <summary> フィールドに変更があったらこの値を上げます。 </summary>
		public int revision;
		/// <summary> 更新がなく、クライアントで読み込んでいるマスターデータを使う必要があるか</summary>
		public bool IsNotUpdate;
	}
	
	/// <summary> NGワード </summary>
	public class NgWord
	{
		/// <summary>
		/// The type field is stored as an int, so it is compared against these values with a cast:
		/// NONE is 0 and NAME is 1.
		/// </summary>
		public enum TYPE
		{
			/// <summary> 未設定 </summary>
			NONE,
			/// <summary> 名前 </summary>
			NAME,
		};
		
		/// <summary> ID </summary>
		public int id;
		/// <summary> 禁止ワード </summary>
		public string word;
		/// <summary> 種類(名前など) </summary>
		public int type;
	};
	
	/// <summary> シリーズマスタ </summary>
	public class SeriesMst
	{
		/// <summary> ID </summary>
		public int series_mst_id;
		/// <summary> 名前 </summary>
		public string name;
		/// <summary> ボーナスポジション </summary>
		public int bonus_position;
		/// <summary> スキル </summary>
		public int theatre_skill_mst_id;
		/// <summary> 表示順 </summary>
		public int show_priority;
	};
	
	/// <summary>
	/// Card master. Awakened cards point back to their base card through awaking_original_id.
	/// </summary>
	public class CardMst
	{
		/// <summary>
		/// Primary key of the card.
		/// </summary>
		public int card_mst_id;
		
		/// <summary> 
		/// カード名
		/// </summary>
		public string name;
		
		/// <summary> 
		/// サブネーム
		/// </summary>
		public string sub_name;
		
		/// <summary> 
		/// 画像名
		/// </summary> 
		public string image;
		
		/// <summary> 
		/// レアリティ
		/// 1:N 2:R 3:SR 4:UR 5:?
		/// </summary> 
		public int rarity;
		
		/// <summary> 
		/// 覚醒状態
		/// 1:通常, 2:非通常
		/// </summary> 
		public int awake;
		
		/// <summary> 
		/// キャラクターマスター
		/// </summary> 
		public int character_mst_id;
		
		/// <summary> 
		/// 推しメンタグ
		/// </summary> 
		public int card_group_mst_id;
		
		/// <summary> 
		/// 衣装情報
		/// </summary> 
		public int dress_group_mst_id;
		
		/// <summary>
		/// シリーズ
		/// </summary>
		public int series_mst_id;
		
		/// <summary>
		///  属性情報
		/// 1:情熱, 2:優雅, 3:感性, 4:無の4タイプ
		/// </summary>
		public
		int attribute;
		
		/// <summary> 
		/// 初期タフネス
		/// </summary>
		public int def_toughness;
		
		/// <summary> 
		/// 初期パフォーマンス
		/// </summary>
		public int def_performance;
		
		/// <summary> 
		/// MAXタフネス
		/// </summary>
		public int max_toughness;
		
		/// <summary> 
		/// MAXパフォーマンス
		/// </summary>
		public int max_performance;
		
		/// <summary>
		/// 売却額(ポイント)
		/// </summary>
		public int price_point;
		
		/// <summary>
		/// 売却額(チケット)
		/// </summary>
		public int price_ticket;
		
		
		/// <summary>
		/// 合成経験値
		/// </summary>
		public int merg_exp;
		
		
		/// <summary> 最大レベル </summary>
		public int max_level;
		
		/// <summary> 最大絆レベル </summary>
		public int max_kizuna;


		/// <summary>
		/// グロースタイプ
		/// </summary>
		public int grow_type;

		/// <summary>
		/// 覚醒タイプ
		/// </summary>
		public int awaking_id;

		/// <summary>
		/// 元カードマスターID
		/// </summary>
		public int awaking_original_id;

		/// <summary>
		/// 新人ストーリーマスターID
		/// </summary>
		public int story_newbie_mst_id;

		/// <summary>
		/// メンバーストーリーマスターID
		/// </summary>
		public int story_member_mst_id;

		/// <summary>
		/// コンバインするグループID
		/// </summary>
		public int combine_group_mst_id;

		/// <summary>
		/// コンバインするインデックス
		/// </summary>
		public int combine_index;

		/// <summary>
		/// 調整値X
		/// </summary>
		public int offset_s_x;

		/// <summary>
		/// 調整値Y
		/// </summary>
		public int offset_s_y;

		/// <summary>
		/// 調整値X
		/// </summary>
		public int offset_l_x;

		/// <summary>
		/// 調整値Y
		/// </summary>
		public int offset_l_y;

		/// <summary>
		/// カードタイプ
		/// 0:通常
		/// 10:ミラクルライブ
		/// </summary>
		public int card_type;

		/// <summary>
		/// デッキ画面画像
		/// </summary>
		public string deck_image;

		/// <summary>
		/// 著作権グループマスターID
		/// </summary>
		public int copyright_group_mst_id;

		/// <summary>
		/// スキル時のボイスID.
		/// </summary>
		public int skill_voice_id;

		/// <summary>
		/// ストックフラグ
		/// </summary>
		public bool stock_flg;

		/// <summary>
		/// アルバム表示フラグ
		/// </summary>
		public bool album_disp_flg;

		/// <summary>
		/// 使用フラグ
		/// </summary>
		public bool active_flg;
	};
	
	/// <summary>
	/// レアリティ別成長率
	/// </summary>
	public class CardGrowType
	{
		/// <summary>
		/// グロースタイプ.
		/// </summary>
		public int	grow_type;

		/// <summary>
		/// レベル
		/// </summary>
		public int level;

		/// <summary>
		/// タフネス
		/// </summary>
		public float toughness;

		/// <summary>
		/// 演技力
		/// </summary>
		public float performance;

		/// <summary>
		/// 必要経験値.
		/// </summary>
		public int exp;
	};
	
	/// <summary>
	/// 合成システム.
	/// </summary>
	public class CardFusionSystem : MasterBase.System
	{
		/// <summary>
		/// 使用フラグ.
		/// </summary>
		public bool merg_cash_using_flg;
		/// <summary>
		/// 使用量基礎値.
		/// </summary>
		public float merg_level_up_cash_base;
		/// <summary>
		/// 属性ボーナス.
		/// </summary>
		public float merg_attribute_exp_bonus;
		/// <summary>
		/// 失敗(成功)
		/// </summary>
		public int merg_result_success;
		/// <summary>
		/// 成功(ナイス)
		/// </summary>
		public int merg_result_great;
		/// <summary>
		/// 大成功(グレイト)
		/// </summary>
		public int merg_result_perfect;
		/// <summary>
		/// 成功経験値
		/// </summary>
		public float merg_bonus_success;
		/// <summary>
		/// ナイス経験値
		/// </summary>
		public float merg_bonus_great;
		/// <summary>
		/// グレイト経験値
		/// </summary>
		public float merg_bonus_perfect;



		/// <summary>
		/// 使用フラグ.
		/// </summary>
		public bool awake_cash_using_flg;
		/// <summary>
		/// レベルアップ必要ポイント基礎値.
		/// </summary>
		public float awake_level_up_cash_base;
		/// <summary>
		/// レベルアップに必要な経験値基礎値.
		/// </summary>
		public float awake_level_up_exp_base;
	}


	/// <summary>
	/// カードスキルマスタ
	/// </summary>
	public class CardSkillMst : MasterBase.ActiveTime
	{
		/// <summary>
		/// カードスキルマスタID
		/// </summary>
		public int card_skill_mst_id;

		/// <summary>
		/// カードマスタID
		/// </summary>
		public int card_mst_id;

		/// <summary>
		/// カードスキル詳細マスタID
		/// </summary>
		public int card_skill_detail_mst_id;

		/// <summary>
		/// 補正計算順
		/// </summary>
		public int priority;
	};

	/// <summary>
	/// カードスキル詳細マスタ
	/// </summary>
	public class CardSkillDetail
	{
		/// <summary>
		/// カードスキル詳細マスタID
		/// </summary>
		public int card_skill_detail_mst_id;

		/// <summary>
		/// 名称
		/// </summary>
		public string name;

		/// <summary>
		/// 最大レベル
		/// </summary>
		public int max_lv;

		/// <summary>
		/// スキルの効果種類
		/// </summary>
		public int type;

		/// <summary>
		/// スキルの効果値
		/// </summary>
		public double value;

		/// <summary>
		/// スキルの発動回数
		/// </summary>
		public int count;

		/// <summary>
		/// 効果対象条件マスタID
		/// </summary>
		public int target_terms_mst_id;

		/// <summary>
		/// 発動タイミング条件マスタID
		/// </summary>
		public int proc_terms_mst_id;

		/// <summary>
		/// 効果継続条件マスタID
		/// </summary>
		public int continue_terms_mst_id;

		/// <summary>
		/// 成長倍率箇所上限
		/// </summary>
		public int grow_value_max;

		/// <summary>
		/// 説明文
		/// </summary>
		public string text;
	};

	/// <summary>
	/// カードスキル成長率データ
	/// </summary>
	public class CardSkillGrowType
	{
		/// <summary>
		/// カードスキルタイプ
		/// </summary>
		public int card_type;

		/// <summary>
		/// レアリティ
		/// </summary>
		public int rarity;

		/// <summary>
		/// スキルレベル
		/// </summary>
		public int level;

		/// <summary>
		/// 成長倍率
		/// </summary>
		public float grow;
	};


	/// <summary>
	/// カードリーダスキルマスタ
	/// </summary>
	public class CardLeaderSkillMst : MasterBase.ActiveTime
	{
		/// <summary>
		/// ID
		/// </summary>
		public int leader_skill_mst_id;

		/// <summary>
		/// カードマスタID
		/// </summary>
		public int card_mst_id;

		/// <summary>
		/// カードリーダスキル詳細マスタID
		/// </summary>
		public int leader_skill_detail_mst_id;

		/// <summary>
		/// 補正計算順
		/// </summary>
		public int priority;
	};

	/// <summary>
	/// カードリーダスキル詳細マスタ
	/// </summary>
	public class CardLeaderSkillDetail
	{
		/// <summary>
		/// 詳細マスタID
		/// </summary>
		public int leader_skill_detail_mst_id;

		/// <summary>
		/// 名称
		/// </summary>
		public string name;

		/// <summary>
		/// スキルの効果種類
		/// </summary>
		public int type;

		/// <summary>
		/// スキルの効果値
		/// </summary>
		public double value;

		/// <summary>
		/// 効果対象条件マスタID
		/// </summary>
		public int target_terms_mst_id;
	
		/// <summary>
		/// 発動タイミング条件マスタID
		/// </summary>
		public int proc_terms_mst_id;

		/// <summary>
		/// 説明文
		/// </summary>
		public string text;
	};

	/// <summary>
	/// カード情報内の定数を管理するマスター.
	/// </summary>
	public class CardCommonSystemMst : MasterBase.System
	{
		/// <summary>
		/// カード購入可能枚数.
		/// </summary>
		public int card_buy_limit;
		/// <summary>
		/// 限界突破回数.
		/// </summary>
		public int limit_break_max;
		/// <summary>
		/// 限界突破によってレベル増加量(N).
		/// </summary>
		public int limit_break_n_add_level;
		/// <summary>
		/// 限界突破によってレベル増加量(R).
		/// </summary>
		public int limit_break_r_add_level;
		/// <summary>
		/// 限界突破によってレベル増加量(SR).
		/// </summary>
		public int limit_break_sr_add_level;
		/// <summary>
		/// 限界突破によってレベル増加量(UR).
		/// </summary>
		public int limit_break_ur_add_level;
	};

	/// <summary>
	/// コンバインするグループ情報.
	/// </summary>
	public class CardCombineGroup : MasterBase.GroupMst
	{
		/// <summary>
		/// コンバインするカードの枚数
		/// </summary>
		public int num;

	};

	/// <summary>
	/// 著作権グループ情報.
	/// </summary>
	public class CardCopyrightGroup : MasterBase.GroupMst
	{
		
	};

	/// <summary>
	/// 絆上限レベル情報マスタ
	/// </summary>
	public class CardRevolMst
	{
		/// <summary>
		/// 元カードのID
		/// </summary>
		public int awaking_original_id;

		/// <summary>
		/// リボルカードマスタID
		/// </summary>
		public int revol_card_mst_id;

		/// <summary>
		/// 中間絆インデックス番号(絆上限1)
		/// </summary>
		public int half_index;

		/// <summary>
		/// 絆上限レベル(絆上限1)
		/// </summary>
		public int kizuna_1;

		/// <summary>
		/// 絆上限レベル(絆上限2)
		/// </summary>
		public int kizuna_2;

		/// <summary>
		/// 絆上限レベル(絆上限3)
		/// </summary>
		public int kizuna_3;

		/// <summary>
		/// 絆上限レベル(絆上限4)
		/// </summary>
		public int kizuna_4;

		/// <summary>
		/// 絆上限レベル(絆上限5)
		/// </summary>
		public int kizuna_5;

		/// <summary>
		/// 絆上限レベル(絆上限6)
		/// </summary>
		public int kizuna_6;

		/// <summary>
		/// 絆上限レベル(絆上限7)
		/// </summary>
		public int kizuna_7;

		/// <summary>
		/// 絆上限レベル(絆上限8)
		/// </summary>
		public int kizuna_8;

		/// <summary>
		/// 絆上限レベル(絆上限9)
		/// </summary>
		public int kizuna_9;

		/// <summary>
		/// 絆上限レベル(絆上限10)
		/// </summary>
		public int kizuna_10;

		/// <summary>
		/// 絆上限レベル(絆上限11)
		/// </summary>
		public int kizuna_11;

		/// <summary>
		/// 絆上限レベル(絆上限12)
		/// </summary>
		public int kizuna_12;

		/// <summary>
		/// 絆上限レベル(絆上限13)
		/// </summary>
		public int kizuna_13;

		/// <summary>
		/// 絆上限レベル(絆上限14)
		/// </summary>
		public int kizuna_14;

		/// <summary>
		/// 絆上限レベル(絆上限15)
		/// </summary>
		public int kizuna_15;

		/// <summary>
		/// 絆上限レベル(絆上限16)
		/// </summary>
		public int kizuna_16;

		/// <summary>
		/// 絆上限レベル(絆上限17)
		/// </summary>
		public int kizuna_17;

		/// <summary>
		/// 絆上限レベル(絆上限18)
		/// </summary>
		public int kizuna_18;

		/// <summary>
		/// 絆上限レベル(絆上限19)
		/// </summary>
		public int kizuna_19;

		/// <summary>
		/// 絆上限レベル(絆上限20)
		/// </summary>
		public int kizuna_20;

		/// <summary>
		/// 絆上限レベル(絆上限21)
		/// </summary>
		public int kizuna_21;

		/// <summary>
		/// 絆上限レベル(絆上限22)
		/// </summary>
		public int kizuna_22;

		/// <summary>
		/// 絆上限レベル(絆上限23)
		/// </summary>
		public int kizuna_23;

		/// <summary>
		/// 絆上限レベル(絆上限24)
		/// </summary>
		public int kizuna_24;

		/// <summary>
		/// 絆上限レベル(絆上限25)
		/// </summary>
		public int kizuna_25;

		/// <summary>
		/// 絆上限レベル(絆上限26)
		/// </summary>
		public int kizuna_26;

		/// <summary>
		/// 絆上限レベル(絆上限27)
		/// </summary>
		public int kizuna_27;

		/// <summary>
		/// 絆上限レベル(絆上限28)
		/// </summary>
		public int kizuna_28;

		/// <summary>
		/// 絆上限レベル(絆上限29)
		/// </summary>
		public int kizuna_29;

		/// <summary>
		/// 絆上限レベル(絆上限30)
		/// </summary>
		public int kizuna_30;

		/// <summary>
		/// 使用フラグ
		/// </summary>
		public bool active_flg;

		/// <summary>
		/// This is a public, writable field rather than a constant. GetActualMaxValue reads it as
		/// the number of slots to scan, so it should stay at 30, the count of kizuna_ fields.
		/// </summary>
		public int length = 30;

		// 指定インデックス絆上限を返してくれる関数.
		public int getValue( int _idx )
		{
			// The index is 1-based: 1 maps to kizuna_1 and 30 to kizuna_30. There is no slot 0.
			switch( _idx )
			{
				// Each case maps one index to its own field. There is no array behind these
				// fields, so the mapping has to be kept by hand if fields are renamed or added.
				case 1: return kizuna_1;
				case 2: return kizuna_2;
				case 3: return kizuna_3;
				case 4: return kizuna_4;
				case 5: return kizuna_5;
				case 6: return kizuna_6;
				case 7: return kizuna_7;
				case 8: return kizuna_8;
				case 9: return kizuna_9;
				case 10: return kizuna_10;
				case 11: return kizuna_11;
				case 12: return kizuna_12;
				case 13: return kizuna_13;
				case 14: return kizuna_14;
				case 15: return kizuna_15;
				case 16: return kizuna_16;
				case 17: return kizuna_17;
				case 18: return kizuna_18;
				case 19: return kizuna_19;
				case 20: return kizuna_20;
				case 21: return kizuna_21;
				case 22: return kizuna_22;
				case 23: return kizuna_23;
				case 24: return kizuna_24;
				case 25: return kizuna_25;
				case 26: return kizuna_26;
				case 27: return kizuna_27;
				case 28: return kizuna_28;
				case 29: return kizuna_29;
				case 30: return kizuna_30;
			}

			// Any index outside 1..30, including 0 and negative values, reads as a cap of 0
			// instead of throwing.
			return 0;
		}

		// 中間ルートの絆上限値を返す関数
		public int getHalfValue()
		{
			// A half_index outside 1..30 gives 0, the same as an unset cap.
			return this.getValue( half_index );
		}

		/// <summary> 覚醒最大絆値或いは、絆最大絆値を返す。 </summary>
		[Obsolete("getMaxValue is Obsolete. Use GetActualMaxValue", true )]
		public int getMaxValue()
		{
			// The Obsolete attribute is marked as an error, so any call to this method fails to
			// compile. Callers must use GetActualMaxValue, which does not assume the last slot
			// holds the largest cap.
			return this.getValue(this.length);
		}

		/// <summary> 本当の最大絆値を返す。 </summary>
		public int GetActualMaxValue()
		{
			// Starts at 0, so a record whose caps are all zero, or whose length is 0 or less,
			// returns 0.
			int maxKizunaLv = 0;
			// The slots are 1-based, so the loop runs from 1 through length inclusive. Raising
			// length above 30 only adds slots that read as 0 and leaves the result unchanged.
			for( int i = 1 ; i <= this.length ; ++i )
			{
				// Taking the maximum over every slot means unused zero slots and caps stored out
				// of order cannot lower the result. For example, kizuna_1 = 40, kizuna_2 = 60 and
				// the rest 0 gives 60, while getValue(30) would give 0.
				maxKizunaLv = System.Math.Max( maxKizunaLv, this.getValue( i ) );
			}

			// This is the largest cap among slots 1..length, not the value of any particular slot.
			return maxKizunaLv;
		}
	}
	
	/// <summary>
	/// ガチャ　期間情報.
	/// </summary>
	public class GachaGaiaMst
	{
		/// <summary>
		/// ガチャID.
		/// </summary>
		public int gacha_id;
		/// <summary>
		/// ガチャtype.
		/// </summary>
		public int gacha_type_id;
		/// <summary>
		/// ガチャ名.
		/// </summary>
		public string gacha_name;
		/// <summary>
		/// ガチャ期間(開始).
		/// </summary>
		public string effective_from;
		/// <summary>
		/// ガチャ期間(終了).
		/// </summary>
		public string effective_to;
	};
	
	/// <summary>
	/// ガチャ　グループ情報.
	/// </summary>
	public class GachaGaiaGroup
	{
		/// <summary>
		/// ガチャグループID
		/// </summary>
		public int gacha_group_id;
		/// <summary>
		/// ガチャ情報.
		/// </summary>
		public int gacha_id;
		/// <summary>
		/// レアリティ.
		/// </summary>
		public int rarity;
		/// <summary>
		/// 倍率.
		/// </summary>
		public float rate;
	};
	
	/// <summary>
	/// ガチャ　カード情報.
	/// </summary>
	public class GachaGaiaCard
	{
		/// <summary>
		/// ガチャカードID
		/// </summary>
		public int gacha_card_id;
		/// <summary>
		/// ガチャグループID
		/// </summary>
		public int gacha_group_id;
		/// <summary>
		/// アセット種別.
		/// </summary>
		public int asset_type_id;
		/// <summary>
		/// アセットID.
		/// </summary>
		public int asset_id;
		/// <summary>
		/// 枚数
		/// </summary>
		public int asset_count;
	};

	/// <summary>
	/// ガチャ　GAIAの確率表示テーブル
	/// </summary>
	public class GachaGaiaDisplayRate
	{
		/// <summary>
		/// ガチャID
		/// </summary>
		public int gacha_id;
		/// <summary>
		/// レアリティ
		/// </summary>
		public int rarity;
		/// <summary>
		/// 確率
		/// </summary>
		public string percent;
		/// <summary>
		/// このレコード作成日時
		/// </summary>
		public string created_time;
		/// <summary>
		/// このレコード作成者ID
		/// </summary>
		public int created_admin_id;
		/// <summary>
		/// このレコード更新日時
		/// </summary>
		public string updated_time;
		/// <summary>
		/// このレコード更新者ID
		/// </summary>
		public int updated_admin_id;
	}
	
	/// <summary>
	/// シアターアバター.
	/// </summary>
	public class TheatreAvatarMst : MasterBase.ActiveTime
	{
		/// <summary>
		/// マスタID.
		/// </summary>
		public int theatre_avatar_mst_id;
		/// <summary>
		/// 名前.
		/// </summary>
		public string name;
		/// <summary>
		/// ユニティアセット.
		/// </summary>
		public string unityasset;
		/// <summary>
		/// 説明文.
		/// </summary>
		public string text;
		/// <summary>
		/// 種類.
		/// </summary>
		public int type;
		/// <summary>
		/// 必要ポイント
		/// </summary>
		public int price;
		/// <summary>
		/// 必要ジュエル
		/// </summary>
		public int jewel;
		/// <summary>
		/// 表示順.
		/// </summary>
		public int position;
		/// <summary>
		/// スキルマスタID.
		/// </summary>
		public int theatre_skill_mst_id;
		/// <summary>
		/// シリーズマスタID.
		/// </summary>
		public int series_mst_id;
		/// <summary>
		/// 表示優先度.
		/// </summary>
		public int priority;
		/// <summary>
		/// 緩和条件マスターID.
		/// </summary>
		public int sub_terms_mst_id;
		/// <summary>
		/// 解放条件マスターID.
		/// </summary>
		public int main_terms_mst_id;
		/// <summary>
		/// 販売有無.
		/// </summary>
		public bool sale_flg;
	};
	

	/// <summary>
	/// バックステージマスター.
	/// </summary>
	public class BackstagePresentMst : MasterBase.ActiveTime
	{
		/// <summary>
		/// ID.
		/// </summary>
		public int backstage_present_mst_id;
		/// <summary>
		/// 名前.
		/// </summary>
		public string name;
		/// <summary>
		/// 画像.
		/// </summary>
		public string image;
		/// <summary>
		/// 説明文.
		/// </summary>
		public string flavor_text;
		/// <summary>
		/// 価格.
		/// </summary>
		public int price;
		/// <summary>
		/// ジュエル価格.
		/// </summary>
		public int jewel;
		/// <summary>
		/// テンション加算量
		/// </summary>
		public int tension;
		/// <summary>
		/// ラブリー度.
		/// </summary>
		public int lovely;
		/// <summary>
		/// 優先値.
		/// </summary>
		public int priority;
		/// <summary>
		/// 条件緩和
		/// </summary>
		public int sub_terms_mst_id;
		/// <summary>
		/// 解放条件.
		/// </summary>
		public int main_terms_mst_id;
		/// <summary>
		/// 販売フラグ.
		/// </summary>
		public bool sale_flg;
	};
	
	/// <summary>
	/// ユーザーデータのシステム情報（パラメーター）.
	/// </summary>
	public class UserDataSystem : MasterBase.System
	{
		/// <summary>
		/// レベル制限
		/// </summary>
		public int level_limit;
		
		/// <summary>
		/// カード枠制限
		/// </summary>
		public int card_limit;
		
		/// <summary>
		/// フレンド制限
		/// </summary>
		public int friend_limit;
		
		/// <summary>
		/// スタミナ回復時間
		/// </summary>
		public int stamina_recover_time;
		
		/// <summary>
		/// スタミナ回復に必要なジュエル数.
		/// </summary>
		public int stamina_heal_jewel_num;
		
		/// <summary>
		/// テンション上限値.
		/// </summary>
		public int tension_limit;
		
		/// <summary>
		/// テンション消費量
		/// </summary>
		public int tension_used;
		
		/// <summary>
		/// プレゼントBOX最大数.
		/// </summary>
		public int present_limit;
		
		/// <summary>
		/// カード拡張に必要なポイント数
		/// </summary>
		public int add_card_having_price;
		
		/// <summary>
		/// カード拡張にかかるカード枚数
		/// </summary>
		public int add_card_having_num;
	}


	/// <summary>
	/// ユーザーレベルに紐づくステータスの最大値
	/// </summary>
	public class UserDataLv
	{
		/// <summary>
		/// レベル
		/// </summary>
		public int lv;

		/// <summary>
		/// 必要経験値
		/// </summary>
		public int exp;

		/// <summary>
		/// スタミナの最大値
		/// </summary>
		public int stamina_max;

		/// <summary>
		/// フレンド最大数.
		/// </summary>
		public int friend_max;

		/// <summary>
		/// 所持カード最大値
		/// </summary>
		public int card_max;

		/// <summary>
		/// 観客最大数
		/// </summary>
		public int spectator_max;

		/// <summary>
		/// 個々の感動度合い最大値.
		/// </summary>
		public int emotional_max;

		/// <summary>
		/// コレクションツリー開放フラグ.
		/// </summary>
		public int collection_tree_flg;
	};
	
	
	/// <summary>
	///公演に使用されるマスター.
	/// </summary>
	public class PerformMst : MasterBase.ActiveTime
	{
		
		/// <summary>
		/// 公演マスタID.
		/// </summary>
		public int perform_publicly_mst_id;
		
		/// <summary>
		/// 種類.
		/// </summary>
		public int type;
		
		/// <summary>
		/// 作品グループID.
		/// </summary>
		public int perform_publicly_musical_group_mst_id;
		
		/// <summary>
		/// 公演名.
		/// </summary>
		public string title;
		
		/// <summary>
		/// ユニティアセット.
		/// </summary>
		public string unityasset;
		
		/// <summary>
		/// 説明文.
		/// </summary>
		public string flavor_text;
		
		/// <summary>
		/// rank.
		/// </summary>
		public int rank;
		
		/// <summary>
		/// 区分.
		/// </summary>
		public int segment;
		
		/// <summary>
		/// 難易度.
		/// </summary>
		public int level;
		
		/// <summary>
		/// 属性.
		/// </summary>
		public int attribute;
		
		/// <summary>
		/// コスト.
		/// </summary>
		public int cost;
		
		/// <summary>
		/// BAD時のダメージ値.
		/// </summary>
		public int bad_damage_value;
		
		/// <summary>
		/// ブーイング時のダメージ値.
		/// </summary>
		public int boo_damage_value;
		
		/// <summary>
		/// 譜面の数
		/// </summary>
		public int note_max;
		
		/// <summary>
		/// ストーリー種類1
		/// </summary>
		public int story_type_1;
		
		/// <summary>
		/// ストーリーマスタID1.
		/// </summary>
		public int story_mst_id_1;
		
		/// <summary>
		/// ストーリー種類2
		/// </summary>
		public int story_type_2;
		
		/// <summary>
		/// ストーリーマスタID2
		/// </summary>
		public int story_mst_id_2;
		
		/// <summary>
		/// ストーリー種類3
		/// </summary>
		public int story_type_3;
		
		/// <summary>
		/// ストーリーマスタID3
		/// </summary>
		public int story_mst_id_3;
		
		/// <summary>
		/// 基本ドロップアイテムマスタID.
		/// </summary>
		public int reward_default_dropitem_mst_id;
		
		/// <summary>
		/// ランク報酬管理マスタID.
		/// </summary>
		public int reward_rank_manager_mst_id;
		
		/// <summary>
		/// コンボ報酬管理マスタID.
		/// </summary>
		public int reward_combo_manager_mst_id;
		
		/// <summary>
		/// MC報酬管理マスタID.
		/// </summary>
		public int reward_mc_manager_mst_id;
		
		/// <summary>
		/// フル報酬管理マスタID.
		/// </summary>
		public int reward_full_manager_mst_id;
		
		/// <summary>
		/// クリア報酬管理マスタID.
		/// </summary>
		public int reward_clear_manager_mst_id;
		
		/// <summary>
		/// 出現条件タイプ.
		/// </summary>
		public int origin_terms_type;
		
		/// <summary>
		/// 出現条件値.
		/// </summary>
		public int origin_terms_value;
		
		/// <summary>
		/// 緩和条件マスターID.
		/// </summary>
		public int sub_terms_mst_id;
		
		/// <summary>
		/// 解放条件マスターID.
		/// </summary>
		public int main_terms_mst_id;
		
		/// <summary>
		/// パフォーマンスボーダー(S).
		/// </summary>
		public int performance_border_s;
		
		/// <summary>
		/// パフォーマンスボーダー(C).
		/// </summary>
		public int performance_border_c;
		
		/// <summary>
		/// リトライに使用するジュエル数.
		/// </summary>
		public int retry_used_jewel_num;
	};
	

	/// <summary>
	/// 公演に使われるマスター.
	/// </summary>
	public class PerformSystem : MasterBase.System
	{
		/// <summary>
		/// 他のプレイヤーのキャラが出る最大数.
		/// </summary>
		public int other_friend_actor_max;
		
		/// <summary>
		/// 同属性数.
		/// </summary>
		public int same_attribute_num;
		
		/// <summary>
		/// 検索レベル幅.
		/// </summary>
		public int search_between_level;
		
		/// <summary>
		/// フレンドガチャ ポイント.
		/// </summary>
		public int appear_friend_gacha_point;
		
		/// <summary>
		/// 他プレイヤー ポイント.
		/// </summary>
		public int appear_other_gacha_point;
		
		/// <summary>
		/// 使用カード ポイント.
		/// </summary>
		public int appear_used_gacha_point;
		
		/// <summary>
		/// 使用報酬カウント上限.
		/// </summary>
		public int appear_used_reward_count_max;
		
		/// <summary>
		/// デフォルトMCボイスID.
		/// </summary>
		public int default_mc_voice_id;
	};
	
	
	/// <summary>
	/// 公演配属グループ.
	/// </summary>
	public class PerformMusicalGroup
	{
		/// <summary>
		/// グループマスターID.
		/// </summary>
		public int group_mst_id;
		
		/// <summary>
		/// イベントタイプ.
		/// </summary>
		public int event_type;
		
		/// <summary>
		/// 公演名.
		/// </summary>
		public string name;
		
		/// <summary>
		/// ローマ字名.
		/// </summary>
		public string rome_name;
		
		/// <summary>
		/// 作者名.
		/// </summary>
		public string writer;
		
		/// <summary>
		/// 作曲者名.
		/// </summary>
		public string composer;
		
		/// <summary>
		/// シリーズID.
		/// </summary>
		public int series_mst_id;
		
		/// <summary>
		/// サウンドCPK.
		/// </summary>
		public string sound_cpk;
		
		/// <summary>
		/// ノーツCPK.
		/// </summary>
		public string note_cpk;
		
		/// <summary>
		/// 説明文.
		/// </summary>
		public string flavor_text;
		
		/// <summary>
		/// 説明文（補足）.
		/// </summary>
		public string commentary_text;
		
		/// <summary>
		/// 歌唱者.
		/// </summary>
		public string vocalist;
		
		/// <summary>
		/// index_priority.
		/// </summary>
		public int index_priority;
		
		/// <summary>
		/// ジャケット画像.
		/// </summary>
		public string jacket_image;
		
		/// <summary>
		/// バックグラウンド画像.
		/// </summary>
		public string bg_image;
	};

	/// <summary>
	/// 公演シリーズボーナス.
	/// </summary>
	public class PerformSeriesBonus : MasterBase.ActiveTime
	{
		/// <summary>
		/// レアリティ.
		/// </summary>
		public int rariry;
		
		/// <summary>
		/// 覚醒状態.
		/// </summary>
		public int awake;
		
		/// <summary>
		/// ボーナス得点.
		/// </summary>
		public int bonus;
	};

	/// <summary>
	/// 公演中声掛けのカードマスター.
	/// </summary>
	public class PerformPubliclyMcCard
	{
		/// <summary>
		/// cpk名.
		/// </summary>
		public string sound_cpk;

		/// <summary>
		/// カードID.
		/// </summary>
		public int card_mst_id;
		
		/// <summary>
		/// 声掛けID.
		/// </summary>
		public int mc_voice_id;
	}
	
	/// <summary>
	/// 公演 コンボ報酬の入手条件
	/// </summary>
	public class PerformPubliclyComboRewardBoost : MasterBase.System
	{
	
		/// <summary>
		/// 報酬グループID.
		/// </summary>
		public int group_id;
		
		/// <summary>
		/// 公演グループマスターID.
		/// </summary>
		public int perform_publicly_group_mst_id;
		
		/// <summary>
		/// アセットID.
		/// </summary>
		public int asset_id;
		
		/// <summary>
		/// アセットタイプ.
		/// </summary>
		public int asset_type;
		
		/// <summary>
		/// 上昇コンボフラグ.
		/// </summary>
		public int up_combo_flg;
		
		/// <summary>
		/// 上昇MCフラグ.
		/// </summary>
		public int	up_mc_flg;		
	};
	
	/// <summary>
	/// 公演 コンボ報酬のカード別確率
	/// </summary>
	public class PerformPubliclyComboRewardRate : MasterBase.System
	{
		/// <summary>
		/// カードID.
		/// </summary>
		public int card_id;
		
		/// <summary>
		/// コンボ報酬ブーストID.
		/// </summary>
		public int combo_reward_boost_id;
		
		/// <summary>
		/// 上昇率.
		/// </summary>
		public float rate;
	};
	
	/// <summary>
	/// 公演　衣装シリーズボーナス.
	/// </summary>
	public class PerformDressBonus
	{
		/// <summary>
		/// Number of items in a dress series.
		/// </summary>
		public int num;
		/// <summary>
		/// Bonus granted for that number.
		/// </summary>
		public int bonus;
	};
	
	/// <summary>
	/// 公演テンション条件ボーナス効果.
	/// </summary>
	public class PerformTensionBonus
	{
		/// <summary>
		/// 公演テンションマスターID.
		/// </summary>
		public int perform_publicly_tension_bonus_mst_id;

		/// <summary>
		/// 効果テキスト.
		/// </summary>
		public string effect_text;
		
		/// <summary>
		/// 効果の種類.
		/// </summary>
		public int effect_type;
		
		/// <summary>
		/// 値.
		/// </summary>
		public int effect_value;
		
		/// <summary>
		/// コスト.
		/// </summary>
		public int cost;

		/// <summary>
		/// 画像名.
		/// </summary>
		public string image_name;

		/// <summary>
		/// フラグ.
		/// </summary>
		public bool active_flg;
	};

	/// <summary> ストーリーシステムパラメータ </summary>
	public class StorySystem : MasterBase.System
	{
		/// <summary> チャプター上限数 </summary>
		public int chapter_limit;
	};
	/// <summary> メインストーリーマスター </summary>
	public class StoryMain : MasterBase.DramaMst
	{
		/// <summary> チャプターマスターID </summary>
		public int chapter_mst_id;
	};
	/// <summary> 新人ストーリーマスター </summary>
	public class StoryNewbie : MasterBase.DramaMst
	{
		/// <summary> キャラクターマスターID </summary>
		public int character_mst_id;
	};
	/// <summary> メンバーストーリーマスター </summary>
	public class StoryMember : MasterBase.DramaMst
	{
		/// <summary> キャラクターマスターID </summary>
		public int character_mst_id;
		
		/// <summary> カードグループマスターID </summary>
		public int card_group_mst_id;
	};
	/// <summary> ラブリーストーリーマスター </summary>
	public class StoryLovely : MasterBase.DramaMst
	{
		/// <summary> キャラクターマスターID </summary>
		public int character_mst_id;
	};
	/// <summary> バックステージストーリーマスター </summary>
	public class StoryBackstage : MasterBase.StoryMst
	{
		/// <summary> バックステージプレゼントマスターID </summary>
		public int backstage_present_mst_id;
		
		/// <summary> キャラクターマスターID </summary>
		public int character_mst_id;
		
		/// <summary> 必要ラブリーLV下限 </summary>
		public int lovely_lv_min;
		
		/// <summary> 必要ラブリーLV上限  </summary>
		public int lovely_lv_max;
		
		/// <summary> 変換確率 </summary>
		public int percent;
	};
	/// <summary> イベントストーリーマスター </summary>
	public class StoryEvent : MasterBase.DramaMst
	{
		/// <summary> イベントマスターID </summary>
		public int event_mst_id;
	};
	/// <summary> ストーリークリア報酬 </summary>
	public class StoryClearReward
	{
		/// <summary> マスターID </summary>
		public int story_clear_reward_mst_id;
		
		/// <summary> アイテムタイプID </summary>
		public int asset_type;
		
		/// <summary> アイテムID </summary>
		public int asset_id;
		
		/// <summary> 個数 </summary>
		public int asset_num;
	};

	/// <summary> スキルパラメーター持ち固定型のベーススキルの継続情報マスター </summary>
	public class SkillContinueTerms : MasterBase.SkillParamMst
	{
	};

	/// <summary> スキルパラメーター持ち固定型のベーススキルの発動情報マスター </summary>
	public class SkillProcTerms : MasterBase.SkillParamMst
	{
	};

	/// <summary> スキルパラメーター持ち固定型のベーススキルの対象情報マスター </summary>
	public class SkillTargetTerms : MasterBase.SkillParamMst
	{
	};

	/// <summary> キャラクターラブリーデータ </summary>
	public class CharacterLovely
	{
		/// <summary> キャラクターマスターID </summary>
		public int character_mst_id;
		
		/// <summary> ラブリーレベル </summary>
		public int level;
		
		/// <summary> 経験値 </summary>
		public int exp;
		
		/// <summary> ストーリーマスターID </summary>
		public int story_mst_id;
		
		/// <summary> 条件マスターID </summary>
		public int terms_mst_id;
		
		/// <summary> コレクションツリー解放 </summary>
		public int collection_tree_flg;
	};

	/// <summary> CPKバージョン </summary>
	public class CpkVersion : MasterBase.System
	{
		/// <summary> CPKのファイル名 </summary>
		public string cpk_file_name;
		
		/// <summary> ダウンロードステージ </summary>
		public int download_stage;
		
		/// <summary> ステージに紐づくか </summary>
		public bool bind_on_stage;
		
		/// <summary> 優先度 </summary>
		public int priority;
		
		/// <summary> 容量 </summary>
		public long sum;
	}

	/// <summary> イベント管理 </summary>
	public class EventManager : MasterBase.System
	{
		/// <summary> 設定タイプ </summary>
		public int config_type;
		
		/// <summary> 設定マスターID </summary>
		public int config_mst_id;
		
		/// <summary> インデックス </summary>
		public int index;
		
		/// <summary> イベントタイトル </summary>
		public string title;
		
		/// <summary> アセット名 </summary>
		public string img;
		
		/// <summary> 説明文 </summary>
		public string text;
		
		/// <summary> イベントポイントの倍率（百分率100ベース）</summary>
		public int event_point_magni;

		/// <summary> イベントアイテムの倍率（百分率100ベース）</summary>
		public int event_item_magni;
	}

	/// <summary> ポイント報酬設定 </summary>
	public class EventPointRewardDrop : MasterBase.System
	{
		/// <summary> イベント管理のマスターID </summary>
		public int manager_mst_id;

		/// <summary> インデックス </summary>
		public int index;

		/// <summary> ポイント区切り </summary>
		public int point_range;

		/// <summary> 報酬アイテムのマスターID </summary>
		public int reward_item_mst_id;
	}

	/// <summary> ポイント報酬アイテム </summary>
	public class EventPointRewardItem : MasterBase.ItemMst
	{
		public int id;

		/// <summary>
		/// The record's own id serves as its master key.
		/// </summary>
		public virtual int GetMasterKey()
		{
			return this.id;
		}

		/// <summary>
		/// This is the number of item slots this reward record reports, kept separate from the
		/// count reported by the other reward item types.
		/// </summary>
		public override int length
		{
			get
			{
				// Point rewards report 5 slots.
				return 5;
			}
		}
	}

	/// <summary> ランキング報酬設定 </summary>
	public class EventRankingRewardRange : MasterBase.System
	{
		/// <summary> イベント管理のマスターID </summary>
		public int manager_mst_id;

		/// <summary> ランキングタイプ </summary>
		public int ranking_type;
		/// <summary> インデックス </summary>
		public int index;

		/// <summary> 順位下限 </summary>
		public int rank_min;
		/// <summary> 順位上限 </summary>
		public int rank_max;

		/// <summary> 報酬アイテムのマスターID </summary>
		public int reward_item_mst_id;
		
		/// <summary> 特別報酬の同意項目マスターID </summary>
		public int reward_agree_mst_id;
	}

	/// <summary> ランキング報酬アイテム </summary>
	public class EventRankingRewardItem : MasterBase.ItemMst
	{
		public int id;
			        
		/// <summary>
		/// The record's own id serves as its master key.
		/// </summary>
		public virtual int GetMasterKey ()
		{
			return this.id;
		}
		            
		public override int length {
			get {
				// Ranking rewards report 8 slots.
				return 8;
			}
		}
	}

	/// <summary> ランキング報酬同意項目 </summary>
	public class EventRankingRewardAgree : MasterBase.System
	{
		/// <summary> 報酬同意項目マスターID1 </summary>
		public int user_agree_mst_id_1;

		/// <summary> 報酬同意項目マスターID2 </summary>
		public int user_agree_mst_id_2;

		/// <summary> 報酬同意項目マスターID3 </summary>
		public int user_agree_mst_id_3;

		/// <summary> 報酬同意項目マスターID4 </summary>
		public int user_agree_mst_id_4;

		/// <summary> 報酬同意項目マスターID5 </summary>
		public int user_agree_mst_id_5;

		/// <summary> 報酬同意項目マスターID6 </summary>
		public int user_agree_mst_id_6;

		/// <summary> 報酬同意項目マスターID7 </summary>
		public int user_agree_mst_id_7;

		/// <summary> 最大値の取得 </summary>
		public virtual int length
		{
			// This is the upper bound that getAgreeMstID checks its 1-based index against.
			get
			{
				return 7;
			}
		}

		/// <summary> 1始まりの添字番号で同意項目を取得する。 </summary>
		/// <param name="_idx"> 1始まりの番号 </param>
		/// <returns> 同意項目マスターID </returns>
		public int getAgreeMstID(int _idx)
		{
			// 添字の妥当性
			if( _idx < 1 || _idx > this.length )
			{
				// An out-of-range index is only logged. Execution continues into the switch, which
				// then falls through to return 0.
				Debug.LogError( "Error:IndexOutOfBounds" );
			}
			
			// The cases cover 1 through 7 only, matching the length of 7 and the seven
			// user_agree_mst_id_ fields. A new field needs both a new case here and a new length.
			switch (_idx) {
			case 1:
				return user_agree_mst_id_1;
			case 2:
				return user_agree_mst_id_2;
			case 3:
				return user_agree_mst_id_3;
			case 4:
				return user_agree_mst_id_4;
			case 5:
				return user_agree_mst_id_5;
			case 6:
				return user_agree_mst_id_6;
			case 7:
				return user_agree_mst_id_7;
			}
			// Reached for any index outside 1..7, so callers get 0 rather than an exception.
			return 0;
		}
	}

	/// <summary> ストーリーイベント設定 </summary>
	public class EventStoryConfig : MasterBase.System
	{
		/// <summary> ポイントアイテムの名前 </summary>
		public string point_name;
		
		/// <summary> ポイントアイテムのアセット名 </summary>
		public string point_unityasset;
		
		/// <summary> ポイントアイテムの送付数</summary>
		public int point_send_num;

		/// <summary> ポイント上限時ポイント付与率（百分率） </summary>
		public decimal point_full_magni;

		/// <summary> ポートポイント倍率 </summary>
		public decimal point_port_magni;

		/// <summary> S評価時獲得ポイント倍率 </summary>
		public decimal point_rank_s_magni;

		/// <summary> A評価時獲得ポイント倍率 </summary>
		public decimal point_rank_a_magni;

		/// <summary> B評価時獲得ポイント倍率 </summary>
		public decimal point_rank_b_magni;

		/// <summary> C評価時獲得ポイント倍率 </summary>
		public decimal point_rank_c_magni;

		/// <summary> D評価時獲得ポイント倍率 </summary>
		public decimal point_rank_d_magni;



		/// <summary> EASYステージ獲得ポイント倍率 </summary>
		public decimal point_easy_magni;

		/// <summary> NORMALステージ獲得ポイント倍率 </summary>
		public decimal point_normal_magni;

		/// <summary> HARDステージ獲得ポイント倍率 </summary>
		public decimal point_hard_magni;

		/// <summary> EXPERTステージ獲得ポイント倍率 </summary>
		public decimal point_export_magni;

		/// <summary> MASTERステージ獲得ポイント倍率 </summary>
		public decimal point_master_magni;

		/// <summary> SPECIALステージ獲得ポイント倍率 </summary>
		public decimal point_special_magni;

		/// <summary> 演出演者ポイント獲得ボーナス倍率上限 </summary>
		public decimal point_card_magni_limit;

		/// <summary> 演出演者スコアボーナス倍率上限 </summary>
		public decimal score_card_magni_limit;

		/// <summary> 完走報酬 </summary>
		public int complete_reward_mst_id;
		
		/// <summary> ランキング更新フラグ </summary>
		public bool active_ranking_flg;
	}

	/// <summary> ストーリーイベントコンテンツ </summary>
	public class EventStoryContents : MasterBase.System
	{
		/// <summary> 設定マスターID </summary>
		public int config_mst_id;

		/// <summary> インデックス </summary>
		public int index;

		/// <summary> 前のコンテンツマスターID </summary>
		public int before_contents_mst_id;

		/// <summary> 後のコンテンツマスターID </summary>
		public int after_contents_mst_id;

		/// <summary> 報酬マスターID </summary>
		public int clear_reward_mst_id;

		/// <summary> クリア報酬解除条件マスターID </summary>
		public int clear_unlock_mst_id;

		/// <summary> クリア条件マスターID </summary>
		public int clear_terms_mst_id;
	}

	/// <summary> ストーリーイベントクリア報酬 </summary>
	public class EventStoryClearReward : MasterBase.ItemMst
	{
		/// <summary> マスターID </summary>
		public int id;

		/// <summary> マスター主キーの取得 </summary>
		public virtual int GetMasterKey ()
		{
			// The record's own id serves as its master key.
			return this.id;
		}

		/// <summary> 設定可能最大個数の取得 </summary>
		public override int length
		{
			get {
				// Story clear rewards report 5 slots.
				return 5;
			}
		}
	}

	/// <summary> ストーリーイベントクリア報酬解除条件 </summary>
	public class EventStoryClearUnlock : MasterBase.Terms
	{
		
	}

	/// <summary> ストーリーイベントクリア条件 </summary>
	public class EventStoryClearTerms : MasterBase.Terms
	{
		
	}

	/// <summary> バトル制イベント設定 </summary>
	public class EventBattleConfig : MasterBase.System
	{
		/// <summary>ポイントアイテムの名前</summary>
		public string point_name;

		/// <summary> ポイントアイテムのアセット名 </summary>
		public string point_unityasset;

		/// <summary> ポイントアイテムの送付数 </summary>
		public int point_send_num;

		/// <summary> ポイントS評価ポイント獲得量倍率 </summary>
		public decimal point_rank_s_magni;

		/// <summary> ポイントA評価ポイント獲得量倍率 </summary>
		public decimal point_rank_a_magni;

		/// <summary> ポイントB評価ポイント獲得量倍率 </summary>
		public decimal point_rank_b_magni;

		/// <summary> ポイントC評価ポイント獲得量倍率 </summary>
		public decimal point_rank_c_magni;

		/// <summary> ポイントD評価ポイント獲得量倍率 </summary>
		public decimal point_rank_d_magni;

		/// <summary> ポイント順位1位ポイント獲得量倍率 </summary>
		public decimal point_ranking_1_magni;

		/// <summary> ポイント順位2位ポイント獲得量倍率 </summary>
		public decimal point_ranking_2_magni;

		/// <summary> ポイント順位3位ポイント獲得量倍率 </summary>
		public decimal point_ranking_3_magni;

		/// <summary> ポイント順位4位ポイント獲得量倍率 </summary>
		public decimal point_ranking_4_magni;

		/// <summary> ポイントEASYステージポイント獲得量倍率 </summary>
		public decimal point_easy_magni;

		/// <summary> ポイントNORMALステージポイント獲得量倍率 </summary>
		public decimal point_normal_magni;

		/// <summary> ポイントHARDステージポイント獲得量倍率 </summary>
		public decimal point_hard_magni;

		/// <summary> ポイントEXPERTステージポイント獲得量倍率 </summary>
		public decimal point_expert_magni;

		/// <summary> ポイントMASTERステージポイント獲得量倍率 </summary>
		public decimal point_master_magni;

		/// <summary> ポイント演出演者ポイント獲得ボーナス倍率上限 </summary>
		public decimal point_card_magni_limit;

		/// <summary> アイテムの名前 </summary>
		public string item_name;

		/// <summary> アイテムアセット名 </summary>
		public string item_unityasset;

		/// <summary> アイテムの送付数 </summary>
		public int item_send_num;

		/// <summary> アイテム上限時アイテム付与率（百分率） </summary>
		public decimal item_full_magni;

		/// <summary> ポートアイテム倍率 </summary>
		public decimal item_port_magni;

		/// <summary> アイテムEASYステージアイテム獲得量倍率 </summary>
		public decimal item_easy_magni;

		/// <summary> アイテムNORMALステージアイテム獲得量倍率 </summary>
		public decimal item_normal_magni;

		/// <summary> アイテムHARDステージアイテム獲得量倍率 </summary>
		public decimal item_hard_magni;

		/// <summary> アイテムEXPERTステージアイテム獲得量倍率 </summary>
		public decimal item_expert_magni;

		/// <summary> アイテムMASTERステージアイテム獲得量倍率 </summary>
		public decimal item_master_magni;

		/// <summary> アイテム演出演者アイテム獲得ボーナス倍率上限 </summary>
		public decimal item_card_magni_limit;

		/// <summary> 演出演者スコアボーナス倍率上限 </summary>
		public decimal score_card_magni_limit;

		/// <summary> ランダムジャケットアセット名 </summary>
		public string random_jacket_unityasset;

		/// <summary> ユーザー側のランキング更新フラグ </summary>
		public bool active_user_ranking_flg;
		
		/// <summary> キャラ別ランキングフラグ </summary>
		public bool active_char_ranking_flg;
		
		/// <summary> パーセンテージ表示フラグ </summary>
		public bool active_char_percent_flg;
		
		/// <summary> 楽曲ランダムフラグ </summary>
		public bool active_musical_random_flg;
	}

	/// <summary> イベントポイントブースト管理 </summary>
	public class EventPointBoostManager : MasterBase.System
	{
		/// <summary> イベント管理マスター </summary>
		public int event_manager_mst_id;

		/// <summary> ブーストグループマスターID </summary>
		public int boost_group_mst_id;

		/// <summary> 取得倍率ポイント </summary>
		public float point;

		/// <summary> 取得倍率チケット </summary>
		public float ticket;

		/// <summary> 制限 </summary>
		public int limit;

		/// <summary> 分数 </summary>
		public int minutes;

		/// <summary> ブーストの開始時間</summary>
		public string start_date;

		/// <summary> ブーストの終了時間 </summary>
		public string end_date;

		/// <summary> 有効フラグ</summary>
		public bool active_flg;
	}

	/// <summary> イベントポイントブーストコンテンツ（定義のみ有り） </summary>
	public class EventPointBoostContents
	{
	}

	/// <summary> イベントポイントブーストグループ（定義のみ有り） </summary>
	public class EventPointBoostGroup
	{
	}

	/// <summary>
	/// Card-specific score, point and ticket multipliers apply only between start_date and
	/// end_date, which are stored as strings, and only while active_flg is set.
	/// </summary>
	public class EventSpecialEffectCard : MasterBase.System
	{
		/// <summary> 注目演出管理ID </summary>
		public int manager_mst_id;

		/// <summary> 対象カードID </summary>
		public int card_mst_id;

		/// <summary> スコア倍率 </summary>
		public float score_magni;

		/// <summary> ポイント倍率 </summary>
		public float point_magni;

		/// <summary> チケット倍率 </summary>
		public float ticket_magni;

		/// <summary> 開始日時</summary>
		public string start_date;

		/// <summary> 終了日時</summary>
		public string end_date;

		/// <summary> ガチャ表示フラグ </summary>
		public bool show_gacha_flg;

		/// <summary> 有効フラグ</summary>
		public bool active_flg;
	}

	/// <summary> 協力プレイイベント設定 </summary>
	public class EventCoopConfig : MasterBase.System
	{
		/// <summary> ポイント名 </summary>
		public string point_name;

		/// <summary> ポイント画像 </summary>
		public string point_unityasset;

		/// <summary> ポイント通貨タイプ </summary>
		public int point_asset_type;

		/// <summary> ポイント通貨ID </summary>
		public int point_asset_id;

		/// <summary> ランキング更新フラグ </summary>
		public bool active_ranking_flg;
	}

	/// <summary> 協力プレイレイドマスター </summary>
	public class EventCoopRaidMst : MasterBase.System
	{
		/// <summary> 協力プレイ管理マスターID </summary>
		public int manager_mst_id;

		/// <summary> ポイント最大値 </summary>
		public ulong point_max;

		/// <summary> 最低値 </summary>
		public int point_border;

		/// <summary> 人数最大値 </summary>
		public int person_max;

		/// <summary> バトル時間 </summary>
		public int battle_time;

		/// <summary> 遭遇最大数 </summary>
		public int encount_max;

		/// <summary> 遭遇確率(百分率) </summary>
		public int encount_percent;

		/// <summary> 報酬タイプ </summary>
		public int reward_type;

		/// <summary> 報酬用マスターID </summary>
		public int reward_mst_id;
	}

	/// <summary> 協力プレイ報酬グループ </summary>
	public class EventCoopRewardGroup : MasterBase.GroupMst
	{
		
	}

	/// <summary> 協力プレイ報酬ドロップ </summary>
	public class EventCoopRewardDrop : MasterBase.System
	{
		/// <summary> グループID </summary>
		public int group_mst_id;

		/// <summary> インデックス </summary>
		public int index;

		/// <summary> ポイント条件 </summary>
		public ulong point_range;

		/// <summary> 報酬アイテムのマスターID </summary>
		public int reward_item_mst_id;
	}

	/// <summary> 協力プレイ報酬アイテム </summary>
	public class EventCoopRewardItem : MasterBase.ItemMst
	{
		/// <summary> ID </summary>
		public int id;

		/// <summary> マスタ主キーの取得 </summary>
		public int GetMasterKey()
		{
			// This method is neither virtual nor an override. It only returns the record's own id.
			return this.id;
		}

		/// <summary> 最大値 </summary>
		public override int length
		{
			get
			{
				// Coop rewards report 15 slots. This member overrides the base length, as the
				// other reward item types do.
				return 15;
			}
		}
	}


	/// <summary> ユーザー同意項目 </summary>
	public class UserAgree : MasterBase.System
	{
		/// <summary> 名前 </summary>
		public string name;

		/// <summary> 応援キャラ </summary>
		public int character_mst_id;

		/// <summary> レアリティ </summary>
		public int rarity;
	}


	/// <summary> ポイントアイテムマスター </summary>
	public class AssetMst
	{
		/// <summary> ポイントアイテムマスターID </summary>
		public int asset_id;

		/// <summary> アイテムタイプ </summary>
		public int type;

		/// <summary> カウントグループ </summary>
		public int count_group;

		/// <summary> ポイント名 </summary>
		public string name;

		/// <summary> 内部表記 </summary>
		public string internal_name;

		/// <summary> 説明文 </summary>
		public string description;

		/// <summary> ポイント画像 </summary>
		public string image;

		/// <summary> 値 </summary>
		public int value;

		/// <summary> 最大所持量 </summary>
		public int max_count;

		/// <summary> 単位 </summary>
		public string unit;

		/// <summary> 優先順位 </summary>
		public int priority;

		/// <summary> リスト使用フラグ </summary>
		public bool list_used_flg;

		/// <summary> 使用フラグ </summary>
		public bool active_flg;
	}

	
	/// <summary> コレクションツリーマスタ </summary>
	public class CollectionTreeMst
	{
		/// <summary> ID </summary>
		public long collection_tree_mst_id;
		
		/// <summary> 木、枝番号 </summary>
		public int tree_index;
		
		/// <summary> 子から上に伸びる線(0:非表示, 1:表示) </summary>
		public int line_child_up;

		/// <summary> 子から右に伸びる線(0:非表示, 1:表示) </summary>
		public int line_child_right;

		/// <summary> 子から下に伸びる線(0:非表示, 1:表示) </summary>
		public int line_child_down;
		
		/// <summary> 親から上に伸びる線(0:非表示, 1:表示) </summary>
		public int line_parent_up;
		
		/// <summary> 親から左に伸びる線(0:非表示, 1:表示) </summary>
		public int line_parent_left;
		
		/// <summary> 親から下に伸びる線(0:非表示, 1:表示) </summary>
		public int line_parent_down;
		
		/// <summary> 上の親のツリーマスタID </summary>
		public int parent_up;
		
		/// <summary> 左の親のツリーマスタID </summary>
		public int parent_left;
		
		/// <summary> 下の親のツリーマスタID </summary>
		public int parent_down;
		
		/// <summary> グループID </summary>
		public int group_id;
		
		/// <summary> グループ内での順番 </summary>
		public int group_id_index;
		
		/// <summary> 表示するボタンの表示タイプ </summary>
		public int disp_type;
		
		/// <summary> ロック条件タイプ </summary>
		public int main_lock_type;
		
		/// <summary> ロック条件の値 </summary>
		public int main_lock_value;
		
		/// <summary> ドラマロック条件のタイプ </summary>
		public int drama_lock_type;
		
		/// <summary> 開放必要キャラクター </summary>
		public int drama_lock_charactor_id;
		
		/// <summary> 開放必要レベル </summary>
		public int drama_lock_num;
		
		/// <summary> 鍵条件1種類目 </summary>
		public int key_lock_type_id_1;
		
		/// <summary> 鍵条件1種類目ID </summary>
		public int key_lock_id_1;
		
		/// <summary> 鍵条件1種類目個数 </summary>
		public int key_lock_num_1;
		
		/// <summary> 鍵条件2種類目 </summary>
		public int key_lock_type_id_2;
		
		/// <summary> 鍵条件2種類目ID </summary>
		public int key_lock_id_2;
		
		/// <summary> 鍵条件2種類目個数 </summary>
		public int key_lock_num_2;
		
		/// <summary> 鍵条件3種類目 </summary>
		public int key_lock_type_id_3;
		
		/// <summary> 鍵条件3種類目ID </summary>
		public int key_lock_id_3;
		
		/// <summary> 鍵条件3種類目個数 </summary>
		public int key_lock_num_3;
		
		/// <summary> アセットマスタID </summary>
		public int collection_asset_mst_id;
	}

	/// <summary> コレクションツリーアセットマスタ </summary>
	public class CollectionTreeAssetMst
	{
		/// <summary> ID </summary>
		public long collection_asset_mst_id;
		
		/// <summary> 文字列の種類 </summary>
		public int type;
		
		/// <summary> 見出し </summary>
		public string title;	//日時
		
		/// <summary> 会話文 </summary>
		public string contents1;	//誰と誰
		
		/// <summary> 補足文 </summary>
		public string contents2;	//共通点
		
		/// <summary> ドラマアセット名（文字列） </summary>
		public string asset_name;
		
		/// <summary> 説明文 </summary>
		public string explain;
		
		
		/// <summary> デフォルトコンストラクタ </summary>
		public CollectionTreeAssetMst()
		{
		}

		/// <summary> 参照コピーコンストラクタ </summary>
		public CollectionTreeAssetMst( CollectionTreeAssetMst src )
		{
			// Every field is copied one by one, so a field added to this class must also be copied
			// here or the copy will keep its default. The string fields end up referring to the
			// same string instances as the source.
			collection_asset_mst_id = src.collection_asset_mst_id;
			
			type = src.type;
			
			title = src.title;
			
			contents1 = src.contents1;
			
			contents2 = src.contents2;
			
			asset_name = src.asset_name;

			explain = src.explain;
		}
	}

	/// <summary> SDコマーシャル共通スクリプトマスター </summary>
	public class CommonSdCommercialScriptMst
	{
		/// <summary> ID </summary>
		public long id;

		/// <summary> SDコマーシャルスケジュールID </summary>
		public long sd_commercial_schedule_id;

		/// <summary> インデックス </summary>
		public int index;

		/// <summary> 文字列 </summary>
		public string text;

		/// <summary> デフォルトコンストラクタ </summary>
		public CommonSdCommercialScriptMst()
		{
		}

		/// <summary> 参照コピーコンストラクタ </summary>
		public CommonSdCommercialScriptMst( CommonSdCommercialScriptMst src )
		{
			// Every field is copied one by one, so a field added to this class must also be copied
			// here or the copy will keep its default.
			id = src.id;

			sd_commercial_schedule_id = src.sd_commercial_schedule_id;

			index = src.index;

			text = src.text;
		}
	}

	/// <summary> SNS投稿テキストマスター </summary>
	public class SnsCommentMst : MasterBase.System
	{
		/// <summary> シーンID </summary>
		public int scene_id;

		/// <summary> 共通投稿文 </summary>
		public string common_text;

		/// <summary> iosで投稿したらこのテキスト </summary>
		public string ios_text;

		/// <summary> androidで投稿したらこのテキスト </summary>
		public string android_text;
	}

	/// <summary>
	/// Home screen background frame. unityasset names the asset to load, and flavor_text is the
	/// text shown with it.
	/// </summary>
	public class HomeFrameMst : MasterBase.System	// HomeFrame・ホーム背景
	{
		public int	id;
		public int	type;
		public string	name;
		public string	unityasset;
		public string	flavor_text;
	}

	/// <summary>
	/// The multipliers and rates here are integers, so any fractional scaling has to come from how
	/// the caller applies them.
	/// </summary>
	public class TapGameMst : MasterBase.System
	{
		
		/// <summary>タップゲームID.</summary>
		public int id;
		
		/// <summary>AP倍率</summary>
		public int ap_magni;
		
		/// <summary>演出力倍率</summary>
		public int expectation_magni;
		
		/// <summary>スコア倍率</summary>
		public int score_magni;
		
		/// <summary>経験値倍率</summary>
		public int exp_magni;
		
		/// <summary>好感度倍率（リーダー）</summary>
		public int love_leader_magni;
		
		/// <summary>好感度倍率（友人）</summary>
		public int love_customer_magni;
		
		/// <summary>ガチャポイント</summary>
		public int gacha_magni;
		
		/// <summary>Event Point</summary>
		public int event_pt_magni;
		
		/// <summary>Event チケット</summary>
		public int event_ticket_magni;
		
		/// <summary>コンボ1レート</summary>
		public int combo_1_rate;
		
		/// <summary>コンボ2レート</summary>
		public int combo_2_rate;
		
		/// <summary>コンボ3レート</summary>
		public int combo_3_rate;
		
		/// <summary>ソロレート</summary>
		public int solo_rate;
	}
}
