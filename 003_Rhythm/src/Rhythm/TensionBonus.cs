namespace Rhythm {
	internal class TensionBonus {
		public UnityEngine.GameObject m_root;

		public UISprite m_SpriteIcon;

		public UILabel m_LabelInfo;

		public UnityEngine.GameObject m_particle;

		public UnityEngine.GameObject m_ObjectNg;

		public ContainerSwitchCtrl m_swtchCtrl;

		/// <summary>
		/// Every child path is fixed, so a renamed or missing child makes the lookup return null
		/// and this constructor throw.
		/// </summary>
		public TensionBonus(UnityEngine.Transform tr) {
			m_root = tr.gameObject;
			m_SpriteIcon = tr.FindChild("ContainerTension/SpriteBase/SpriteIcon").GetComponent<UISprite>();
			m_LabelInfo = tr.FindChild("ContainerTension/SpriteBase/SpriteIcon/LabelInfo").GetComponent<UILabel>();
			m_particle = tr.FindChild("ContainerTension/SpriteBase/SpriteIcon/particle").gameObject;
			m_ObjectNg = tr.FindChild("ContainerTension/LabelNg").gameObject;
			m_swtchCtrl = tr.FindChild("ContainerTension/SpriteBase/ContainerSwitch").GetComponent<ContainerSwitchCtrl>();
			// Overrides whatever sound name the switch had, so this panel always plays this
			// effect.
			m_swtchCtrl.m_onSeName = "yt_80";
		}
	}
}
