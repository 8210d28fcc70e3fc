using UnityEngine;

namespace Rhythm
{
	// リザルト中に出す報酬獲得ダイアログ。タップで閉じる
	public class RhythmRewardDialogController : MonoBehaviour
	{
		public UISprite m_spriteTitle;
		public UILabel m_labelMessage;
		public UITexture m_texIcon;
		public UILabel m_labelName;
		// type 0:報酬アイテム 1:ドラマ開放
		public GameObject[] m_typeFrame;

		public bool isActive
		{
			get { return gameObject.activeSelf; }
		}

		public void OpenDialog(string titleSpriteName, string message, string iconName, string itemName, int type)
		{
			gameObject.SetActive(true);
			m_spriteTitle.spriteName = titleSpriteName;
			m_labelMessage.text = message;
			m_labelName.text = itemName;
			new TextureAssetCallBack(ref m_texIcon, iconName, null);
			// Shows exactly the frame whose index equals type. A type outside 0..Length-1 hides
			// every frame.
			for (int i = 0; i < m_typeFrame.Length; i++)
			{
				m_typeFrame[i].SetActive(i == type);
			}
		}

		public void OnClickClose()
		{
			gameObject.SetActive(false);
		}
	}
}
