/*
 * Takes a player through account creation, tutorial progress and resource download by issuing
 * requests directly, then loads the Home scene. OnUpdateScene runs at most one step per frame,
 * chosen by count as a TUTORIAL_SKIP_MODE value. Before any step, it waits while RequestManager
 * reports a request in progress or UserStatus has no sKey, so each step's requests finish before
 * the next one starts. A step that returns early runs again on the next frame, which is how the
 * download steps poll; a step that breaks advances count by one. stateLabel shows the current
 * step, and the Event methods are callbacks for the download display.
 */
using UnityEngine;
using static PlayerData;

public class TutorialSkip : SceneCtrlBase
{
	/// <summary>
	/// Made visible at CPK_DL_4 and polled for completion at CPK_DL_7, so it must be assigned in
	/// the scene.
	/// </summary>
	public DownloadDispMain m_downLoadMain = null;
	public UILabel stateLabel=null;
	/// <summary>
	/// The current step as an int compared against TUTORIAL_SKIP_MODE values; OnInitScene resets it
	/// to 0.
	/// </summary>
	private int count = 0;
	/// <summary>
	/// Steps run in declaration order, so inserting or moving a member changes which step runs at
	/// each count. CPK_DL_9 has no case, so reaching it only advances count to CHANGE_NEXT_SCENE.
	/// </summary>
	private enum TUTORIAL_SKIP_MODE
	{
		INIT_PLAYER_DATA = 0,
		PNOTE,
		MASTER_RECORD,
		PLAYER_CREATE,
		PLAYER_STATUS,
		NAME_ENTRY,
		TUTORIAL001,
		TUTORIAL002,
		TUTORIAL003,
		TUTORIAL004,
		TUTORIAL005,
		CHARACTOR_SELECT,
		TUTORIAL006,
		GET_CARD_LIST,
		TUTORIAL007,
		LOAD_HOME_INIT,
		CPK_DL_1,
		CPK_DL_2,
		CPK_DL_3,
		CPK_DL_4,
		CPK_DL_5,
		CPK_DL_6,
		CPK_DL_7,
		CPK_DL_8,
		CPK_DL_9,
		CHANGE_NEXT_SCENE,
	};
	
	protected override void OnInitScene()
	{
		StartSceneMain();
		count = 0;
	}

