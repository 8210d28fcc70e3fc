/*
 * Builds and runs the row of song-mode tabs. Initialize wires each tab's click to the controller's
 * ButtonChangeMode with a ModeParameter. It shows the special and extra tabs only when they have
 * enabled songs, and the event tab only for a running score or co-op event. It packs the visible
 * tabs right of the normal tab, widens the background to match and selects the starting mode.
 * SetMode, also reached through the Mode setter, marks one tab selected and refreshes the New
 * badge on each visible tab.
 */
using UnityEngine;

namespace Rhythm
{
	public class SelRhythmModeSelector : MonoBehaviour
	{
		/// <summary>
		/// Each visible optional tab adds this much background width and sits this far right of the
		/// previous visible tab.
		/// </summary>
		private const int AddingWidthForBg = 85;
		private const float AddingPosXForButton = 85;
		private const int BG_SPRITE_WIDTH = 155;

		public SelRhythmMusicalController m_musicalController;
		MusicalData.Type m_mode;

		Transform m_normalButton;
		Transform m_specialButton;
		Transform m_eventButton;
		Transform m_extraButton;
		UISprite m_bgSprite;

		bool isDispEventTab = false;
		bool isDispExtraTab = false;

		private int originWidth = 240;

		public MusicalData.Type Mode { get { return m_mode; } set { SetMode(value); } }

		/// <summary>
		/// Needs the buttons found in Awake. With all three optional tabs visible, they land at
		/// normal.x + 85, + 170 and + 255, and the width grows from 155 to 410. With only the extra
		/// tab, it sits at normal.x + 85 and the width is 240.
		/// </summary>
		public void Initialize(SelRhythmMusicalController _musicalController, MusicalData.Type _mode)
		{
			m_musicalController = _musicalController;
			int bgSpriteWidth = BG_SPRITE_WIDTH;

			// Running x of the last placed tab, shared by the special, event and extra tabs in
			// that order.
			float specialButtonPosX = m_normalButton.localPosition.x;

			// ノーマルボタンのセット
			SetButtonEvent(m_normalButton, MusicalData.Type.NORMAL);

			// スペシャルゲームボタンのセット
			bool isDispSpecialTab = (m_musicalController.m_musicalData[MusicalData.Type.SPECIAL].getEnableMusicalNum(MusicalData.Rank.NO) > 0);

			m_specialButton.gameObject.SetActive(isDispSpecialTab);
			SetButtonEvent(m_specialButton, MusicalData.Type.SPECIAL);

			if (isDispSpecialTab)
			{
				bgSpriteWidth += AddingWidthForBg;
				specialButtonPosX += AddingPosXForButton;
				m_specialButton.localPosition = new Vector3(specialButtonPosX, m_specialButton.localPosition.y, 0);
			}

			// イベントのセット
			isDispEventTab = EventDataAccessor.Common.isEventEnable
			                 && (EventDataAccessor.Common.configType == EventDataAccessor.ConfigType.SCORE
			|| EventDataAccessor.Common.configType == EventDataAccessor.ConfigType.COOP);

			m_eventButton.gameObject.SetActive(isDispEventTab);
			SetButtonEvent(m_eventButton, MusicalData.Type.EVENT);

			if (isDispEventTab)
			{
				bgSpriteWidth += AddingWidthForBg;
				specialButtonPosX += AddingPosXForButton;
				m_eventButton.localPosition = new Vector3(specialButtonPosX, m_eventButton.localPosition.y, 0);
			}

			// エクストラのセット
			isDispExtraTab = m_musicalController.m_musicalData[MusicalData.Type.EXTRA].getEnableMusicalNum(MusicalData.Rank.NO) > 0;

			m_extraButton.gameObject.SetActive(isDispExtraTab);
			SetButtonEvent(m_extraButton, MusicalData.Type.EXTRA);

			if (isDispExtraTab)
			{
				bgSpriteWidth += AddingWidthForBg;
				specialButtonPosX += AddingPosXForButton;
				m_extraButton.localPosition = new Vector3(specialButtonPosX, m_extraButton.localPosition.y, 0);
			}

			// モードのセット
			SetMode(_mode);

			// 背景のサイズ(ボタンに毎回取得させるのは処理負荷が高いので、ここで長さを調整しておく)
			m_bgSprite.width = bgSpriteWidth;
		}

