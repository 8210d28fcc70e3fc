/*
 * Sets up and runs the opening of a rhythm game round. loadRankBorder loads the config and builds
 * m_gameData. CustomizeRandomEx and CustomizeRandom reassign each chip in m_chipDataList to one of
 * eight panels. UpdateStartEffect and UpdateMcEffect00 are per-call state machines that share
 * m_effStep: each call acts on the current step and moves it on. Steps that only start EffectWait
 * (1, 4, 8) leave m_effStep unchanged here, so progress past them depends on that coroutine.
 * SoloMsgAction coroutines read the same m_effStep through isSoloFinishStep to know when to stop.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Dorbetor;
using Rhythm;

namespace Rhythm
{
	public partial class RhythmController : Base, CardNewbieSceneInterface
	{
		/// <summary>
		/// Coroutine that must finish before m_gameData or ConfigData are used. In debug mode it
		/// first tries Config.json in the persistent data path. It falls back to
		/// CriSound/Config.json in streaming assets when debug mode is off, the file is absent, or
		/// its text is empty.
		/// </summary>
		IEnumerator loadRankBorder()
		{
			string data = string.Empty;
			if (isDebugMode)
			{
				string out_path = Application.persistentDataPath + "/Config.json";
				if (System.IO.File.Exists(out_path))
				{
					data = System.IO.File.ReadAllText(out_path);
				}
			}

			Hashtable jdata = null;
			if (data == string.Empty)
			{
				JsonFileLoder jfl = new JsonFileLoder();
				yield return StartCoroutine(jfl.RequestLoadByStreamingAssets("CriSound/Config.json", null, true));
				jdata = jfl.m_decodeData as Hashtable;
			}
			else
			{
				jdata = Dorbetor.NewJSON.JsonDecode(data) as Hashtable;
			}
			// Builds the ConfigData singleton from the decoded table; the hideTime assignment at
			// the end reads from it.
			ConfigData.Create(jdata);

			MusicalGameData mgd = null;
			// Real musical data is looked up only for normal play. In calibration or the
			// explanation tutorial mgd stays null, and the constructor below gets dummy EASY data
			// instead, as it also does if the lookup returns null.
			if (m_calibrationMode == RhythmGameData.CalibrationMode.OFF && m_tutorialMode != RhythmGameData.TutorialMode.EXPLANATION)
			{
				mgd = Singleton<UserStatus>.GetInstance().GetMusicalGameData(Singleton<RhythmRamData>.GetInstance().playMusicalId);
			}

			m_gameData = new RhythmGameData(mgd != null ? mgd : SelectorMusicalData.GetDummyData(0, MusicalData.Rank.EASY, isDebugMode).UnionData,
				Singleton<UserStatus>.GetInstance(), Singleton<RhythmRamData>.GetInstance().selectDeckIndex, m_tutorialMode, m_tutorialModeSub, m_calibrationMode, isDebugMode);
			if (m_tutorialMode == RhythmGameData.TutorialMode.EXPLANATION)
			{
				// The chained assignment gives life and total toughness the same value of 500.
				m_gameData.m_life = m_gameData.m_totalToughness = 500;
				m_gameData.m_totalPerformance = 500;
				// The explanation tutorial uses four fixed rank borders instead of the song's own.
				m_gameData.m_personal.mm_rankBorderList = new int[] { 1000, 2000, 3000, 4000 };
			}

			m_tapEffectCtrl.hideTime = ConfigData.GetInstance().m_resultEffectHideTime;
		}

		/// <summary>
		/// Gives each chip a new random panel, 0 to 7, while keeping connected chips together and
		/// not reusing a panel that is still busy. ignoreList holds, per new panel, the time until
		/// which that panel is reserved; -1 means free. connectList maps a chip's original
		/// m_panelIndex to the new panel of a connection still open on it. With the random option
		/// on, it may also join two chips in a row into a new connected pair on one panel.
		/// </summary>
		void CustomizeRandomEx()
		{
			int syncIndex = -1;
			int inSyncIndex = -1;
			long[] ignoreList = { -1, -1, -1, -1, -1, -1, -1, -1 };
			int[] connectList = { -1, -1, -1, -1, -1, -1, -1, -1 };
			// Extra connected pairs are only added when the test seed is above 800.
			bool isRandomOption = (Singleton<RhythmTestData>.GetInstance().randomSeed > 800);

			for (int i = 0; i < m_chipDataList.Count; ++i)
			{
				int index = 0;
				bool isSetIgnoreList = false;
				bool isComplete = false;

				// A middle or end chip of a connection reuses its start's new panel. The end chip
				// frees the connectList slot and still reserves the panel.
				if (m_chipDataList[i].m_isNextConnect || m_chipDataList[i].m_isEndConnect)
				{
					if (connectList[m_chipDataList[i].m_panelIndex] != -1)
					{
						index = connectList[m_chipDataList[i].m_panelIndex];
						if (m_chipDataList[i].m_isEndConnect)
						{
							connectList[m_chipDataList[i].m_panelIndex] = -1;
							isSetIgnoreList = true;
						}
						goto INDEX_Finish;
					}
				}

				// A pending syncIndex from the previous chip forces this chip onto the same panel
				// and marks it as the end of the added pair.
				if (syncIndex != -1)
				{
					index = syncIndex;
					syncIndex = -1;
					isComplete = true;
				}
				else
				{
					// Draws until a panel is free at hitTime minus includeTime. For the second
					// chip of a sync pair, the panel must also be on the other side from the
					// first. After more than 100 draws it logs and keeps the last draw unchecked.
					for (int size = 1; ; ++size)
					{
						index = UnityEngine.Random.Range(0, 8);
						if (size > 100)
						{
							Dorbetor.Log.w("Error:" + i);
							break;
						}
						else if (ignoreList[index] < 0 || ignoreList[index] < m_chipDataList[i].m_hitTime - m_chipDataList[i].m_includeTime)
						{
							if (m_chipDataList[i].m_isSync && inSyncIndex != -1 && IsLeftIndex(inSyncIndex) == IsLeftIndex(index))
							{
								continue;
							}
							else
							{
								break;
							}
						}
					}
				}
				// Every chip placed by the draw or by syncIndex reserves its panel below.
				isSetIgnoreList = true;

				// Only tap chips that do not start a connection qualify. For sync chips, only the
				// second of the pair qualifies, since inSyncIndex is updated further down. The
				// chance is 1 in 5.
				if (isRandomOption && m_chipDataList[i].m_holdTime == 0 && !m_chipDataList[i].m_isNextConnect)
				{
					if (!m_chipDataList[i].m_isSync || inSyncIndex != -1)
					{
						if (UnityEngine.Random.Range(0, 5) == 0)
						{
							syncIndex = index;
						}
					}
				}

				if (m_chipDataList[i].m_isNextConnect)
				{
					connectList[m_chipDataList[i].m_panelIndex] = index;
				}
				if (m_chipDataList[i].m_isSync)
				{
					// Toggles per sync pair: the first chip stores its panel and the second clears
					// it.
					inSyncIndex = inSyncIndex == -1 ? index : -1;
				}

			INDEX_Finish:
				if (isSetIgnoreList)
				{
					// Taps reserve the panel for 100 past their hit time. For example, a hit at
					// 5000 with no hold keeps the panel busy until 5100, so a later chip may only
					// take it if hitTime minus includeTime exceeds 5100.
					ignoreList[index] = m_chipDataList[i].m_hitTime + (m_chipDataList[i].m_holdTime > 0 ? m_chipDataList[i].m_holdTime : 100);
					// A hold reserves every panel on its side (left is 0, 1, 4, 5) until it ends.
					if (m_chipDataList[i].m_holdTime > 0)
					{
						bool isLeftIndex = IsLeftIndex(index);
						for (int j = 0; j < ignoreList.Length; ++j)
						{
							if (isLeftIndex == IsLeftIndex(j))
							{
								ignoreList[j] = ignoreList[index];
							}
						}
					}
				}
				// Rebuilds the chip with its new panel. A chip that set syncIndex becomes a
				// connection start with a last-hold flag. The chip that consumed it becomes a
				// connection end, unless it set a new syncIndex itself.
				m_chipDataList[i] = new RhythmChipData(index,
					m_chipDataList[i].m_hitTime, m_chipDataList[i].m_includeTime, m_chipDataList[i].m_holdTime,
					m_chipDataList[i].m_slideType, m_chipDataList[i].m_breakType, m_chipDataList[i].m_isSync, m_chipDataList[i].m_rowIndex,
					m_chipDataList[i].m_isNextConnect || syncIndex != -1,
					(m_chipDataList[i].m_isEndConnect || isComplete) && syncIndex == -1,
					m_chipDataList[i].m_isLastConnectHold || syncIndex != -1, m_chipDataList[i].m_segment);
			}
		}

		/// <summary>
		/// Simpler panel shuffle with no time reservations and unchanged connection flags. syncA
		/// holds the first panel of an open sync pair. syncB holds the last panel placed outside an
		/// open pair, which the next chip avoids.
		/// </summary>
		void CustomizeRandom()
		{
			int[] connectList = { -1, -1, -1, -1, -1, -1, -1, -1 };
			int syncA = -1;
			int syncB = -1;
			for (int i = 0; i < m_chipDataList.Count; ++i)
			{
				int index = 0;
				if (m_chipDataList[i].m_isNextConnect || m_chipDataList[i].m_isEndConnect)
				{
					if (connectList[m_chipDataList[i].m_panelIndex] != -1)
					{
						index = connectList[m_chipDataList[i].m_panelIndex];
						if (m_chipDataList[i].m_isEndConnect)
						{
							connectList[m_chipDataList[i].m_panelIndex] = -1;
						}
						goto INDEX_Finish;
					}
				}
				index = UnityEngine.Random.Range(0, 8);
				if (m_chipDataList[i].m_isSync)
				{
					if (syncA != -1)
					{
						bool isLeftIndex = IsLeftIndex(syncA);
						// The second sync chip is redrawn until it is on the side opposite syncA
						// and differs from syncB.
						while (IsLeftIndex(index) == isLeftIndex || index == syncB)
						{
							index = UnityEngine.Random.Range(0, 8);
						}
						syncA = -1;
					}
					else
					{
						syncA = index;
					}
				}
				else if (syncB == index)
				{
					while (index == syncB)
					{
						index = UnityEngine.Random.Range(0, 8);
					}
				}
				// Records the panel for a connection start, and for an end chip with no open
				// entry, so later chips of that connection reuse it.
				if (m_chipDataList[i].m_isNextConnect || m_chipDataList[i].m_isEndConnect)
				{
					connectList[m_chipDataList[i].m_panelIndex] = index;
				}
			// syncB is not updated while a sync pair is half placed, so it keeps the panel from
			// before the pair.
			INDEX_Finish:
				if (syncA == -1)
				{
					syncB = index;
				}
				m_chipDataList[i] = new RhythmChipData(index,
					m_chipDataList[i].m_hitTime, m_chipDataList[i].m_includeTime, m_chipDataList[i].m_holdTime,
					m_chipDataList[i].m_slideType, m_chipDataList[i].m_breakType, m_chipDataList[i].m_isSync, m_chipDataList[i].m_rowIndex,
					m_chipDataList[i].m_isNextConnect, m_chipDataList[i].m_isEndConnect, m_chipDataList[i].m_isLastConnectHold, m_chipDataList[i].m_segment);
			}
		}

		/// <summary>
		/// Precedence runs from MC mode, to a partial segment outside the explanation tutorial, to
		/// debug mode, to the song's own background. MC mode uses the leader card's background only
		/// when rgd.isSpecialMcEffect is set.
		/// </summary>
		string MakeBgName(RhythmGameData rgd, bool isMc, string debugPrefix = "")
		{
			if (isMc)
			{
				if (rgd.isSpecialMcEffect)
				{
					return rgd.GetCardDataByLeader().fileIconBGByShowType;
				}
				return "rhythm_bg_mc";
			}
			else if (m_tutorialMode != RhythmGameData.TutorialMode.EXPLANATION && rgd.m_personal.mm_segment != MusicalData.Segment.FULL)
			{
				return "rhythm_bg_practice";
			}

			if (isDebugMode)
			{
				return "rhythm_bg_1001";
			}
			// The dummy background is requested when there is no host or the test data asks for
			// dummy jackets.
			return rgd.m_personal.GetBgFileName(MonoSingleton<RequestManager>.GetInstance().isNoHost || Singleton<RhythmTestData>.GetInstance().isDummyJacketAndBg);
		}

		/// <summary>
		/// Fills the start-skill cut-in. Slot 0 (rhythm_start_skill_l) shows the player's leader
		/// and slot 1 (rhythm_start_skill_r) shows the friend's leader. It does nothing when the
		/// leader card is null.
		/// </summary>
		void SetupStartEffect()
		{
			CardData leaderCardData = m_gameData.GetCardDataByLeader();
			if (leaderCardData != null)
			{
				Transform effectTrfm = GameObject.Find("GameGui").transform.FindChild("rhythm_start_skill").transform;

				string[] companionFileIcon = { "rhythm_start_skill_l", "rhythm_start_skill_r" };
				CardData[] cardData = { leaderCardData, m_gameData.m_friendData != null ? m_gameData.m_friendData.leaderCardData : null };
				// Indexed by characterId; entry 0 is empty.
				string[] characterVoice = {
						"", "sv_01008", "sv_02008", "sv_03005", "sv_04004",
						"sv_05306", "sv_06004", "sv_07005", "sv_08005",
						"sv_09007", "sv_10005", "sv_11005", "sv_12005" };
				string[] collaboVoice = {
						"", "sv_01006", "sv_02007", "sv_03301", "sv_04005",
						"sv_05102", "sv_06306", "sv_07007", "sv_08004",
						"sv_09006", "sv_10008", "sv_11006", "sv_12003" };
				bool isCollabo = false;

				//自分
				AdxSoundPlay[] leaderAsps = effectTrfm.FindChild(companionFileIcon[0] + "/base/cala").GetComponents<AdxSoundPlay>();
				// A collabo cue is built by string concatenation, so characterId 3 gives
				// "sv_3006". isCollabo records whether the leader got a voice, and the friend
				// voice below depends on it.
				if ((cardData[0].isDreamCompanyCharacter || cardData[0].isGenesisCharacter) && !cardData[0].isCollaboAwakeOriginSeleted)
				{
					isCollabo = true;
					leaderAsps[0].adxCueName = characterVoice[cardData[0].characterId];
					leaderAsps[0].adxCueSheet = AdxSoundManager.CueSheetType.VOICE;
				}
				else if (cardData[0].isCollaboCharacter)
				{
					isCollabo = true;
					leaderAsps[0].adxCueName = "sv_" + cardData[0].characterId + "006";
					leaderAsps[0].adxCueSheet = AdxSoundManager.CueSheetType.COLLABO_VOICE;
				}
				else
				{
					leaderAsps[0].enabled = false;
				}

				//友人
				AdxSoundPlay[] friendAsps = effectTrfm.FindChild(companionFileIcon[0] + "/base/cala/cala_eff").GetComponents<AdxSoundPlay>();
				// The friend's sound players sit under the left slot's cala_eff. Their first cue
				// is only set when the leader line above set isCollabo.
				if (isCollabo && cardData[1] != null && (cardData[1].isDreamCompanyCharacter || cardData[1].isGenesisCharacter))
				{
					friendAsps[0].adxCueName = collaboVoice[cardData[1].characterId];
					friendAsps[0].adxCueSheet = AdxSoundManager.CueSheetType.VOICE;
				}
				else if (isCollabo && cardData[1] != null && cardData[1].isCollaboCharacter)
				{
					friendAsps[0].adxCueName = "sv_" + cardData[1].characterId + "006";
					friendAsps[0].adxCueSheet = AdxSoundManager.CueSheetType.COLLABO_VOICE;
				}
				else
				{
					friendAsps[0].enabled = false;
				}
				bool isFriendVoice = false;
				if (isCollabo)
				{
					isFriendVoice = true;
				}
				else if (m_gameData.m_friendData != null && m_gameData.m_friendData.friend && cardData[1] != null && cardData[1].hasVoice)
				{
					isFriendVoice = true;
				}
				// The second friend sound stays enabled for a collabo leader, or for an actual
				// friend whose card has a voice.
				if (!isFriendVoice)
				{
					friendAsps[1].enabled = false;
				}

				for (int i = 0; i < companionFileIcon.Length; ++i)
				{
					Transform baseTrfm = effectTrfm.FindChild(companionFileIcon[i] + "/base");
					// Without a friend card the whole right slot is hidden and skipped. With one,
					// the code reads m_friendData.name, which cardData[1] being non-null implies
					// exists.
					if (i == 1)
					{
						if (cardData[i] != null)
						{
							UILabel nameLabel = baseTrfm.FindChild("namebase/text").GetComponent<UILabel>();
							nameLabel.text = m_gameData.m_friendData.name;
						}
						else
						{
							baseTrfm.parent.gameObject.SetActive(false);
							continue;
						}
					}
					foreach (UITexture cutIn in baseTrfm.FindChild("cala").GetComponentsInChildren<UITexture>(true))
					{
						// The leader uses its show-type cut-in and the friend uses the plain one.
						cutIn.mainTexture = m_textureLoderWrapper.GetTexture(i == 0 ? cardData[i].fileCutinByShowType : cardData[i].fileCutin);
					}
					UISprite icon = (baseTrfm.FindChild("textbase/icon_skill") != null) ? baseTrfm.FindChild("textbase/icon_skill").GetComponent<UISprite>() : null;
					UILabel text = (baseTrfm.FindChild("textbase/text") != null) ? baseTrfm.FindChild("textbase/text").GetComponent<UILabel>() : null;
					UITexture cutInEffect = (baseTrfm.FindChild("cala/cala_eff") != null) ? baseTrfm.FindChild("cala/cala_eff").GetComponent<UITexture>() : null;
					// The icon is chosen from the first leader skill only. Types not listed keep
					// the sprite already on the icon.
					if (cardData[i].isLeaderSkillEnable)
					{
						//リーダースキルアイコン
						switch (cardData[i].leaderSkill[0].type)
						{
							case CardData.LeaderSkill.TYPE.TOUGHNESS_MOD_SINGLE:
							case CardData.LeaderSkill.TYPE.TOUGHNESS_MOD_ALL:
							case CardData.LeaderSkill.TYPE.TOUGHNESS_ADD_SINGLE:
							case CardData.LeaderSkill.TYPE.TOUGHNESS_ADD_ALL:
								if (icon) icon.spriteName = "icon_skill_toughup";
								break;

							case CardData.LeaderSkill.TYPE.PERFORMANCE_MOD_SINGLE:
							case CardData.LeaderSkill.TYPE.PERFORMANCE_MOD_ALL:
							case CardData.LeaderSkill.TYPE.PERFORMANCE_ADD_SINGLE:
							case CardData.LeaderSkill.TYPE.PERFORMANCE_ADD_ALL:
								if (icon) icon.spriteName = "icon_skill_performanceup";
								break;

							case CardData.LeaderSkill.TYPE.LOTTERY_UP_LOVELY_POINT:
							case CardData.LeaderSkill.TYPE.LOTTERY_UP_FRIEND_POINT:
							case CardData.LeaderSkill.TYPE.LOTTERY_UP_GACHA_POINT:
							case CardData.LeaderSkill.TYPE.LOTTERY_UP_RARE_ITEM:
							case CardData.LeaderSkill.TYPE.LOTTERY_UP_HIGH_RARE_ITEM:
								if (icon) icon.spriteName = "icon_skill_rewardup";
								break;
						}

						// A friend-slot card that is not an actual friend is grayed out, and its
						// text says the skill does not activate because they are not a friend.
						if (i == 1 && !m_gameData.m_friendData.friend)
						{
							//フレンドではないため発動なし
							if (icon) icon.color = Color.gray;
							if (text) text.color = Color.gray;
							if (text) text.text = "フレンドではないため発動なし";
							if (cutInEffect) cutInEffect.enabled = false;
						}
						else
						{
							if (text) text.text = cardData[i].leaderSkill[0].name;
						}
					}
					else
					{
						//リーダースキルアイコン
						if (icon) icon.color = Color.gray;
						if (icon) icon.spriteName = "icon_skill_none";
						if (text) text.color = Color.gray;
						if (text) text.text = "なし";
						if (cutInEffect) cutInEffect.enabled = false;
					}
				}
			}
		}

		/// <summary>
		/// Panels 0, 1, 4 and 5 count as left. Every other value, including -1, counts as right.
		/// </summary>
		bool IsLeftIndex(int index)
		{
			switch (index)
			{
				case 0: case 1: case 4: case 5:
					return true;
			}
			return false;
		}

		/// <summary>
		/// Clears m_msgScriptList first, so null data leaves it empty. The rank is the single
		/// character just after the length of "m_1001" in filePrefix, so "m_10012..." gives rank 2.
		/// A shorter prefix or a non-digit makes Substring or int.Parse throw.
		/// </summary>
		void CreateMessageScript(object data, string filePrefix)
		{
			m_msgScriptList.Clear();
			if (data == null) return;

			int rank = int.Parse(filePrefix.Substring("m_1001".Length, 1));

			ArrayList arrayList = data as ArrayList;
			// The cast throws if any element is not a Hashtable. JSON numbers are stored as
			// double, hence the double-then-int casts.
			List<Hashtable> list_hashtables = new List<Hashtable>((Hashtable[])arrayList.ToArray(typeof(Hashtable)));
			// Entries with rank 0 match every rank.
			list_hashtables = list_hashtables.FindAll(item => { return (int)(double)item["rank"] == rank || (int)(double)item["rank"] == 0; });
			if (list_hashtables.Count > 0)
			{
				// One matching entry is picked at random, and its startTime0..2, msg0..2,
				// waitTime0..2 and type0..2 become three messages.
				Hashtable hashtable = list_hashtables[UnityEngine.Random.Range(0, list_hashtables.Count)];
				for (int j = 0; j < 3; ++j)
				{
					SoloMsgScript msgScript = new SoloMsgScript(m_gameData.m_leaderCard.characterId,
						(float)(double)hashtable["startTime" + j],
						hashtable["msg" + j].ToString(),
						m_gameData.m_groupMaster.rome_name,
						(float)(double)hashtable["waitTime" + j],
						(int)(double)hashtable["type" + j]);
					m_msgScriptList.Add(msgScript);
				}
			}
		}

		/// <summary>
		/// Shows five roulette frames reading lotteryEffect from index 4 down to 0, so the array
		/// needs at least five entries. Each frame plays a sound and waits until the first tween
		/// stops before the next. It then shows the decision panel with the chosen bonus text.
		/// </summary>
		IEnumerator EffectTensionRoulette()
		{
			m_pt.tensionBonusTween[0].gameObject.SetActive(true);
			UISprite rouletteIcon = m_pt.tensionBonusTween[0].gameObject.GetComponent<UISprite>();
			for (int i = 0; i < 5; ++i)
			{
				rouletteIcon.spriteName = MusicalGameUtill.TensionBonusType2SprName(m_gameData.m_personal.md_tensionBonusResult.lotteryEffect[4 - i]);
				AdxSoundManager.GetInstance().PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_79");
				foreach (UITweener ut in m_pt.tensionBonusTween)
				{
					ut.ResetToBeginning();
					ut.PlayForward();
				}
				while (m_pt.tensionBonusTween[0].enabled)
				{
					yield return null;
				}
			}
			AdxSoundManager.GetInstance().PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_80");

			m_pt.tensionBonusAnim[1].gameObject.SetActive(true);
			m_pt.tensionBonusAnim[1].gameObject.transform.FindChild("textbase/Label").GetComponent<UILabel>().text = MusicalData.TensionBonusResult.GetTensionBonusText(Singleton<RhythmRamData>.GetInstance().selectTensionBonus.mstId);
			m_pt.tensionBonusAnim[1].Play("tensionbonus_decision_in");
		}

		/// <summary>
		/// Returns true only once m_effStep reaches 99; callers poll it each frame.
		/// </summary>
		bool UpdateStartEffect()
		{
			switch (m_effStep)
			{
				case 0:
					//1本目の戻りラインアニメーション終了
					if (!baseLineTrns2.GetComponent<Animation>().isPlaying)
					{
						// Keeps the main line animation's time so step 2 can resume it from the
						// same point.
						m_lineStopTime = baseLineTrns.GetComponent<Animation>()["lineAnimeAll"].time;
						baseLineTrns.GetComponent<Animation>().Stop();
						m_effStep = 1;
						StartCoroutine("EffectWait", 3.0f);
					}
					break;

				case 1:
					//3.0秒ウェイト
					break;

				case 2:
					m_obsAnimation = baseLineTrns.GetComponent<Animation>();
					m_obsAnimation["lineAnimeAll"].time = m_lineStopTime;
					m_obsAnimation.Play();
					baseLineTrns2.GetComponent<Animation>().Play("guiGameStartTitleAnime1");
					m_effStep = 3;
					break;

				case 3:
					//1本目の往きラインアニメーション終了
					if (!m_obsAnimation.isPlaying)
					{
						m_effStep = 4;
						m_guiCtrl.StartBeginEffect();
						StartCoroutine("EffectWait", 0.5f);
						if (Singleton<RhythmRamData>.GetInstance().useTensionPoint)
						{
							m_pt.tensionBonusAnim[0].Play("tensionbonus_main_out");
							m_pt.tensionBonusAnim[1].Play("tensionbonus_decision_out");
						}
					}
					break;
				case 4:
					//0.5秒ウェイト
					break;
				case 5:
					if (m_tutorialMode != RhythmGameData.TutorialMode.EXPLANATION)
					{
						Transform effectTrfm = GameObject.Find("GameGui").transform.FindChild("rhythm_start_skill").transform;
						effectTrfm.gameObject.SetActive(true);

						// The loop leaves m_obsAnimation on the left slot's base animation, which
						// step 6 waits on. In the explanation tutorial it stays on the line
						// animation from step 2.
						string[] companionFileIcon = { "rhythm_start_skill_r", "rhythm_start_skill_l" };
						for (int i = 0; i < companionFileIcon.Length; ++i)
						{
							Transform baseTrfm = effectTrfm.FindChild(companionFileIcon[i] + "/base");
							m_obsAnimation = baseTrfm.GetComponent<Animation>();
						}
					}
					// Tap games skip the panel steps and finish at once.
					if (SelRhythmMusicalController.isTapGame)
					{
						m_effStep = 99;
					}
					else
					{
						m_effStep = 6;
					}
					break;
				case 6:
					//スキル背景表示終了
					if (!m_obsAnimation.isPlaying)
					{
						Transform effectTrfm = GameObject.Find("GameGui").transform.FindChild("rhythm_start_skill").transform;
						effectTrfm.gameObject.SetActive(false);

						Transform parentTrfm = GameObject.Find("Panels").transform;
						// One character animation number per panel, 0 to 7.
						int[] animeList = { 0, 1, 2, 0, 1, 2, 2, 0 };
						for (int i = 0; i < RhythmGameData.PanelNum; ++i)
						{
							GameObject panel = parentTrfm.FindChild("PEx" + i).gameObject;
							if (panel)
							{
								panel.SetActive(true);
								m_obsAnimation = panel.transform.FindChild("BackLayer").FindChild("Chara").GetComponent<Animation>();
								m_obsAnimation.Play("charaAnime" + animeList[i].ToString());
								if (m_tutorialMode == RhythmGameData.TutorialMode.EXPLANATION)
								{
									continue;
								}
								// Reads the first two chips, so at least two chips must exist. The
								// first chip's panel is masked, and so is the second chip's when
								// it is in row 1. Masked objects are kept in m_firstPanelMask.
								if (m_chipDataList[0].m_panelIndex == i || (m_chipDataList[1].m_rowIndex == 1 && m_chipDataList[1].m_panelIndex == i))
								{
									GameObject obj = panel.transform.FindChild("BackLayer/YOKOKU/ActivePanel").gameObject;
									obj.SetActive(false);
									m_firstPanelMask.Add(obj);
								}
								if (m_chipDataList[0].m_isSync)
								{
									m_panelCtrlList[m_chipDataList[0].m_panelIndex].SetDispSync(true);
									m_panelCtrlList[m_chipDataList[1].m_panelIndex].SetDispSync(true);
								}
							}
						}

						// m_obsAnimation now holds the last panel's character animation, which
						// step 7 waits on.
						m_effStep = 7;
					}
					break;

				case 7:
					//パネル演出終了
					if (!m_obsAnimation.isPlaying)
					{
						m_pt.tensionBonusAnim[0].gameObject.SetActive(false);
						m_pt.tensionBonusAnim[1].gameObject.SetActive(false);

						m_effStep = 8;
						StartCoroutine(EffectWait(1.0f));

						// Clears the RhythmPanel99 layer bit from the background camera's culling
						// mask and leaves other layers as they were.
						GameObject.Find("BgCamera").GetComponent<Camera>().cullingMask &= ~(1 << LayerMask.NameToLayer("RhythmPanel99"));
					}
					break;

				case 8:
					//1秒ウェイト
					break;

				// No case handles step 9 entering here except this one, so the move from 8 to 9
				// depends on EffectWait.
				case 9:
					m_effStep = 10;
					Transform parentTrfm2 = GameObject.Find("Panels").transform;
					for (int i = 0; i < RhythmGameData.PanelNum; ++i)
					{
						GameObject panel = parentTrfm2.FindChild("PEx" + i).gameObject;
						if (panel)
						{
							m_obsAnimation = panel.transform.FindChild("BackLayer").FindChild("Chara").GetComponent<Animation>();
							m_obsAnimation.Play("charaAnime7");
						}
					}
					break;

				case 10:
					// Waits only on the last panel's charaAnime7, then hides love levels and the
					// tension effect, and swaps each frame line for its sub version.
					if (!m_obsAnimation.isPlaying)
					{
						parentTrfm2 = GameObject.Find("Panels").transform;
						for (int i = 0; i < RhythmGameData.PanelNum; ++i)
						{
							GameObject panel = parentTrfm2.FindChild("PEx" + i).gameObject;
							if (panel)
							{
								panel.transform.FindChild("BackLayer/Chara/LoveLv").gameObject.SetActive(false);
							}
						}
						m_pt.tensionEffectBase.gameObject.SetActive(false);
						for (int i = 0; i < m_pt.frameLine.Length; ++i)
						{
							m_pt.frameLine[i].enabled = false;
							m_pt.frameLineSub[i].gameObject.SetActive(true);
						}
						baseLineTrns2.gameObject.SetActive(false);
						m_effStep = 99;
					}
					break;

				case 99:
					return true;
			}
			return false;
		}

		/// <summary>
		/// Passed as the background animation callback in UpdateMcEffect00. It stores the playback
		/// so step 100 can stop it, and stores null when the leader has no voice.
		/// </summary>
		public void RequestSoloVoice(Animation anm = null)
		{
			if (m_gameData.GetCardDataByLeader().hasVoice)
			{
				m_obsCriAtomExPlayback = m_soundCtrl.PlaySoloVoice();
			}
			else
			{
				m_obsCriAtomExPlayback = null;
			}
		}

		/// <summary>
		/// With the first rhythm effect option off, the reduced version 02 runs. Otherwise cards
		/// with an extra MC effect use 01 and the rest use 00.
		/// </summary>
		void UpdateMcEffectEx()
		{
			if (Singleton<OptionMenuData>.GetInstance().swRhythmEffect[0])
			{
				if (m_gameData.m_leaderCard.hasExtraMcEffect)
				{
					UpdateMcEffect01();
				}
				else
				{
					UpdateMcEffect00();
				}
			}
			else
			{
				UpdateMcEffect02();
			}
		}

		/// <summary>
		/// Steps 0 to 1 start the solo section. Step 2 has no case, so calls do nothing until
		/// m_effStep is moved to 100. Steps 100 to 102 close the section, and step 999 hands
		/// control back by setting m_step to PLAYING on each call.
		/// </summary>
		void UpdateMcEffect00()
		{
			int[] animeList;
			switch (m_effStep)
			{
				case 0:
					animeList = new int[] { 3, 3, 4, 4, 3, 3, 4, 4 };
					for (int i = 0; i < RhythmGameData.PanelNum; ++i)
					{
						m_pt.panelCharaAnim[i].Play("charaAnime" + animeList[i].ToString());
					}
					m_pt.bgAnim.PlayAnimation("bgAnime0", RequestSoloVoice);
					m_pt.soloLineAnim[0].SetActive(true);
					for (int i = 0; i < 8; ++i)
					{
						// Active panels are hidden during the background intro and shown again
						// once it ends.
						m_panelCtrlList[i].activePanel.gameObject.SetActive(false);
					}
					m_effStep = 1;
					break;

				case 1:
					// Set on every call while step 1 waits.
					RhythmPanelController.ActivePanelAlpha = 0.3f;
					if (!m_pt.bgAnim.m_animation.isPlaying)
					{
						m_pt.bgAnimSub.Play("bgAnime2");
						for (int i = 0; i < 8; ++i)
						{
							m_panelCtrlList[i].activePanel.gameObject.SetActive(true);
						}
						m_effStep = 2;
					}
					break;

				case 100:
					if (m_obsCriAtomExPlayback != null)
					{
						m_obsCriAtomExPlayback.Value.Stop();
					}
					// The clear voice and the second solo line only play when MC mode was cleared.
					if(m_gameData.m_isMcModeClear)
					{
						if (m_gameData.m_leaderCard.hasVoice)
						{
							if(!m_gameData.m_leaderCard.isCollaboAwakeOriginSeleted) // 相棒覚醒版カードは共有部分のfull_{commid}を使用するため、セリフ再生は飛ばす
							{
								AdxSoundManager.GetInstance().PlayVoice(m_gameData.m_leaderCard.characterId, 309);
							}
						}
						m_pt.soloLineAnim[1].SetActive(true);
					}
					m_pt.bgAnim.PlayAnimation("bgAnime1", null);
					m_effStep = 101;
					break;

				case 101:
					if (!m_pt.bgAnim.m_animation.isPlaying)
					{
						RhythmPanelController.ActivePanelAlpha = 0.5f;
						animeList = new int[] { 5, 5, 0, 0, 5, 5, 0, 0 };
						for (int i = 0; i < RhythmGameData.PanelNum; ++i)
						{
							m_pt.panelCharaAnim[i].Play("charaAnime" + animeList[i].ToString());
						}
						m_effStep = 102;
					}
					break;

				case 102:
					// Panel 2's character animation stands in for all panels, which were started
					// together.
					if (!m_pt.bgAnim.m_animation.isPlaying
						&& !m_pt.soloLineAnim[1].animation.isPlaying
						&& !m_pt.panelCharaAnim[2].isPlaying)
					{
						for (int i = 0; i < RhythmGameData.PanelNum; ++i)
						{
							m_pt.panelCharaSprite[i].color = Color.white;
							m_pt.panelCharaSprite[i].transform.localPosition = Vector3.zero;
						}
						m_pt.massageCamera.SetActive(false);
						m_effStep = 999;
					}
					break;
				case 999:
					m_step = STEP.PLAYING;
					break;
			}
		}

		bool isSoloFinishStep
		{
			// True in any step except 5 and 6, so running solo messages stop as soon as the effect
			// leaves those steps.
			get { return (m_effStep != 5 && m_effStep != 6); }
		}

		/// <summary>
		/// Plays one solo message using the UI set chosen by ActType. Both text labels get the same
		/// string. The frame and title take the character's colour unless characterID is 0.
		/// </summary>
		public IEnumerator SoloMsgAction(SoloMsgScript soloMsg)
		{
			PerformanceTemporary.SolEffectMsg sem = m_pt.solEffectMsg[soloMsg.ActType];
			if (soloMsg.characterID != 0)
			{
				CharacterDataProfileTable.CharacterDataMainProfile prof = Singleton<CharacterDataProfileTable>.GetInstance().GetMainProfile((CharacterData.ID)soloMsg.characterID);
				sem.frame.color = (Color)prof.musical_base_color;
				sem.title.color = (Color)prof.musical_base_color;
			}
			UILabel actualMassage = sem.text[0];
			string tmp = soloMsg.massage;
			sem.text[1].text = tmp;
			actualMassage.text = tmp;
			sem.title.text = soloMsg.titleMsg;

			// Waits startTime seconds, then checks the step before showing anything. It checks
			// again on every frame of the open, text and close animations.
			yield return new WaitForSeconds(soloMsg.startTime);
			if (isSoloFinishStep) yield break;

			sem.baseObj.transform.parent.gameObject.SetActive(true);
			sem.baseObj.SetActive(true);
			sem.moveAnime.Play("soloanime_rhythm_baseanim_open01");
			while (sem.moveAnime.isPlaying)
			{
				if (isSoloFinishStep) yield break;
				yield return null;
			}
			// The text animation speed comes from the script's speedRate.
			sem.moveAnime["soloanime_rhythm_textanim_01"].speed = soloMsg.speedRate;
			sem.moveAnime.Play("soloanime_rhythm_textanim_01");
			while (sem.moveAnime.isPlaying)
			{
				if (isSoloFinishStep) yield break;
				yield return null;
			}
			sem.moveAnime.Play("soloanime_rhythm_baseanim_close01");
			while (sem.moveAnime.isPlaying)
			{
				if (isSoloFinishStep) yield break;
				yield return null;
			}
		}
	}
}
