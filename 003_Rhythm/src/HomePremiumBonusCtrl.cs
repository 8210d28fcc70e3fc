/*
 * Opens and closes a premium-bonus dialog, using two TweenScale groups that play in turn. Open
 * tints the panel, fills a five-column grid with one icon per bonus entry, marks the entry just
 * reached, and lists that entry's rewards in a second scroll list. m_isWorking blocks closing
 * until the open animation and a 0.1 s delay have finished. Closing plays the tweens in reverse,
 * waits 0.1 s, destroys every cloned object, calls the callback given to Open, and hides the
 * dialog.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class HomePremiumBonusCtrl : SystemCtrlBase
{

	//クリック時のデリゲート参照用

	EventDelegate.Callback m_callback;
	/// <summary>
	/// Child TweenScale components keyed by tweenGroup; groups 0 and 1 drive the open and close
	/// animations.
	/// </summary>
	HashGeneric m_tweenerList;
	/// <summary>
	/// True while an animation or delay is running; OnClickClose ignores clicks while it is set.
	/// </summary>
	bool       m_isWorking = false;
	/// <summary>
	/// Delay timer shared by both 0.1 s waits; each one resets it to 0 when it ends.
	/// </summary>
	float      m_time = 0f;

	UIPanel m_bonusBaseTr;
	/// <summary>
	/// Every clone made in Open, so UpdateClearDelayFinish can destroy them; the templates are not
	/// in the list.
	/// </summary>
	List<GameObject> m_objList;
	UISprite m_titleBaseSpr;



	public void Open(EventDelegate.Callback cb_)
	{
		gameObject.SetActive(true);
		m_callback = cb_;

		// 子供のTweenを取得
		m_tweenerList = new HashGeneric();
		// Each call builds a new map, so calling Open again does not keep tweens from an earlier
		// call.
		var tweenList =	transform.GetComponentsInChildren<TweenScale>();
		foreach(var tw in tweenList)
		{
			m_tweenerList.Add(tw.tweenGroup, tw);
		}

		m_objList = new List<GameObject>();

		// ボーナスのカラーとテキストを設定する
		transform.SafeFind("Base/BgSpr/BaseSpr").GetSafeComponent<UISprite>().color = Singleton<CharacterDataProfileTable>.GetInstance().GetMainProfile((CharacterData.ID)Singleton<UserStatus>.GetInstance().playerState.premiumData.premiumCharaId).sub_color;

		// かい投げボーナス
		//==========================================================================
		// アイテムからリストを作成
		var bonusBaseTr = transform.SafeFind("Base/BonusBase/ScrollPanel");
		var itemBase = bonusBaseTr.SafeFind("IconBase").gameObject;

		//受け取り対象のオブジェクトをリストにいれる
		List<AssetData.Asset> selAssetList = new List<AssetData.Asset>();


		// Each pass clones one grid icon for membershipBonusMst[i].
		for(int i = 0; i < Singleton<UserStatus>.GetInstance().membershipBonusData[0].membershipBonusMst.Count; ++i)
		{
			var bonusMst = Singleton<UserStatus>.GetInstance().membershipBonusData[0].membershipBonusMst[i];
			var newObj = (GameObject)GameObject.Instantiate(itemBase);

			newObj.transform.parent = bonusBaseTr;
			// Five icons per row, 66 units apart; e.g. i = 7 is column 2, row 1, at (-2, 70).
			newObj.transform.localPosition = new Vector3(-134f + i % 5 *66f, 136f - i / 5 * 66f, 0f);
			newObj.transform.localScale = Vector3.one;

			newObj.transform.name = bonusMst.bonus_index.ToString();

			//取得済みかどうか
			var tex = newObj.transform.SafeFind("IconTex").GetSafeComponent<UITexture>();

			// An entry with more than one asset shows a shared item-set icon instead of its first
			// asset's icon.
			if(bonusMst.Asset.Count > 1)
			{
				//宝箱に仕様を変更
				new TextureAssetCallBack(ref tex, "item_itemset");
			}
			else
			{
				new TextureAssetCallBack(ref tex, bonusMst.Asset[0].fileIconS);
			}

			// Entries before the user's bonus_index are greyed out; with bonus_index 3, entries 0
			// to 2 are grey.
			if (i < Singleton<UserStatus>.GetInstance().membershipBonusData[0].membershipBonusUserData.bonus_index)
			{
				tex.color = Color.grey;
			}
			// The entry at bonus_index minus one (entry 2 when bonus_index is 3) is marked as just
			// received, and its assets fill the reward list; if bonus_index is 0, no entry is
			// marked and the list stays empty.
			if (i + 1 == Singleton<UserStatus>.GetInstance().membershipBonusData[0].membershipBonusUserData.bonus_index)
			{
				newObj.transform.SafeFind("GetSpr").gameObject.SetActive(true);
				selAssetList = bonusMst.Asset;
			}

			// あとは要素にアタッチして設定する
			newObj.SetActive(true);
			m_objList.Add(newObj);
		}

		// Up to 25 entries fit in the 5×5 grid, so scrolling is needed only above that.
		if(Singleton<UserStatus>.GetInstance().membershipBonusData[0].membershipBonusMst.Count <= 25)
		{
			//スクロールをオフ
			bonusBaseTr.GetSafeComponent<UIScrollView>().enabled = false;

		}


		//かい投げにあわせて、チャイナorメイドにする
		transform.SafeFind("Base/RankBase/RankLabel_"+Singleton<UserStatus>.GetInstance().playerState.premiumData.premiumStatus).gameObject.SetActive(true);

		//残り日数
		transform.SafeFind("Base/RimitBase/RimitLabel").GetSafeComponent<UILabel>().text = string.Format("[FFFFFF]有効期間 あと[FFEC1A]{0}[FFFFFF]日", Singleton<UserStatus>.GetInstance().playerState.premiumData.premiumRemainingDay);

		//==========================================================================
		// アイテムからリストを作成
		var bonusList = transform.SafeFind("Base/MsgBack/ScrollPanel");
		var itemBase2 = bonusList.SafeFind("ItemBase").gameObject;

		// Each asset of the marked entry becomes one row, 80 units apart and starting at y = 16,
		// labelled "name x count".
		for(int i = 0; i < selAssetList.Count; ++i)
		{
			var photo = selAssetList[i];
			var newObj = (GameObject)GameObject.Instantiate(itemBase2);

			newObj.transform.parent = bonusList;
			newObj.transform.localPosition = new Vector3(0f, 16f - i * 80f, 0f);
			newObj.transform.localScale = Vector3.one;

			var tex = newObj.transform.SafeFind("IconBaseSpr/IconTex").GetSafeComponent<UITexture>();
			new TextureAssetCallBack(ref tex, photo.fileIconS);

			var str = Singleton<ValreTo>.GetInstance().GetNameFromLocalMaster((AssetData.TYPE)photo.assetType, photo.assetId);
			str += " x " + photo.assetNum;

			newObj.transform.SafeFind("GetLabel").GetSafeComponent<UILabel>().text = str;

			// あとは要素にアタッチして設定する
			newObj.transform.gameObject.SetActive(true);
			m_objList.Add(newObj);
		}

		// Two rows fit without scrolling.
		if(selAssetList.Count <= 2)
		{
			//スクロールをオフ
			bonusList.GetSafeComponent<UIScrollView>().enabled = false;

		}


		//開くときのアニメーション---
		EventDelegate.Set(m_tweenerList.Get<TweenScale>(0).onFinished, OnFinishedOpenStep0);
		// Open runs in stages: group 0 scales in, then group 1, then the handlers are cleared and
		// a 0.1 s delay clears m_isWorking.
		m_tweenerList.Get<TweenScale>(0).PlayForward();

		m_isWorking = true;

	}

	void OnFinishedOpenStep0()
	{
		EventDelegate.Set(m_tweenerList.Get<TweenScale>(1).onFinished, OnFinishedOpenStep1);
		m_tweenerList.Get<TweenScale>(1).PlayForward();
	}

	void OnFinishedOpenStep1()
	{
		// The handlers are cleared so that a tween finishing later does not start the open
		// sequence again.
		m_tweenerList.Get<TweenScale>(0).onFinished.Clear();
		m_tweenerList.Get<TweenScale>(1).onFinished.Clear();

		AddTask(UpdateClearDelay);
	}

	bool UpdateClearDelay(object value_)
	{
		m_time += Time.deltaTime;
		if(m_time < 0.1f)
		{
			return false;
		}

		m_time = 0f;
		m_isWorking = false;

		//やったもの勝ちなので、もういっかい押せるよーにしておく
		return true;
	}

	//リストボタン用-----------
	//画角の外側に設置
	public void OnClickClose()
	{
		//すでに何かやっている場合は何もしない。
		if(m_isWorking==true)return;

		// Closing runs the open steps in reverse: group 1 first, then group 0.
		m_isWorking = true;
		EventDelegate.Set(m_tweenerList.Get<TweenScale>(1).onFinished, OnFinishedCloseStep0);
		m_tweenerList.Get<TweenScale>(1).PlayReverse();
	}
	void OnFinishedCloseStep0()
	{
		EventDelegate.Set(m_tweenerList.Get<TweenScale>(0).onFinished, OnFinishedCloseStep1);
		m_tweenerList.Get<TweenScale>(0).PlayReverse();
	}
	void OnFinishedCloseStep1()
	{
		AddTask(UpdateClearDelayFinish);
	}

	bool UpdateClearDelayFinish(object value_)
	{
		m_time += Time.deltaTime;
		if(m_time < 0.1f)
		{
			return false;
		}

		m_time = 0f;

		//生成したオブジェクトを削除する
		for(int i = 0; i < m_objList.Count; ++i)
		{
			// Only the clones are destroyed; the templates stay, so Open can build the lists
			// again.
			GameObject.Destroy(m_objList[i]);

		}

		m_isWorking = false;
		// The callback runs before the dialog is hidden.
		m_callback.Invoke();
		gameObject.SetActive(false);
		return true;
	}

}
