using UnityEngine;

/// <summary>
/// プロフィールの画面。自分、またはフレンドのプロフィール（名前・ランク・ID・コメント）を出す。
/// </summary>
public class ProfileCtrl : SystemCtrlObject
{
	/// 自分のプロフィール
	public void Setting()
	{
		PlayerData.Basic basic = Singleton<UserStatus>.GetInstance().playerBasic;
		// Your own profile has no rank, so the rank label is set empty.
		Open(basic.name, string.Empty, basic.publicId, basic.comment);
	}

	/// フレンドのプロフィール
	public void Setting(PlayerData.Friend fdata_)
	{
		// For a friend, the rank label shows the level and the ID label shows the numeric id.
		Open(fdata_.name, fdata_.level.ToString(), fdata_.id.ToString(), fdata_.comment);
	}

	private void Open(string name_, string rank_, string id_, string comment_)
	{
		gameObject.SetActive(true);
		SearchBasicComponent();
		ChangeLabel("NameLabel", name_);
		ChangeLabel("RankLabel", rank_);
		ChangeLabel("IdLabel", id_);
		ChangeLabel("CommentLabel", comment_);
	}

	public void OnClickClose()
	{
		gameObject.SetActive(false);
	}
}
