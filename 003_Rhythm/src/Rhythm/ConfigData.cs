using System.Collections;

namespace Rhythm
{
	// リズムゲームの判定・得点設定(CriSound/Config.json)
	// キーはフィールド名から m_ を除いたもの。無いキーは既定値のまま
	public class ConfigData
	{
		private static ConfigData s_instance;

		// タップを受け付ける判定ラインからのずれ(ms)
		public static readonly long TapCheckBorderBefore = 250;

		// 判定ごとのずれの上限(ms)。添字はNoteResult、これを超えるとBOO
		public int[] m_judgeBorder = { 0, 0, 200, 150, 100, 50 };
		// 判定ごとの得点割合(%)。添字はNoteResult
		public int[] m_timingRatio = { 0, 0, 30, 60, 80, 100 };
		// 判定ごとのライフ増減。添字はNoteResult(楽曲のダメージ値で上書きされる)
		public int[] m_addToughness = { 0, 0, 0, 0, 0, 0 };
		private int[] m_baseAddToughness;
		// コンボ数の境目と得点割合(%)。m_comboRatio[i]はm_comboBorder[i - 1]コンボ以上で使う
		public int[] m_comboBorder = { 50, 100, 200, 400 };
		public int[] m_comboRatio = { 100, 110, 120, 130, 140 };
		public int m_holdRatio = 100;
		public int m_slideRatio = 110;
		public int m_syncRatio = 110;
		public int m_breakRatio = 120;
		// ブレイク成功とみなすずれの上限(ms)
		public int m_temporaryBreakBorder = 100;
		// 見逃しとみなす判定ライン通過後の時間(ms)
		public long m_tapCheckBorderAfter = 250;
		// ノーツを表示開始より早めに置く時間(ms)
		public int m_dispOffsetTime = 0;
		// 判定エフェクトを消すまでの秒数
		public float m_resultEffectHideTime = 0.5f;
		// デッキが無いときの総パフォーマンス
		public int m_dummyTotalPersonalPoint = 5000;

		/// <summary>
		/// Returns null until Create has run.
		/// </summary>
		public static ConfigData GetInstance()
		{
			return s_instance;
		}

		public static void Create(Hashtable data)
		{
			s_instance = new ConfigData(data);
		}

		private ConfigData(Hashtable data)
		{
			if (data != null)
			{
				ReadArray(data, "judgeBorder", m_judgeBorder);
				ReadArray(data, "timingRatio", m_timingRatio);
				ReadArray(data, "addToughness", m_addToughness);
				ReadArray(data, "comboBorder", m_comboBorder);
				ReadArray(data, "comboRatio", m_comboRatio);
				m_holdRatio = (int)ReadValue(data, "holdRatio", m_holdRatio);
				m_slideRatio = (int)ReadValue(data, "slideRatio", m_slideRatio);
				m_syncRatio = (int)ReadValue(data, "syncRatio", m_syncRatio);
				m_breakRatio = (int)ReadValue(data, "breakRatio", m_breakRatio);
				m_temporaryBreakBorder = (int)ReadValue(data, "temporaryBreakBorder", m_temporaryBreakBorder);
				m_tapCheckBorderAfter = (long)ReadValue(data, "tapCheckBorderAfter", m_tapCheckBorderAfter);
				m_dispOffsetTime = (int)ReadValue(data, "dispOffsetTime", m_dispOffsetTime);
				m_resultEffectHideTime = (float)ReadValue(data, "resultEffectHideTime", m_resultEffectHideTime);
				m_dummyTotalPersonalPoint = (int)ReadValue(data, "dummyTotalPersonalPoint", m_dummyTotalPersonalPoint);
			}
			// The snapshot is taken after the JSON is read, so Setup restores the configured
			// values, not the built-in defaults. Clone keeps the snapshot separate from the live
			// array.
			m_baseAddToughness = (int[])m_addToughness.Clone();
		}

		// JSONの数値は double か文字列で来る
		private static double ReadValue(Hashtable data, string key, double def)
		{
			// Values are read as double and then cast, so 1.9 becomes 1 for int fields. A
			// non-numeric string makes Convert throw.
			return data.ContainsKey(key) ? System.Convert.ToDouble(data[key]) : def;
		}

		private static void ReadArray(Hashtable data, string key, int[] dst)
		{
			ArrayList list = data[key] as ArrayList;
			// A shorter JSON array keeps the remaining defaults, a longer one is cut to the
			// array's length, and a non-array value changes nothing.
			for (int i = 0; list != null && i < list.Count && i < dst.Length; i++)
			{
				dst[i] = System.Convert.ToInt32(list[i]);
			}
		}

		public long TapCheckBorderAfter
		{
			get { return m_tapCheckBorderAfter; }
		}

		// 楽曲ごとの準備。ライフ増減を設定値に戻してから楽曲のダメージ値を受ける
		public void Setup(MusicalGameData mgd)
		{
			// CopyTo writes into the existing array, so anything holding m_addToughness sees the
			// restored values.
			m_baseAddToughness.CopyTo(m_addToughness, 0);
		}

		// 判定ラインとのずれ(ms、早押しは負)から判定を出す
		public MusicalData.NoteResult lag2result(long lag)
		{
			long absLag = System.Math.Abs(lag);
			// Scanning from BRAVO down returns the strictest judgement whose border covers the
			// lag. With the defaults, lag -120 fails 50 and 100 and stops at 150, which is index
			// 3.
			for (int i = (int)MusicalData.NoteResult.BRAVO; i >= (int)MusicalData.NoteResult.BAD; i--)
			{
				if (absLag <= m_judgeBorder[i])
				{
					return (MusicalData.NoteResult)i;
				}
			}
			return MusicalData.NoteResult.BOO;
		}

		// コンボ数から得点割合(%)を出す
		public int ComboNum2Ratio(int combo)
		{
			int index = 0;
			// This stops at the first border not reached, so borders must ascend and m_comboRatio
			// needs one more entry than m_comboBorder. A combo of 150 passes 50 and 100, giving
			// index 2 and 120%.
			while (index < m_comboBorder.Length && combo >= m_comboBorder[index])
			{
				index++;
			}
			return m_comboRatio[index];
		}
	}
}