		void Awake()
		{
			m_normalButton = this.transform.SafeFind("NormalButton");
			m_specialButton = this.transform.SafeFind("SpecialButton");
			m_eventButton = this.transform.SafeFind("EventButton");
			m_extraButton = this.transform.SafeFind("ExtraButton");

			m_bgSprite = this.transform.SafeFind("BG").GetSafeComponent<UISprite>();
		}

		void Start()
		{
		}

		void Update()
		{
			// Whenever neither the event nor the extra tab shows, this forces the width every
			// frame, overriding what Initialize set; 240 equals 155 plus one 85 step.
			if (!m_eventButton.gameObject.activeSelf && !m_extraButton.gameObject.activeSelf)
			{
				m_bgSprite.width = originWidth;
			}
		}

		void SetButtonEvent(Transform _button, MusicalData.Type _mode)
		{
			// Binds by method name, and each call appends one more handler to the button's onClick
			// list.
			EventDelegate eventDelegate = new EventDelegate(m_musicalController, "ButtonChangeMode");
			eventDelegate.parameters[0].obj = new ModeParameter(_mode);
			_button.GetComponent<UIButtonCustom>().onClick.Add(eventDelegate);
		}

		void SetMode(MusicalData.Type _mode)
		{
			m_mode = _mode;
			SetButtonEnable(m_normalButton, MusicalData.Type.NORMAL, MusicalData.Type.NORMAL == _mode);
			SetButtonEnable(m_specialButton, MusicalData.Type.SPECIAL, MusicalData.Type.SPECIAL == _mode);
			SetButtonEnable(m_eventButton, MusicalData.Type.EVENT, MusicalData.Type.EVENT == _mode);
			SetButtonEnable(m_extraButton, MusicalData.Type.EXTRA, MusicalData.Type.EXTRA == _mode);
		}

		/// <summary>
		/// All four calls in SetMode leave _isEnable false. The selected tab has its button turned
		/// off and its SelectBg tween replayed from the start, and hidden tabs are skipped.
		/// </summary>
		void SetButtonEnable(Transform _button, MusicalData.Type _type, bool _isSelect, bool _isEnable = false)
		{
			if (_button.gameObject.activeSelf)
			{
				UIButtonCustom button = _button.GetComponent<UIButtonCustom>();
				if (_isEnable == false)
				{
					button.enabled = _isSelect ? false : true;
					_button.SafeFind("SelectBg").gameObject.SetActive(_isSelect);
					if (_isSelect)
					{
						_button.SafeFind("SelectBg").gameObject.GetComponent<TweenScale>().ResetToBeginning();
						_button.SafeFind("SelectBg").gameObject.GetComponent<TweenScale>().PlayForward();
					}
					_button.SafeFind("DisableBg").gameObject.SetActive(false);
				}
				else
				{
					button.enabled = false;
					_button.SafeFind("SelectBg").gameObject.SetActive(false);
					_button.SafeFind("DisableBg").gameObject.SetActive(true);
				}
				SetOption(_button, _type);
			}
		}

		// ボタンオプションの有効状態設定
		void SetOption(Transform _button, MusicalData.Type _type)
		{
			// ラベル
			Transform label = _button.SafeFind("ButtonImage/LabelMode/SpriteNew");
			label.gameObject.SetActive(m_musicalController.m_musicalData[_type].HasNew());
		}
	}

	/// <summary>
	/// Derives from UnityEngine.Object so it fits the obj field of the delegate parameter.
	/// </summary>
	public class ModeParameter : Object
	{
		readonly MusicalData.Type m_mode;
		public MusicalData.Type Mode { get { return m_mode; } }
		public ModeParameter(MusicalData.Type _mode)
		{
			m_mode = _mode;
		}
	}
}
