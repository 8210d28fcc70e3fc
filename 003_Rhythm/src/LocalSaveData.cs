using UnityEngine;
using System.Collections.Generic;

public class LocalSaveData : MonoSingleton<LocalSaveData>{
	public enum PUSH_TYPE {
		ALL,			// 通知をするかどうか
		COMP_FACTORY,	// 工房が完了したとき
		BEGIN_DUNGEON,	// 仲間が挨拶に来てくれたとき
		INVITATION,		// 招待イベントの通知をする
		STAMINA_FULL,	// スタミナが全回復する
		INFOMATION,		// 定期的なメッセージを通知する
		MAX,

	};

	public List<bool> pushList;

	//----------------------------------------------------------------
	// accesser
	//----------------------------------------------------------------
	void Awake() {
		// シングルトン設定
		base.Awake();

		Load ();
	}

	private void Load()
	{
		// A non-empty list already set, such as one assigned in the inspector, is kept and not reloaded from
		// PlayerPrefs.
		if( pushList != null && pushList.Count > 0 ){
			return;
		}

		pushList = new List<bool>();

		for (int i = 0; i < (int)PUSH_TYPE.MAX; ++i) {
			// Keys are "Push" plus the enum name, e.g. "PushSTAMINA_FULL"; a key never saved reads
			// 0 and so false.
			pushList.Add (PlayerPrefs.GetInt ("Push" + (PUSH_TYPE)i) > 0 ? true : false);
		}
	}

	public void Save()
	{
		// pushList must hold at least MAX entries, or indexing past its end throws.
		for (int i = 0; i < (int)PUSH_TYPE.MAX; ++i) {
			int flg = 0;
			if( pushList[i] ) {
				flg = 1;
			}

			PlayerPrefs.SetInt("Push" + (PUSH_TYPE)i,flg);
		}
		PlayerPrefs.Save ();
		Dorbetor.Log.i ("LocalData Saved.");
	}
}
