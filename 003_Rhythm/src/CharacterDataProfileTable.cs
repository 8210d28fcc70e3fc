/*
 * Holds a fixed profile for each of the twelve main-cast characters and hands them out by
 * CharacterData.ID. The profiles live in one static array built in id order, so entry n-1 belongs
 * to id n. GetMainProfile turns an id into that index after a range check. Each profile carries
 * display text, numeric height and weight, three Color32 values and an asset name, and its
 * properties turn blood type, height and weight into display strings. Because the array is static,
 * every access through the Singleton instance reads the same shared profiles.
 */
using UnityEngine;

public class CharacterDataProfileTable : Singleton<CharacterDataProfileTable> {
	/// <summary>
	/// The numeric values are fixed at 0..4. A default-constructed profile holds NONE, and
	/// BloodTypeString treats it like any unlisted value.
	/// </summary>
	public enum BLOOD_TYPE
	{
		NONE	= 0,
		A		= 1,
		B		= 2,
		AB		= 3,
		O		= 4,
	}

	/// <summary>
	/// A plain data record with public, mutable fields. GetMainProfile returns the table's own
	/// instances, so a change made through one caller is seen by all later callers.
	/// </summary>
	public class CharacterDataMainProfile
	{
		public string cv;
		public string name;
		public string furigana;
		/// <summary>
		/// The birthday is kept as display text, not as a date, so it cannot be compared or sorted
		/// as one.
		/// </summary>
		public string birthday;
		public string constellation;
		public BLOOD_TYPE bloodtype;
		public string hometown;
		public int height;
		public int weight;
		public string family;
        public string image_flower;
        public string favorite;
        public string hate;
        public string fav_lequor;
		public string motto;
		public string history;
		public string rome_name;
        /// <summary>
        /// Color32 takes red, green, blue and alpha as bytes 0..255. Every table entry uses alpha
        /// 255, so all three colors are fully opaque.
        /// </summary>
        public Color32 main_color;
        public Color32 sub_color;
        public Color32 musical_base_color;
		/// <summary>
		/// A shorter companion text to history. In the table, both hold \n line breaks for display.
		/// </summary>
		public string tutorialHistory;
		/// <summary>
		/// Table entries use select_chara_ plus the zero-based table index as two digits, which is
		/// one below the character id. Id 1 gets select_chara_00, unlike CharacterData's pchara
		/// names, which use the id itself.
		/// </summary>
		public string assetName;

		/// <summary>
		/// Leaves every string null, numbers at 0, colors at (0,0,0,0) and bloodtype at NONE.
		/// GetMainProfile returns one of these for an id it rejects.
		/// </summary>
		public CharacterDataMainProfile()
		{
		}

		/// <summary>
		/// The table passes 22 positional arguments in exactly this order. Runs of adjacent strings
		/// and the three colors share types, so a swapped pair still compiles but fills the wrong
		/// field.
		/// </summary>
		public CharacterDataMainProfile(
			string cv_,
			string _name,
			string furigana_,
			string birthday_,
			string constellation_,
			BLOOD_TYPE bloodtype_,
			string hometown_,
			int height_,
			int weight_,
			string family_,
			string image_flower_,
			string favorite_,
			string hate_,
			string fav_lequor_,
			string motto_,
			string history_,
			string _rome_name, 
            Color32 _main_color, 
            Color32 _sub_color, 
            Color32 _musical_base_color,
			string tutorialHistory_,
			string assetName_
			)
		{
			cv					= cv_;
			name				= _name;
			furigana			= furigana_;
			birthday			= birthday_;
			constellation		= constellation_;
			bloodtype			= bloodtype_;
			hometown			= hometown_;
			height				= height_;
			weight				= weight_;
			family				= family_;
			image_flower		= image_flower_;
			favorite			= favorite_;
			hate				= hate_;
			fav_lequor			= fav_lequor_;
			motto				= motto_;
			history				= history_;
			rome_name			= _rome_name;
		    main_color          = _main_color;
		    sub_color           = _sub_color;
            musical_base_color = _musical_base_color;
			tutorialHistory		= tutorialHistory_;
			assetName			= assetName_;
		}