	protected override bool OnUpdateScene()
	{
		if( RequestManager.GetInstance().GetIsRequesting() )
		{//リクエスト中
			return false;
		}

		// The sKey wait applies only when a UserStatus instance exists; with no instance, the step
		// runs anyway.
		if(Singleton<UserStatus>.GetInstance () != null)
		{
			if(Singleton<UserStatus>.GetInstance ().sKey == null)
			{//まだ通信が終わっていない
				return false;
			}
		}
		switch(count)
		{
		case (int)TUTORIAL_SKIP_MODE.INIT_PLAYER_DATA:
			{
				stateLabel.text = string.Format("count:{0}\nRequestPlayerBasic\nRequestOrderMstVersionMaster",count);
				RequestManager.GetInstance().RequestPlayerBasic(true,true,false);
				MasterManager.GetInstance().RequestOrderMstVersionMaster(true);
				break;
			}
		case (int)TUTORIAL_SKIP_MODE.PNOTE:
			{
				stateLabel.text = string.Format("count:{0}\npNotePushAprove",count);
				// Starts from the current revision and takes the revision of the version entry
				// whose id is 1; if none matches, the value is unchanged, and if several match,
				// the last one iterated wins.
				int revision = Singleton<MasterStatus>.GetInstance().CurrentVersionMstRevision;
				foreach( string key in Singleton<MasterStatus>.GetInstance().versionMasterList.Keys ){
					MasterData.VersionMaster tempVersionMaster = ((MasterData.VersionMaster)Singleton<MasterStatus>.GetInstance().versionMasterList[key]);
					if( tempVersionMaster.id == 1 ){
						revision = tempVersionMaster.revision;
					}
				}
				Singleton<MasterStatus>.GetInstance().CurrentVersionMstRevision = revision;
				pNoteSupport.pNotePushAprove( Singleton<UserStatus>.GetInstance().playerBasic.publicId.ToString() );
				break;
			}
		case (int)TUTORIAL_SKIP_MODE.MASTER_RECORD:
			{
				stateLabel.text = string.Format("count:{0}\nUpdateMasterRecode\nRequestMasterRecode",count);
				MasterManager.GetInstance().UpdateMasterRecode();

				//メンテチェックに必要なリクエスト
				MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CPK_FILE_VERSION,false);

				MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_MANAGER,false);
				MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_POINT_REWARD_DROP,false);
				MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_POINT_REWARD_ITEM,false);
				MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_RANKING_REWARD_RANGE,false);
				MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_RANKING_REWARD_ITEM,false);
				MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_RANKING_REWARD_AGREE,false);

				MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_STORY_CONFIG,false);
				MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_STORY_CONTENTS,false);
				MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_STORY_CLEAR_REWARD,false);
				MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_STORY_CLEAR_UNLOCK,false);
				MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_STORY_CLEAR_TERMS,false);
				
				MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_BATTLE_CONFIG,false);

				MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.USER_AGREE_MST,false);
				
				MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.STORY_EVENT,false);

				MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.PERFORM_MST,false);
				MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.PERFORM_MUSICAL_GROUP,false);
				MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.PERFORM_PUBLICLY_MC_CARD,false);
				
				MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.USER_DATA_SYSTEM,false);


				//ストーリープラス
				MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.STORY_MEMBER,false);
				MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.STORY_LOVELY,false);
				
				MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_MST,false);
				MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_SKILL_MST,false);
				MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_SKILL_DETAIL,false);

				MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_LEADER_SKILL_MST,false);
				MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_LEADER_SKILL_DETAIL,false);
				MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.SKILL_TERMS_CONTINUE,false);
				MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.SKILL_TERMS_TARGET,false);
				MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.SKILL_TERMS_PROC,false);

				MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.USER_AGREE_MST,false);
				break;
			}
		case (int)TUTORIAL_SKIP_MODE.PLAYER_CREATE:
			{
				// If a tutorial main step is already recorded, creation is skipped and only count
				// advances. Otherwise master data is first set up through a UIMasterController on
				// the same GameObject, which must be present.
				if(Singleton<UserStatus>.GetInstance().GetNowTutorialMain() != TutorialMainID.NONE)
				{//チュートリアル中じゃない時だけ通信する
					break;
				}
				UIMasterController masterCtrl = this.GetComponent<UIMasterController>();
				masterCtrl.SetupMasterData();
				stateLabel.text = string.Format("count:{0}\nRequestPlayerCreate",count);
				RequestManager.GetInstance().RequestPlayerCreate (2,true,false,true);
				break;
			}
		case (int)TUTORIAL_SKIP_MODE.PLAYER_STATUS:
			{
				// The label writes count as 4, which is the value of PLAYER_STATUS in the enum.
				stateLabel.text = "count:4\nRequestPlayerState\nRequestCharacterDataList\nRequestTheatreAvatar\nRequestGiftItemList\nRequestCardList\nRequestGetDeckList";
				RequestManager.GetInstance ().RequestPlayerState (true,true,true,true);//リクエストQ状態確認
				RequestManager.GetInstance ().RequestCharacterDataList (true,true,true);//リクエスト
				RequestManager.GetInstance ().RequestTheatreAvatar (true,true,true);
				
				RequestManager.GetInstance ().RequestGiftItemList (true,true,true);//リクエスト
				
				RequestManager.GetInstance ().RequestCardList (true,true,true);//リクエスト
				RequestManager.GetInstance ().RequestGetDeckList (true,true,true);//リクエスト
				RequestManager.GetInstance ().RequestItemList (true,true,true);//リクエスト
				RequestManager.GetInstance().RequestCollectionTreeUnlockList(true,true,true);
				RequestManager.GetInstance ().RequestStoryDataList (true,true,true);//リクエスト終了
				RequestManager.GetInstance ().RequestCardPictorial (true,true,true);
				break;
			}
			
		case (int)TUTORIAL_SKIP_MODE.NAME_ENTRY:
			{
				stateLabel.text = string.Format("count:{0}\nRequestOrderFinishStory\nRequestOrderEntryPlayerNameBoth",count);
				// The name sent is UID: followed by the player's numeric id; for example, id 12345
				// gives UID:12345.
				RequestManager.GetInstance().RequestOrderFinishStory(DramaData.STORY_TYPE.MAIN, 101, false, true, false, true);
				RequestManager.GetInstance().RequestOrderEntryPlayerNameBoth("UID:"+Singleton<UserStatus>.GetInstance().playerBasic.id.ToString(),true,true,true);
				//目的地までスキップするため
				if(Singleton<UserStatus>.GetInstance().IsCompleteTutorialMain(TutorialMainID.MAIN001))
				{//チュートリアルが終わっていたらループを飛ばして次へ
					// Setting count and returning before the increment makes the next frame run
					// LOAD_HOME_INIT (15), which skips steps 6 through 14: TUTORIAL001 to
					// TUTORIAL007 and the deck and card steps between them.
					count = (int)TUTORIAL_SKIP_MODE.LOAD_HOME_INIT;
					return false;
				}
				break;
			}
		case (int)TUTORIAL_SKIP_MODE.TUTORIAL001:
			{
				stateLabel.text = string.Format("count:{0}\nRequestOrderUpdateTutorialMain",count);
				// TUTORIAL001 to TUTORIAL007 each record one main tutorial step, MAIN001 to
				// MAIN007, in order; each one runs only after the previous requests have
				// completed.
				RequestManager.GetInstance().RequestOrderUpdateTutorialMain(TutorialMainID.MAIN001,false,true,false);
				break;
			}
		case (int)TUTORIAL_SKIP_MODE.TUTORIAL002:
			{
				stateLabel.text = string.Format("count:{0}\nRequestOrderUpdateTutorialMain",count);
				RequestManager.GetInstance().RequestOrderUpdateTutorialMain(TutorialMainID.MAIN002,false,true,false);
				break;
			}
		case (int)TUTORIAL_SKIP_MODE.TUTORIAL003:
			{
				stateLabel.text = string.Format("count:{0}\nRequestOrderUpdateTutorialMain",count);
				RequestManager.GetInstance().RequestOrderUpdateTutorialMain(TutorialMainID.MAIN003,false,true,false);
				break;
			}
		case (int)TUTORIAL_SKIP_MODE.TUTORIAL004:
			{
				stateLabel.text = string.Format("count:{0}\nRequestOrderUpdateTutorialMain",count);
				RequestManager.GetInstance().RequestOrderUpdateTutorialMain(TutorialMainID.MAIN004,false,true,false);
				break;
			}
		case (int)TUTORIAL_SKIP_MODE.TUTORIAL005:
			{
				stateLabel.text = string.Format("count:{0}\nRequestOrderUpdateTutorialMain",count);
				RequestManager.GetInstance().RequestOrderUpdateTutorialMain(TutorialMainID.MAIN005,false,true,false);
				break;
			}
		case (int)TUTORIAL_SKIP_MODE.CHARACTOR_SELECT:
			{
				stateLabel.text = string.Format("count:{0}\nRequestOrderCreateCardDeck",count);
				// The deck and the leader are both created with the value 1 before TUTORIAL006 is
				// recorded.
				RequestManager.GetInstance().RequestOrderCreateCardDeck (1,true,true,true);
				RequestManager.GetInstance().RequestOrderSetLeaderChar(1,true,true,true);
				break;
			}
		case (int)TUTORIAL_SKIP_MODE.TUTORIAL006:
			{
				stateLabel.text = string.Format("count:{0}\nRequestOrderUpdateTutorialMain",count);
				RequestManager.GetInstance().RequestOrderUpdateTutorialMain(TutorialMainID.MAIN006,false,true,false);
				break;
			}
		case (int)TUTORIAL_SKIP_MODE.GET_CARD_LIST:
			{
				// This step needs at least 8 cards in stock. With fewer, it refreshes the card
				// list and decrements count, so the final increment returns it to GET_CARD_LIST
				// (13 to 12, then back to 13). It retries once that request finishes.
				if(Singleton<UserStatus>.GetInstance().cardStock == null || Singleton<UserStatus>.GetInstance().cardStock.Count < 8)
				{	//避けるカードが8枚ない場合
					stateLabel.text = string.Format("count:{0}-pre\nRequestCardList",count);
					RequestManager.GetInstance ().RequestCardList (true,true,true);//リクエストカードリスト
					count--;
					break;
				}
				if(Singleton<UserStatus>.GetInstance().IsCompleteAwakeTutorial())
				{//親密度チュートリアル済み
					break;
				}
				ulong _baseId = 0;
				ulong _matrialId = 0;
				// If no two cards share a master id, the awake request is skipped and the step
				// still advances.
				if( GetAwakeCardDataId(ref _baseId,ref _matrialId) )
				{
					stateLabel.text = string.Format("count:{0}\nRequestOrderCardAwake",count);
					RequestManager.GetInstance().RequestOrderCardAwake(_baseId, _matrialId, true,false,true,false);//親密度チュートリアル
				}
				break;
			}
		case (int)TUTORIAL_SKIP_MODE.TUTORIAL007:
			{
				stateLabel.text = string.Format("count:{0}\nRequestOrderUpdateTutorialMain",count);
				RequestManager.GetInstance().RequestOrderUpdateTutorialMain(TutorialMainID.MAIN007,false,true,false);
				break;
			}
		case (int)TUTORIAL_SKIP_MODE.LOAD_HOME_INIT:
			{
				// Refreshes the card, deck and pictorial data; the Home scene itself is loaded at
				// CHANGE_NEXT_SCENE.
				RequestManager.GetInstance ().RequestCardList (true,true,true);//リクエスト
				RequestManager.GetInstance ().RequestGetDeckList (true,true,true);//リクエスト
				RequestManager.GetInstance().RequestCardPictorial (true,true,true);
				stateLabel.text = string.Format("count:{0}\nLoadLevel(Home)",count);
				break;
			}
		case (int)TUTORIAL_SKIP_MODE.CPK_DL_1:
			{
				// CPK_DL_1 to CPK_DL_3 handle the TUTORIAL stage list: they start its download,
				// check that its files exist, and bind it once that check is finished.
				AdxFileManager.GetInstance(true).UpdateStageTable();//新しいステージなら、新しいステージテーブル(AdxDataHolder.listCpk)を更新。
				AdxFileManager.GetInstance(true).StartDownLoadCpkListMaster(AdxFileManager.STAGE.TUTORIAL);
				break;
			}
		case (int)TUTORIAL_SKIP_MODE.CPK_DL_2:
			{
				AdxFileManager.GetInstance(true).CheckExistCpkListMaster(AdxFileManager.STAGE.TUTORIAL);
				break;
			}
		
		case (int)TUTORIAL_SKIP_MODE.CPK_DL_3:
			{
				if(AdxFileManager.GetInstance(true).IsFinishCheckExistCpkFileAll())
				{
					AdxFileManager.GetInstance(true).BindCpkListMaster(AdxFileManager.STAGE.TUTORIAL);
				}
				else
				{
					// Returning here skips the increment, so this step is polled every frame until
					// the existence check finishes.
					return false;
				}
				break;
			}
		case (int)TUTORIAL_SKIP_MODE.CPK_DL_4:
			{
				if(AdxFileManager.GetInstance(true).IsBindCpkFileAll())
				{
					// Waits until every TUTORIAL file is bound before starting the COMMON stage
					// work.
					bool isNeedDl = AdxFileManager.GetInstance(true).CheckDownLoadCpkListMaster(AdxFileManager.STAGE.COMMON);
				}
				else
				{
					return false;
				}
				// The download display is made visible before the COMMON existence check, and
				// CPK_DL_7 waits on it.
				m_downLoadMain.gameObject.SetActive(true);
				AdxFileManager.GetInstance(true).CheckExistCpkListMaster(AdxFileManager.STAGE.COMMON);
				break;
			}
		case (int)TUTORIAL_SKIP_MODE.CPK_DL_5:
			{
				if(AdxFileManager.GetInstance(true).IsFinishCheckExistCpkFileAll())
				{
					AdxFileManager.GetInstance(true).BindCpkListMaster(AdxFileManager.STAGE.COMMON);
				}
				else
				{
					return false;
				}
				break;
			}
		case (int)TUTORIAL_SKIP_MODE.CPK_DL_6:
			{
				if(AdxFileManager.GetInstance(true).IsBindCpkFileAll())
				{
					bool isNeedDl = AdxFileManager.GetInstance(true).CheckDownLoadCpkListMaster(AdxFileManager.STAGE.COMMON);
				}
				else
				{
					return false;
				}
				break;
			}
		case (int)TUTORIAL_SKIP_MODE.CPK_DL_7:
			{
				// Waits until m_downLoadMain reports that the download is finished; the Event
				// methods below start, bind, retry or cancel that download.
				if( m_downLoadMain.isDownloadFinish() )
				{
					AdxFileManager.GetInstance(true).UnInstallCpkUnusedMaster();//古い、有効でないCPKファイルをアンインストールする。
				}
				else
				{
					return false;
				}
				break;
			}
		case (int)TUTORIAL_SKIP_MODE.CPK_DL_8:
			{
				if( AdxFileManager.GetInstance(true).IsBindCpkFileAll() )
				{
					// Voice data is reloaded only once every file is bound again after the
					// download.
					AdxSoundManager.GetInstance(true).UpdateVoiceData();//データダウンロード直後にボイスをリロード。
				}
				else
				{
					return false;
				}
				break;
			}
		case (int)TUTORIAL_SKIP_MODE.CHANGE_NEXT_SCENE:
			{
				Singleton<UserStatus>.GetInstance().isDispHomeInfomation = true;
				//これ以降のメンテナンスはスキップ処理でスキップしているので無い
				TitleController.SetSkipTitleMain();
				// enabled is cleared after LoadLevel so this component stops receiving Unity
				// updates; count is still incremented past the last step.
				Application.LoadLevel("Home");
				enabled = false;
				break;
			}
		}
		// Every step that breaks reaches this increment, including steps that skipped their work.
		count++;
		return false;
	}

	/// <summary>
	/// 強化する親カードと素材カードのカードＩＤを取得
	/// </summary>
	/// <param name="_baseId">強化する親カードのカードＩＤ</param>
	/// <param name="_matrialId">素材カードのカードＩＤ</param>
	/// <returns>false:失敗、true:成功</returns>
	private bool GetAwakeCardDataId(ref ulong _baseId , ref ulong _matrialId )
	{
		// Finds the first card in stock that has a later card with the same mstId. If the earlier
		// card is in any deck it stays the base; otherwise the pair is swapped. Example: stock
		// A(mstId 5, dataId 10), B(mstId 7, dataId 11), C(mstId 5, dataId 12). A pairs with C,
		// giving base 10 and material 12 when 10 is in a deck, or base 12 and material 10 when it
		// is not.
		bool success = false;
		int id = 0;//リストに登録されているカードId
		if( Singleton<UserStatus>.GetInstance().cardStock == null )
		{
			return success;
		}
		
		for ( int i = 0; i < Singleton<UserStatus>.GetInstance().cardStock.Count; i++)
		{
			CardData data = Singleton<UserStatus>.GetInstance().cardStock[i];
			id = data.mstId;
			// _baseId is overwritten for every card tried, so on a false return it holds the last
			// card's dataId; the caller uses the ids only on true.
			_baseId = data.dataId;
			for ( int j = i + 1; j < Singleton<UserStatus>.GetInstance().cardStock.Count; j++)
			{
				CardData data2 = Singleton<UserStatus>.GetInstance().cardStock[j];
				if( id == data2.mstId )
				{
					success = true;
					_matrialId = data2.dataId;
					
					// Null decks and null card slots are skipped.
					foreach(DeckData deck in Singleton<UserStatus>.GetInstance().playerDecks)
					{
						if(deck == null)
						{
							continue;
						}
						foreach(CardData cardData in deck.cardDataList)
						{
							if(cardData == null)
							{
								continue;
							}
							if(_baseId == cardData.dataId)
							{
								return success;
							}
						}
					}
					//デッキに登録されていないならば入れ替え
					ulong tmp = _baseId;
					_baseId = _matrialId;
					_matrialId = tmp;
					return success;
				}
			}
		}
		
		return success;
	}

	/// <summary>
	/// 確認ダイアログでＯＫが押された時に呼び出されるデバッグ用処理.
	/// </summary>
	public void EventOnStartDownload()
	{
		// Starts the COMMON download that m_downLoadMain and the CPK_DL steps then wait for.
		AdxFileManager.GetInstance(true).StartDownLoadCpkListMaster(AdxFileManager.STAGE.COMMON);
	}
	
	/// <summary>
	/// DL完了ボタンが押された時に呼び出される処理.
	/// </summary>
	public void EventOnFinishDownload()
	{
		AdxFileManager.GetInstance(true).BindCpkListMaster(AdxFileManager.STAGE.COMMON);
	}
	
	/// <summary>
	/// リトライボタンが押された時に呼び出される処理.
	/// </summary>
	public void EventOnRetryDownload()
	{
		AdxFileManager.GetInstance(true).RetryInstallCpkFileAll();
	}
	
	/// <summary>
	/// キャンセルボタンが押された時に呼び出される処理.
	/// </summary>
	public void EventOnCancelDownload()
	{
		// Calls SetSceneBoot through RequestManager's MonoSingleton instance; count is left
		// unchanged.
		MonoSingleton<RequestManager>.GetInstance().SetSceneBoot();
	}
}