		public string BloodTypeString
		{
			get
			{
				// Maps each known blood type to its full-width label. NONE, or any value cast from
				// an out-of-range int, falls through the switch to the fallback label.
				switch(bloodtype)
				{
					case BLOOD_TYPE.A:	return "Ａ型";
					case BLOOD_TYPE.B:	return "Ｂ型";
					case BLOOD_TYPE.AB:	return "ＡＢ型";
					case BLOOD_TYPE.O:	return "Ｏ型";
				}
				return "不明";
			}
		}

		public string HeightString
		{
			get
			{
				// Concatenates the int with its unit: height 177 yields "177cm", and a default
				// profile yields "0cm".
				return height + "cm";
			}
		}

		public string WeightString
		{
			get
			{
				// Follows the same pattern as HeightString, so weight 65 yields "65kg".
				return weight + "kg";
			}
		}
	}

	/// <summary>
	/// Twelve entries in id order: entry 0 is ID 1 (HIBIKI) and entry 11 is ID 12 (GAKU). Inserting
	/// or reordering entries moves every later profile onto a different id. The array length must
	/// stay equal to MAINCAST_NUM for GetMainProfile's bound check to match.
	/// </summary>
	static CharacterDataMainProfile[] CharacterDataMainProfileTable = new CharacterDataMainProfile[]{
		//[逢坂　良太]響也
		new CharacterDataMainProfile(
			"逢坂 良太",
			"朝日奈 響也",
			"あさひな　きょうや",
			"７月３０日",
			"しし座",
			BLOOD_TYPE.B,
			"神奈川県",
			177,
			65,
			"いない（両親は故人）",
			"バラ",
			"ミュージカル／オムライス／アイスティー／星",
			"魚／ゲテモノ系",
			"ロゼワイン／ロゼシャンパン",
			"Musical is My Life",
			"夢色カンパニーの主宰。カンパニーの創設者・朝日奈真の息子。\n幼い頃からミュージカルが大好きで高校時代にデビュー。\n数年前に事故で両親を亡くし、カンパニーの主宰を受け継いだ。\n総合演出もこなす。",
			"Kyoya Asahina",
			new Color32(253,	 0,	102, 255),
			new Color32(243,	77,	128, 255),
			new Color32(243,	77,	128, 255),
			"夢色カンパニーの主宰。他界した両親から劇団を引き継ぐ。\n俳優業から演出までこなす、ミュージカル界のプリンス。",
			"select_chara_00"
			),
		//[花江　夏樹]伊織
		new CharacterDataMainProfile(
			"花江 夏樹",
			"藤村 伊織",
			"ふじむら　いおり",
			"５月１５日",
			"おうし座",
			BLOOD_TYPE.A,
			"東京都",
			174,
			62,
			"祖父・祖母・父・母・弟",
			"リンドウ",
			"緑茶／和食／スナック菓子／ハシビロコウ",
			"ピーマン／ニンジン",
			"-",
			"青は藍より出でて藍より青し",
			"梨園の御曹司。歌舞伎と実家に嫌気がさし、出奔。\nミュージカルの世界に飛び込んだ。\n努力家で、ひたすらコツコツと打ち込む性格。カンパニーでは\n歌舞伎の経験を活かし、演技や所作の指導を行う。",
			"Iori Fujimura",
			new Color32(  0,  30,	253, 255),
			new Color32( 66,	168, 255, 255),
			new Color32( 44,	137, 255, 255),
			"歌舞伎界を出奔してきた、梨園の御曹司。\nクールで無口な努力家。響也をライバル視する。",
			"select_chara_01"
			),
		//[豊永　利行]
		new CharacterDataMainProfile(
			"豊永 利行",
			"橘 蒼星",
			"たちばな　そうせい",
			"１月７日",
			"やぎ座",
			BLOOD_TYPE.AB,
			"京都府",
			176,
			64,
			"父・母・兄",
			"ブルースター",
			"ブラックコーヒー／漬物／歴史物／映画",
			"甘い物／珍味系",
			"白ワイン／ブラックルシアン",
			"勤勉は成功の母",
			"響也の幼なじみで親友。小学生の時、響也に無理やり歌の\nレッスンに連れて行かれて以来、ともにミュージカル俳優への\n道を歩む。カンパニーのマネジメントや事務処理もこなす。",
			"Sousei Tachibana",
			new Color32(  0, 173,	237, 255),
			new Color32( 50,	 204, 214, 255),
			new Color32( 50,	 204, 214, 255),
			"響也の幼なじみで、柔和で知的な劇団のまとめ役。\n俳優業のかたわら劇団のマネジメントもこなす。",
			"select_chara_02"
			),
		// [上村　祐翔] ヒナタ
		new CharacterDataMainProfile(
			"上村 祐翔",
			"桜木 陽向",
			"さくらぎ　ひなた",
			"３月１９日",
			"うお座",
			BLOOD_TYPE.B,
			"宮城県",
			164,
			55,
			"父・母・双子の弟",
			"ヒマワリ",
			"辛いもの／おつまみ／絵／世界遺産",
			"甘いもの／マヨネーズ／牛乳／お子さまランチ",
			"-",
			"自分を変えられるのは自分だけ",
			"幼いころから芸能事務所に所属し、天才子役としてＴＶドラマ\nやＣＭに出演していた。ＴＶから離れたかったという想いと、\n演技力で勝負したいという想いからミュージカル俳優に。\nカンパニーでは衣装のデザインを担当。",
			"Hinata Sakuragi",
			new Color32(253, 253,   0, 255),
			new Color32(239, 200,  19, 255),
			new Color32(233, 180,  12, 255),
			"天真爛漫さと大人びた一面をあわせもつ元天才子役。\nＴＶで一世を風靡した後、ミュージカルに活動の場を移す。",
			"select_chara_03"
			),
		// [林　勇] カイと
		new CharacterDataMainProfile(
			"林 勇",
			"新堂 カイト",
			"しんどう　かいと",
			"１０月３０日",
			"さそり座",
			BLOOD_TYPE.B,
			"福岡県",
			179,
			68,
			"父・母",
			"グロリオサ",
			"甘い物／ハンバーグ／ハムスター",
			"辛いもの／苦いもの／酸っぱいもの／暗い所",
			"アイスワイン／甘めのカクテル",
			"音楽はすべての邪悪を滅ぼし、世界を救う",
			"元・大人気ロックバンドのボーカル。幼い頃からピアノに秀で、\n演奏はもちろん作曲にも才能を発揮し神童扱いされていた。\n響也の父と因縁があり、突然バンドを解散してカンパニーに\n入団する。カンパニーでは作曲や歌の指導を行う。",
			"Kaito Shindo",
			new Color32(253, 102,   0, 255),
			new Color32(244, 161,  15, 255),
			new Color32(244, 161,  15, 255),
			"欲しい物は全て手に入れてきた、人気バンドの元ボーカル。\n響也の父に因縁があり、バンドを解散し入団した。",
			"select_chara_04"
			),
		//[小野　友樹]
		new CharacterDataMainProfile(
			"小野 友樹",
			"雨宮 仁",
			"あまみや　じん",
			"６月２１日",
			"ふたご座",
			BLOOD_TYPE.O,
			"北海道",
			181,
			69,
			"父・母・妹",
			"ダリア",
			"旅行／カクテル／料理／爬虫類",
			"蜘蛛／ネバネバ系（納豆・オクラ）",
			"赤ワイン／ラムベースのカクテル",
			"己を愛せないものに人は愛せない",
			"ニューヨークのブロードウェイで活躍していたダンサー。\n駆け出しの頃響也の父に師事しており、訃報を知り帰国。\nカンパニーに合流した。響也と蒼星の兄貴分で、一歩後ろから\n皆をサポートする。カンパニーでは振付を担当。",
			"Jin Amamiya",
			new Color32(112,  48, 160, 255),
			new Color32(183,  86, 194, 255),
			new Color32(183,  86, 194, 255),
			"ブロードウェイで活躍後、カンパニーに入団したダンサー。\nオトナで皆の兄貴分だが、いつもどこか一歩引いている。",
			"select_chara_05"
			),
		// 畠中 祐 昴
		new CharacterDataMainProfile(
			"畠中 祐",
			"城ヶ崎 昴",
			"じょうがさき　すばる",
			"１１月２３日",
			"いて座",
			BLOOD_TYPE.O,
			"静岡県",
			183,
			70,
			"父・母・姉",
			"スズラン",
			"サッカー／肉料理／ラーメン／ゲーム／子供",
			"高級料理（味が繊細すぎて分からない）",
			"-",
			"いつだって「今」が最高のチャンス",
			"元々はプロのサッカー選手を目指していたが、ケガによる\nトラウマで挫折した。ある日、夢色カンパニーの公演を見て、\n歌舞伎から転向した伊織の存在を知り、追いかける形で入団。\nカンパニーでは、身体能力を活かしてアクションの指導を行う。",
			"Subaru Jogasaki",
			new Color32( 36, 255,   0, 255),
			new Color32(110, 196,  35, 255),
			new Color32( 86, 179,  25, 255),
			"サッカー選手を目指していたスポーツマン。\n伊織に憧れ入団する。元気でピュアなムードメーカー。",
			"select_chara_06"
			),
		// 黒木 崚介
		new CharacterDataMainProfile(
			"古川 慎",
			"黒木 崚介",
			"くろき　りょうすけ",
			"６月７日",
			"ふたご座",
			BLOOD_TYPE.A,
			"石川県",
			175,
			65,
			"母",
			"アネモネ",
			"エンターテイメント全般／ハーブティー",
			"無能／無力／無駄なもの",
			"ビオ・ワイン",
			"Brevity is the soul of wit",
            "劇団ジェネシスの看板俳優。演技、歌、ダンス、殺陣、\nすべてで高い才能を誇る、文字通りの天才。\n目標のためには手段を選ばない冷静さと、\n自他ともに妥協は許さないストイックさを合わせ持つ。",
			"Ryosuke Kuroki",
		    new Color32(255,   0,   0, 255),
		    new Color32(231,  28,  28, 255),
		    new Color32(231,  28,  28, 255),
            "劇団ジェネシスの看板俳優。目標のためには手段を選ばない冷静さと、\n自他ともに妥協は許さないストイックさを合わせ持つ。",
			"select_chara_07"
			),
		// 灰羽 拓真
		new CharacterDataMainProfile(
			"斉藤 壮馬",
			"灰羽 拓真",
			"はいば　たくま",
			"９月１２日",
			"おとめ座",
			BLOOD_TYPE.A,
			"東京都",
			184,
			67,
			"母・兄（父親は故人）",
			"スミレ",
			"酒／カクテル／サボテン",
			"犬／猫／子供",
			"酒全般、特にウォッカベースのカクテル",
			"嵐の後には凪がくる",
            "崚介とともに劇団を立ち上げた\nジェネシスの設立者であり、主宰。\n物腰は丁寧で態度も紳士的だが、\nカンパニーに対して強い敵意を抱いていた。",
			"Takuma Haiba",
            new Color32(98, 119, 248, 255), 
            new Color32(98, 119, 248, 255), 
            new Color32(98, 119, 248, 255), 
            "崚介とともに劇団を立ち上げたジェネシスの設立者であり、主宰。\n物腰は丁寧で態度も紳士的だが…",
			"select_chara_08"
			),
		// 藍沢 湧太郎
		new CharacterDataMainProfile(
			"鈴村 健一",
			"藍沢 湧太郎",
			"あいざわ　ゆうたろう",
			"４月１９日",
			"おひつじ座",
			BLOOD_TYPE.O,
			"島根県",
			187,
			78,
			"弟（両親は故人）",
			"アスター",
			"動物園／家族／自転車",
			"幽霊／心霊現象／ジャンクフード",
			"日本酒（大吟醸）",
			"One for all, All for one",
            "並外れた身体能力を持つ、元スーツアクター。\n灰羽にスカウトされ舞台俳優に転向した。\n正義感が強く、ライバル劇団のキャストである昴にも\nアドバイスを送るような好青年。",
			"Yutaro Aizawa",
			new Color32(  4,  85, 181, 255),
			new Color32( 21, 103, 200, 255),
			new Color32( 21, 103, 200, 255),
			"並外れた身体能力を持つ、元スーツアクター。\n灰羽にスカウトされ舞台俳優に転向した。",
			"select_chara_09"
			),
		// 白椋 れい
		new CharacterDataMainProfile(
			"山下 大輝",
			"白椋 れい",
			"しらむく　れい",
			"２月２１日",
			"うお座",
			BLOOD_TYPE.AB,
			"秋田県",
			163,
			53,
			"父・母・長姉・次姉・三姉・四姉・五姉",
			"マツバボタン",
			"ファーストフード／漫画／遊園地",
			"ネガティブなニュース／強い感情に晒されること",
			"-",
			"笑う門には福来たる",
            "ジェネシスのメインキャストの中では最年少のメンバー。\n繊細かつ純粋無垢な人柄で、\n歌唱と作曲に天性の才能を持つ。\n共感能力が高く、ときに役に入り込みすぎてしまうことも。",
			"Rei Shiramuku",
            new Color32(223, 237,   0, 255),
            new Color32(204, 220,  25, 255),
            new Color32(204, 220,  25, 255),
            "ジェネシスのメインキャストの中では最年少のメンバー。\n繊細かつ純粋無垢な人柄で、歌唱と作曲に天性の才能を持つ。",
			"select_chara_10"
			),
		// 朱道 岳
		new CharacterDataMainProfile(
			"平川 大輔",
			"朱道 岳",
			"すどう がく",
			"８月２５日",
			"おとめ座",
			BLOOD_TYPE.B,
			"群馬県",
			174,
			60,
			"父・母・妹",
			"アマリリス",
			"炭酸水／下剋上／ネット通販",
			"伝統／歴史／権威／炭酸ジュース",
			"ペールエール",
			"挑戦、進化、革命",
			"演技力に秀でた個性派俳優。\n激情家で熱くなりやすく口も悪い。\n上昇志向が強く、夢色カンパニーに対しても\nライバル意識をむき出しにしていた。\n",
			"Gaku Sudo",
		    new Color32(255,  90,   0, 255),
		    new Color32(235,  99,  25, 255),
		    new Color32(235,  99,  25, 255),
		    "演技力に秀でた個性派俳優。演技に対しては真剣なのだが、\n激情家で口も悪いため人と衝突することが多い。",
			"select_chara_11"
			),
	};

	public CharacterDataMainProfile GetMainProfile(CharacterData.ID id_)
	{
		// Accepts ids 1 through MAINCAST_NUM (12). For example, RYOSUKE (8) passes and reads index
		// 7, the eighth entry. NONE, or any id of 13 and above, logs an error and gets a fresh
		// empty profile rather than null, so callers cannot detect a bad id with a null check.
		if(id_ == CharacterData.ID.NONE || id_>CharacterData.ID.MAINCAST_NUM)
		{
			Debug.LogError("Error : unknown character id.");
			return new CharacterDataMainProfile();
		}
		// Subtracting 1 converts the one-based id into the zero-based array index.
		return CharacterDataMainProfileTable[(int)id_-1];
	}
}
