/*
 * Judges one tapped or held note, then applies the effects of the player's skills and the tutorial
 * flow of the rhythm scene. DecideActiveNoteAction runs PlaySkill three times, between the skill
 * controller's updates. Each pass adds to one shared PlaySkillResult, which DecideNoteResult reads
 * to raise the base rating before the result is recorded and shown. UpdateSkill fills each note's
 * m_tapSkill list by lottery and carries over skills that PlaySkill held in reserve. The tutorial
 * half wires up the tutorial UI once and binds skip buttons to reactive values. The skip handlers
 * pause the game, ask for confirmation, and then either resume or leave for the Title scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UniRx;
using UnityEngine;
using static MusicalData;

namespace Rhythm
{
    public partial class RhythmController : Base, CardNewbieSceneInterface
    {
        /// <summary>
        /// タップ判定では無いタイミング＆パターンでスキルを消費
        /// </summary>
        private void DecideActiveNoteAction(bool isPreActionStart, int noteIndex, long nowTime)
        {
            //ノート時間情報からアクティブノートスキルの状態を更新
            m_gameData.m_skillController.UpdateActiveSkillTapBefore(noteIndex, nowTime);

            // -- スキル発動:プレイスキル１ --
            RhythmController.PlaySkillResult psr = new RhythmController.PlaySkillResult();

            // The first pass fills psr before any judgement, because borderUpMask and
            // borderUpValue from this pass are what DecideNoteResult reads just below.
            PlaySkill(ref psr);

            // ##### ノート判定 #####

            MusicalData.NoteResult noteResult = m_chipDataList[noteIndex].m_result.result.noteResult;
            // tapLag is signed. DecideNoteResult only uses its absolute value, while CheckBreak
            // further down gets the signed value.
            long tapLag = m_chipDataList[noteIndex].m_result.result.timeLag;
            // For example, a stored BAD with bit 2 in psr.borderUpMask becomes SAFE here.
            NoteResult dnr = DecideNoteResult(noteResult, psr, tapLag);

            //ノートのデータを用いてアクティブスキルの状態を更新(BAD判定をGREAT判定に天上させる検知を行っている)
            m_gameData.m_skillController.UpdateActiveSkillTapAfter(isPreActionStart, m_gameData,
                                    dnr, isPreActionStart ? MusicalData.NoteResult.BOO : m_chipDataList[noteIndex].m_preNoteResult,
                                    m_chipDataList[noteIndex].m_panelIndex, m_gameData.m_chipRankNum[((int)dnr)],
                                    m_gameData.m_combo, nowTime, isMcMode, m_chipDataList[noteIndex].m_tapSkill);

            // -- スキル発動:プレイスキル２ --

            PlaySkill(ref psr);

            //判定結果がスキル判定前と同じなら、スキルを合わせて再判定を行う
            if (noteResult == dnr)
            {
                // The re-judgement only runs when the first judgement left the rating unchanged.
                // psr now also holds the second pass's additions, because the mask is ORed and the
                // value is summed. Example: a base BAD with no skills in pass 1 stays BAD, so this
                // re-judgement runs, and mask bit 2 added in pass 2 turns it into SAFE.
                dnr = DecideNoteResult(m_chipDataList[noteIndex].m_result.result.noteResult, psr, tapLag);
            }

            //判定が更新された場合など、判定に応じてアクティブスキルの内容を更新(GREAT判定をBOO判定にするなどの挙動)
            m_gameData.m_skillController.UpdateActiveSkillAfterResultFix(isPreActionStart, m_gameData,
                                    dnr, isPreActionStart ? MusicalData.NoteResult.BOO : m_chipDataList[noteIndex].m_preNoteResult,
                                    m_chipDataList[noteIndex].m_panelIndex, m_gameData.m_chipRankNum[((int)dnr)],
                                    m_gameData.m_combo, nowTime, isMcMode, m_chipDataList[noteIndex].m_tapSkill);

            // -- スキル発動:プレイスキル３ --

            PlaySkill(ref psr);    //タップ判定後に処理が必要なスキルを発動させる
                                   // ##### ブレイク判定 #####
            if (m_chipDataList[noteIndex].m_breakType != RhythmChipData.BreakType.OFF) m_chipDataList[noteIndex].m_breakResult = RhythmGameData.CheckBreak(m_chipDataList[noteIndex], noteResult, tapLag, psr, isPreActionStart);

            // ##### 内部記録 #####
            RhythmGameData.PutHitTriggerResult pUI = new RhythmGameData.PutHitTriggerResult();

            // A pre-action call covers the start of a hold or slide. It only stores its rating so
            // that the later, final call can pass it to the skill controller as the previous
            // result. Pre-action calls pass BOO in that slot instead.
            if (isPreActionStart)
            {
                // pUI stays default-constructed in this branch, but it is still passed by ref to
                // the effect request below.
                m_chipDataList[noteIndex].m_preNoteResult = dnr;
            }
            else
            {
                // 判定結果(最終) -> 内部データに記録
                pUI = m_gameData.PutHitResult(m_chipDataList[noteIndex], dnr, psr, isMcMode);
            }

            // ##### エフェクト #####
            int panelIndex = m_chipDataList[noteIndex].m_panelIndex;
            // A slide whose final rating is not BOO plays its hit effect on the slide's end panel.
            // Pre-action calls and BOO results use the start panel.
            if (!isPreActionStart && m_chipDataList[noteIndex].m_slideType != RhythmChipData.SlideType.NONE && dnr != MusicalData.NoteResult.BOO)
            {
                panelIndex = m_chipDataList[noteIndex].m_slideEndPanelIndex;
            }

            // ヒットエフェクト発動
            EffectWrapper ew = m_tapEffectCtrl.ResuestEffect(
                                  panelIndex,
                                  SetVectorZ(m_panelCtrlList[panelIndex].getCorePos(), -6.0f),
                                  dnr,
                                  m_gameData.m_skillController.stockSkillList,
                                  isMcMode,
                                  m_chipDataList[noteIndex].m_breakResult,
                                  ref pUI
                               );

            // ##### パネル #####
            // 判定結果 (最終)-> 指定パネル
            if (isPreActionStart)
            {
                // isConnect tells the panel whether the hold or slide keeps the combo, as decided
                // by ChipResultState2ComboEnable.
                bool isConnect = false;

                if (RhythmGameData.ChipResultState2ComboEnable(dnr)) isConnect = true;

                // Chips with no slide type get the hold animation and all others get the slide
                // animation, both on the start panel.
                if (m_chipDataList[noteIndex].m_slideType == RhythmChipData.SlideType.NONE)
                {
                    m_panelCtrlList[m_chipDataList[noteIndex].m_panelIndex].SetHoldAction(isConnect);
                }
                else
                {
                    m_panelCtrlList[m_chipDataList[noteIndex].m_panelIndex].SetSlideAction(isConnect);
                }
            }
            else
            {
                // ##### GUI #####
                m_guiCtrl.UpdateDataByTap(pUI, ew);
            }

            // In debug mode the label shows the chip index shifted by m_debugOffset. Otherwise, if
            // the test data asks for info, it shows the tap lag, but only when the base rating was
            // not BOO.
            if (isDebugMode)
            {
                m_debugLabel[0].text = "Chip:";
                m_debugLabel[0].text += (noteIndex + m_debugOffset).ToString();
            }
            else if (Singleton<RhythmTestData>.GetInstance().dispInfo)
            {
                if (noteResult != MusicalData.NoteResult.BOO) m_debugLabel[1].text = "Tap:" + tapLag.ToString();
            }
        }

        /// <summary>
        /// アクティブスキルと判定の補正値を加味し、判定結果を調整(ビリーブトゥユー、パニヅンカースで影響を検知可能)
        /// </summary>
        MusicalData.NoteResult DecideNoteResult(MusicalData.NoteResult baseResult, RhythmController.PlaySkillResult prs, long lag)
        {
            // -- 判定(調整値を加味)

            long absLag = System.Math.Abs(lag);
            // With no skill adjustment in psr, the base rating is returned unchanged.
            NoteResult result = baseResult;

            // The mask takes precedence: once any mask bit is set, borderUpValue is ignored
            // entirely.
            if (prs.borderUpMask > 0)
            {
                // ビット候補スキル発動
                switch (result)
                {
                    case MusicalData.NoteResult.BOO:
                        // Bits 1, 2, 4 and 8 each raise a rating by exactly one step
                        // (BOO to BAD, BAD to SAFE, SAFE to GREAT, GREAT to BRAVO).
                        if ((prs.borderUpMask & 1) != 0) result = MusicalData.NoteResult.BAD;
                        // Only the case that matches the current rating runs, so a rating moves up
                        // at most one step per call. For example, mask 3 on BOO gives BAD, not
                        // SAFE.
                        break;
                    case MusicalData.NoteResult.BAD:
                        if ((prs.borderUpMask & 2) != 0) result = MusicalData.NoteResult.SAFE;
                        break;
                    case MusicalData.NoteResult.SAFE:
                        if ((prs.borderUpMask & 4) != 0) result = MusicalData.NoteResult.GREAT;
                        break;
                    case MusicalData.NoteResult.GREAT:
                        if ((prs.borderUpMask & 8) != 0) result = MusicalData.NoteResult.BRAVO;
                        break;
                    // BRAVO and any other rating are left as they are.
                    default:
                        break;
                }
            }
            else if (prs.borderUpValue > 0)
            {
                // 数値候補スキル発動
                long adjustLag = absLag - prs.borderUpValue;
                // The lag is clamped at zero, so a borderUpValue larger than the lag behaves like
                // a perfectly timed tap. Example: an absolute lag of 50 with borderUpValue 30 is
                // judged as a lag of 20, and with borderUpValue 80 it is judged as 0.
                if (adjustLag < 0) adjustLag = 0;

                result = ConfigData.GetInstance().lag2result(adjustLag);

                // Going by the enum's numeric order, the lag-based result is never allowed to fall
                // below the stored base rating.
                if (result < baseResult) result = baseResult;
            }
            return result;
        }

        /// <summary>
        /// 指定したチップ(複数同時を含む)に注目して、予告シンクを出す
        /// </summary>
        public void UpdateYokoku(int index, long nowTime)
        {
            //パネルの全OFF
            for (int i = 0; i < m_panelCtrlList.Count; ++i)
            {
                // Every panel's sync and break hints are cleared first, so only the hints set by
                // the loop below remain.
                m_panelCtrlList[i].SetDispSync(false, 0);
                m_panelCtrlList[i].SetDispBreak(false, 0);
            }
            // IndexのチップからN行下限の領域でシンク表示用の予告シンクを表示
            for (int i = index + 1; i < m_chipDataList.Count; ++i)
            {
                // The hint ends half the chip's include window before its start time, but never
                // earlier than now. Example: start 10000 and include 200 give 9900, and if now is
                // 9950 the end becomes 9950.
                long yokokuEndTime = m_chipDataList[i].m_startTime - m_chipDataList[i].m_includeTime / 2;
                if (yokokuEndTime < nowTime) yokokuEndTime = nowTime;

                // Only chips in the row directly after the chip at index get a hint. Chips in that
                // chip's own row are skipped without stopping. The early break relies on the chip
                // list being ordered by row index.
                if (m_chipDataList[index].m_rowIndex + 1 == m_chipDataList[i].m_rowIndex)
                {
                    m_panelCtrlList[m_chipDataList[i].m_panelIndex].SetDispSync(m_chipDataList[i].m_isSync,
                                                                                yokokuEndTime);
                }
                else if (m_chipDataList[index].m_rowIndex + 1 < m_chipDataList[i].m_rowIndex)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// アクティブノートタイプのスキルを検索して廻る処理
        /// </summary>
        void PlaySkill(ref PlaySkillResult psr)
        {
            // The set is cleared on every pass, so m_activeLimit drops at most once per effect
            // type per pass. Two active SET_01 skills both heal, but only the first one is counted
            // against its limit.
            m_skillActiveHashSet.Clear();
            //アクティブ状態スキルをカウントアップ
            for (int i = 0; i < m_gameData.m_skillController.stockSkillList.Count; ++i)
            {
                RhythmSkillController.SkillData sd = m_gameData.m_skillController.stockSkillList[i];
                // Inactive skills are skipped. So are skills whose m_useByTurn is already set, and
                // UseSkill sets that flag after each skill it handles.
                if (!sd.isActive) continue;
                if (sd.m_useByTurn) continue;

                bool isSkillEffect = false;
                // The first time a reserve skill is reached, it is only flagged and queued.
                // UpdateSkill then moves it into the next note's m_tapSkill, and the effect is
                // applied the next time it is reached here, which clears the flag again.
                if (sd.m_isReserve && !sd.m_reserveOffFlag)
                {
                    sd.m_reserveOffFlag = true; //効果実行は次タップ
                    m_gameData.m_skillController.reserveSkillList.Add(sd);
                }
                else
                {
                    // isSkillEffect controls whether UseSkill plays a voice and a visual effect
                    // for this skill.
                    isSkillEffect = true;
                    sd.m_reserveOffFlag = false;
                    if (!m_skillActiveHashSet.Contains(sd.m_effectType))
                    {
                        m_skillActiveHashSet.Add(sd.m_effectType);
                        sd.m_activeLimit--;
                    }
                    //ノートタイプ
                    switch (sd.m_effectType)
                    {
                        case SkillEffectType.SET_01: //ライフ回復
                            m_gameData.AddLife(sd.m_effectValue);
                            break;
                        case SkillEffectType.SET_02: //判定強化
                            // Each skill of this type adds its bits to the mask, so two skills
                            // with masks 1 and 4 give 5. DecideNoteResult then only uses the bit
                            // that matches the current rating.
                            if (psr != null) psr.borderUpMask |= sd.m_effectValue;
                            break;
                        case SkillEffectType.SET_03: //BOO回復
                            m_gameData.AddScore(sd.m_effectValue);
                            break;
                        case SkillEffectType.SET_06: //ライフ減少
                            if (psr != null)
                            {
                                // The damage ratio is scaled down by each skill in turn. Example:
                                // 100 with a value of 30 gives 70, and a second skill of 30 gives
                                // 49. A value above 100 would turn it negative, which the next
                                // line clamps to 0.
                                psr.damageRatio = psr.damageRatio * (100 - sd.m_effectValue) / 100;
                                psr.damageRatio = Mathf.Max(psr.damageRatio, 0);    //負は起こり得ない
                            }
                            break;
                        case SkillEffectType.SET_08: //置換系
                            if (psr != null) psr.comboConnectMask |= sd.m_effectValue;
                            break;
                        case SkillEffectType.SET_10: //判定強化
                            if (psr != null)
                            {
                                psr.borderUpValue += sd.m_effectValue;
                                // Values from several skills of this type are added together. Once
                                // the skill's voice has been played, later uses only add to the
                                // value, without a new voice or effect.
                                if (sd.m_isPlayedSkillVoice) isSkillEffect = false;
                            }
                            break;
                        case SkillEffectType.SET_11: //ノーツタイプダメージ回復
                            // The life gained is the effect value times entry 1 of the player's
                            // damage list.
                            m_gameData.AddLife(sd.m_effectValue * m_gameData.m_personal.mm_damageList[1]);
                            break;
                        default:
                            break;
                    }
                }
                // -- 汎用発動済み処理 --
                UseSkill(sd, isSkillEffect);
            }
        }

        /// <summary>
        /// Plays the skill's voice and effect when isSkillEffect is set and the game is not in MC
        /// mode. The voice also needs both tracked playbacks to be idle. Every handled skill, shown
        /// or not, gets its use count raised and m_useByTurn set.
        /// </summary>
        private void UseSkill(RhythmSkillController.SkillData sd, bool isSkillEffect)
        {
            // -- SE再生 --
            if (isSkillEffect  && !AdxSoundManager.IsPlay(m_skillVoiceCAEP) && !AdxSoundManager.IsPlay(m_obsCriAtomExPlayback) && !isMcMode)
            {
                // This flag is set even when the skill has no panel and so no voice is actually
                // played.
                sd.m_isPlayedSkillVoice = true;

                // The voice comes from the skill's first panel card, in order of preference. First
                // the card's own extra voice, then the skill voice of the card's awakened original
                // (when that is awakened, selected and has a voice), and otherwise a generic voice
                // chosen by effect type.
                if (sd.m_panelIndex.Count > 0)
                {
                    CardData cd = m_gameData.GetCardDataByRhythmIndex(sd.m_panelIndex[0]);

                    if (cd.exSkillVoiceID != 0)
                    {
                        m_skillVoiceCAEP = m_soundCtrl.PlaySkillVoice(cd.characterId, cd.exSkillVoiceID);
                    }
                    else
                    {
                        MasterData.CardMst cardMst = Singleton<MasterStatus>.GetInstance().GetCardMst(cd.awakeOriginalId);
                        if (cd.isAlreadyAwake && cd.isOriginSeleted() && cardMst.skill_voice_id != 0)
                        {
                            m_skillVoiceCAEP = m_soundCtrl.PlaySkillVoice(cardMst.character_mst_id, cardMst.skill_voice_id);
                        }
                        else
                        {
                            int voiceid = RhythmSkillController.EffectType2VoiceId(sd.m_effectType);

                            // The returned playback is kept in m_skillVoiceCAEP, so a later call
                            // can see that a voice is still playing and avoid overlapping it.
                            m_skillVoiceCAEP = AdxSoundManager.GetInstance(true).PlayVoice(cd.characterId, voiceid, "sv_");
                        }
                    }
                }
            }

            // -- エフェクト発動 --
            if(!isMcMode && isSkillEffect)
            {
                // Skills with no panel request the effect with -1 instead of a panel index.
                if(sd.m_panelIndex.Count>0)
                {
                    RequestSkillEffect(sd.m_panelIndex[0]);
                }
                else
                {
                    RequestSkillEffect(-1);
                }
            }

            sd.m_useCountByOnce++;

            sd.m_useByTurn = true;
        }

        /// <summary>
        /// アクティブのみタイプのスキルを内部処理.値の更新とテーブルの作成を行う.
        /// </summary>
        public void UpdateSkill(int noteIndex)
        {
            // Each proc term of each stocked skill is checked against this note. A skill that
            // matches both term types can be added to m_tapSkill twice.
            for (int i = 0; i < m_gameData.m_skillController.stockSkillList.Count; ++i)
            {
                RhythmSkillController.SkillData sd = m_gameData.m_skillController.stockSkillList[i];
                for (int l = 0; l < sd.m_proc.Count; ++l)
                {
                    SkillProcTerms spt = sd.m_proc[l];
                    switch (spt.type)
                    {
                        case SkillProcType.SPT_102: //アクティブ条件
                            {
                                // isActiveCount is raised around the isActive check and lowered
                                // afterwards, so the count is left unchanged.
                                sd.isActiveCount++;
                                if (sd.isActive)
                                {
                                    // Random.Range(0, 100) returns an integer from 0 to 99, so a
                                    // lotteryValue of 30 gives a 30% chance and 100 or more always
                                    // passes.
                                    if (UnityEngine.Random.Range(0, 100) < sd.lotteryValue)
                                    {
                                        m_chipDataList[noteIndex].m_tapSkill.Add(sd);
                                    }
                                }
                                sd.isActiveCount--;
                            }
                            break;
                        case SkillProcType.SPT_013: //パネルタップ回数
                            {
                                // The tap count is one-based. With spt.value 5, the term fires on
                                // noteIndex 4, 9, 14 and so on.
                                int i_tap = (noteIndex + 1);
                                if (i_tap != 0 && (i_tap) % spt.value == 0)
                                {
                                    sd.isActiveCount++;
                                    if (sd.isActive)
                                    {
                                        if (UnityEngine.Random.Range(0, 100) < sd.lotteryValue)
                                        {
                                            m_chipDataList[noteIndex].m_tapSkill.Add(sd);
                                        }
                                    }
                                    sd.isActiveCount--;
                                }
                            }
                            break;
                        default:
                            break;
                    }

                }
            }

            // Skill.SET_09
            for (int i = 0; i < m_gameData.m_skillController.reserveSkillList.Count; i++)
            {
                // Reserve skills queued by PlaySkill are attached to this note once, and then the
                // queue is emptied.
                RhythmSkillController.SkillData sd = m_gameData.m_skillController.reserveSkillList[i];
                m_chipDataList[noteIndex].m_tapSkill.Add(sd);
            }
            m_gameData.m_skillController.reserveSkillList.Clear();
        }

        public void SetupTutorial(int type)
        {
            _tutorialType = type;

            // The UI lookups and subscriptions run only on the first call. Later calls only
            // replace the tutorial type and the scenario controller.
            if (m_charaMsgWndCtrl == null)
            {
                Transform tutorialUITransform = GameObject.Find("TutorialGui").transform;

                m_charaMsgWndCtrl = tutorialUITransform.FindChild("CharacterMessageWindow").GetComponent<CharaMsgWndCtrl>();
                m_charaMsgWndCtrl.SetDispFinishCallback(OnDispFinishedText);
                m_charaMsgWndCursor = m_charaMsgWndCtrl.transform.FindChild("CommonMessageWindow/Cursor").GetComponent<UISprite>();

                TweenPosition[] tween = tutorialUITransform.FindChild("ContainerFinger/SpriteFinger").GetComponents<TweenPosition>();

                foreach (TweenPosition tp in tween)
                {
                    // A finger tween in group 0 goes to slot 0 and any other group goes to slot 1.
                    // If several tweens share a slot, the last one found is kept.
                    if (tp.tweenGroup == 0)
                    {
                        m_fingerTween[0] = tp;
                    }
                    else
                    {
                        m_fingerTween[1] = tp;
                    }
                }

                m_emphasisSprite[0] = tutorialUITransform.FindChild("SpriteEmphasis").GetComponent<UISprite>();
                m_emphasisSprite[1] = tutorialUITransform.FindChild("SpriteEmphasis2").GetComponent<UISprite>();
                m_emphasisSprite[2] = tutorialUITransform.FindChild("SpriteEmphasis3").GetComponent<UISprite>();
                m_emphasisSprite[3] = tutorialUITransform.FindChild("SpriteEmphasis4").GetComponent<UISprite>();

                m_successEffect = tutorialUITransform.FindChild("Success").gameObject;

                m_emphasisMesh = tutorialUITransform.FindChild("SpriteEmphasis4/panel/panel1").GetComponent<MeshRenderer>();

                m_demoPlayBoard = tutorialUITransform.FindChild("PanelDemoPlay").GetComponent<Animation>();

                m_imageBoard = tutorialUITransform.FindChild("PanelImage").gameObject;
                m_imageBoardTexture = m_imageBoard.transform.FindChild("Base/Texture").GetComponent<UITexture>();

                // --- チュートリアルスキップボタンの設定 ---
                m_btnTutorialSkip = tutorialUITransform.Find("SkipPanel/BtnTutorialSkip").gameObject;
                if (m_btnTutorialSkip != null)
                {
                    // skipEnabled is fixed at setup. Once MAIN003 is complete, Where drops every
                    // value, so the first-half skip button stays hidden.
                    bool skipEnabled = !Singleton<UserStatus>.GetInstance().IsCompleteTutorialMain(PlayerData.TutorialMainID.MAIN003);
                    // 通常のチュートリアルスキップボタンは初回時ロード時に非表示にする
                    m_btnTutorialSkip.SetActive(false);

                    _tutorialSkipActive.
                        Where(x => skipEnabled).
                        Subscribe(x => m_btnTutorialSkip.SetActive(x)).AddTo(this);
                }

                m_btnTutorialSkipLetterHalf = tutorialUITransform.Find("SkipPanel/BtnTutorialSkipLetterHalf").gameObject;
                if (m_btnTutorialSkipLetterHalf != null)
                {
                    // 曲情報以降のパートで表示するチュートリアルスキップボタン
                    _tutorialSkipLetterActive.Subscribe(x => m_btnTutorialSkipLetterHalf.SetActive(x)).AddTo(this);
                }

                m_tutorialSkipBg = tutorialUITransform.Find("SkipPanel/TutorialSkipBg").gameObject;
                if (m_tutorialSkipBg != null)
                {
                    // The background only follows the value while the second-half skip button is
                    // active.
                    _tutorialSkipBgActive.
                        Where(x => m_btnTutorialSkipLetterHalf.activeSelf).
                        Subscribe(x => m_tutorialSkipBg.SetActive(x)).AddTo(this);
                }
            }

            m_scenarioController = new ScenarioController(type);
            // The scenario controller is kept for types 0 to 2, and for higher types only in
            // practice mode. Otherwise it is set to null.
            if (type > 2 && m_tutorialMode != RhythmGameData.TutorialMode.PRACTICE)
            {
                m_scenarioController = null;
            }
        }

        /// <summary>
        /// チュートリアルスキップ背景の表示を変更する
        /// </summary>
        public void TutorialSkipBgActive(bool isActive)
        {
            // Setting the value pushes it to the subscription made in SetupTutorial, which
            // switches the background on or off.
            _tutorialSkipBgActive.Value = isActive;
        }

        public void OnClickTutorialPanel()
        {
            m_isTapByTutorialTextPanel = true;
        }

        /// <summary>
        /// デモ再生のスキップ
        /// </summary>
        public void OnClickButtonDemoSkip()
        {
            // ネットワーク通信中?
            if (this.m_step == STEP.RESUME_WAIT) return;

            // Skipping the demo only works while the scenario is in the judging step, where
            // advanceParam(-1) is called.
            if (m_scenarioController.currentParam.type != ScenarioType.PLAYING_JUDGE_PROCESS) return;

            this.m_scenarioController.advanceParam(-1);
        }

        /// <summary>
        /// チュートリアルスキップボタンを押す
        /// </summary>
        public void OnClickTutorialSkip()
        {
            // Taps are ignored while a server request is in flight.
            if (MonoSingleton<RequestManager>.GetInstance().GetIsRequesting(false)) return;

            // ネットワーク通信中?
            if (this.m_step == STEP.RESUME_WAIT) return;
            // The game is paused only in the two judging steps of the scenario. In any other step
            // the current step is only backed up, and m_step is left as it is.
            bool needPause = (m_scenarioController.currentParam.type == ScenarioType.PLAYING_JUDGE_PROCESS ||
                              m_scenarioController.currentParam.type == ScenarioType.PLAYING_JUDGE_RESULT);
            if (needPause)
            {
                this.PauseTutorial();
            }
            else
            {
                // バックアップ
                this.m_stepTemporary = this.m_step;
            }

            StringBuilder sb = new StringBuilder();

            sb.AppendLine("チュートリアル前半をスキップしますか？\n");
            sb.AppendLine("ミュージカル練習・説明のチュートリアルが");
            sb.AppendLine("スキップされます。");
            sb.AppendLine("(スキップ後の練習はできません)");

            List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>> btn = new List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>>();

            btn.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.MOVE_SCENE, "戻る"));
            btn.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.MOVE_SCENE, "スキップ"));

            // The UI camera is raised and the bottom panel hidden so that the dialog is drawn
            // above the play area.
            m_guiCtrl.m_uiCamera.depth = 8.0f;
            m_guiCtrl.m_buttomPanel.SetActive(false);

            m_dialogCtrl.Open(
                               "確認",
                               sb.ToString(),
                               btn,
                               false,
                               delegate (int index)
                               {
                                   // Index 0 is the first button, "戻る", and any other index is
                                   // "スキップ". Going back only resumes if this handler paused the
                                   // game. Skipping restores the saved step and sets
                                   // m_isTutorialSkip.
                                   if(index == 0)
                                   {
                                       if(needPause)
                                       {
                                           ResumeTutorial();
                                       }
                                   }
                                   else
                                   {
                                       // 状態を戻す
                                       this.m_step = this.m_stepTemporary;

                                       // 勝手にスキップ
                                       this.m_isTutorialSkip = true;
                                   }
                               }
                           );
        }

        /// <summary>
        /// チュートリアルスキップ(曲情報から半分から)ボタンを押す
        /// </summary>
        public void OnClickTutorialSkipHalfLetter()
        {
            if (MonoSingleton<RequestManager>.GetInstance().GetIsRequesting(false)) return;

            // ネットワーク通信中?
            if (this.m_step == STEP.RESUME_WAIT) return;
            // Only the music start step and the playing step need a real pause.
            bool needPause = (m_step == STEP.START_MISIC || m_step == STEP.PLAYING);
            if (needPause)
            {
                this.PauseTutorial();
            }
            else
            {
                // バックアップ
                this.m_stepTemporary = this.m_step;

                // In any other step, m_step is moved to PAUSE_WAIT directly, holding the step flow
                // while the dialog is open. The "戻る" branch restores it from m_stepTemporary.
                this.m_step = STEP.PAUSE_WAIT;
            }
            StringBuilder sb = new StringBuilder();

            sb.AppendLine("チュートリアル後半をスキップしますか？\n");
            sb.AppendLine("ミュージカル練習・説明のチュートリアルが");
            sb.AppendLine("スキップされます。(スキップ後の練習はできません。");
            sb.AppendLine("プレイ中に受け取る報酬は自動で獲得されます)");

            List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>> btn = new List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>>();

            btn.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.MOVE_SCENE, "戻る"));
            btn.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.MOVE_SCENE, "スキップ"));

            m_guiCtrl.m_uiCamera.depth = 8.0f;
            m_guiCtrl.m_buttomPanel.SetActive(false);

            m_dialogCtrl.Open(
                               "確認",
                               sb.ToString(),
                               btn,
                               false,
                               delegate (int index)
                               {
                                   if (index == 0)
                                   {
                                       if(needPause)
                                       {
                                           ResumeTutorial();
                                       }
                                       else
                                       {
                                           // 状態を戻す
                                           this.m_step = this.m_stepTemporary;
                                       }
                                   }
                                   else
                                   {
                                       // 勝手にスキップ
                                       StartCoroutine(this.TutorialSkipCoroutine());
                                   }
                               }
                           );
        }

        private void PauseTutorial()
        {
            // Pausing stops the music with a fade, pauses every panel and skill effect, raises the
            // UI camera, and saves the current step before it switches to PAUSE_WAIT.
            m_soundCtrl.SetFadeAtPose(true);
            m_soundCtrl.PauseBgm();

            foreach (RhythmPanelController panel in m_panelCtrlList)
            {
                panel.m_pauseFlag = true;
            }
            WaitSkillEffect(true);

            // ユーザーインターフェースの深度
            m_guiCtrl.m_uiCamera.depth = 8.0f;

            // バックアップ
            this.m_stepTemporary = this.m_step;

            // The step must be saved before it is overwritten here, because the handlers' dialog
            // callbacks restore m_step from m_stepTemporary.
            this.m_step = STEP.PAUSE_WAIT;
        }

        private void ResumeTutorial()
        {
            // Resuming restores volume and the normal UI depth of 3, sets the fade for the current
            // segment, and leaves the rest to the ResumeFromPause coroutine.
            m_soundCtrl.UpdateVolume();

            // ユーザーインターフェースの深度
            m_guiCtrl.m_uiCamera.depth = 3.0f;

            m_soundCtrl.SetFadeAtPose(true);
            m_soundCtrl.SetFadeAtPart(m_gameData.m_personal.mm_segment, m_soundCtrl.IsRestart);

            StartCoroutine(ResumeFromPause(true));
        }

        /// <summary>
        /// チュートリアルスキップ
        /// </summary>
        private IEnumerator TutorialSkipCoroutine()
        {
            // Musica終了時
            // REF: SetQuestClear
            if (Singleton<UserStatus>.GetInstance().GetNowTutorialMain() == PlayerData.TutorialMainID.MAIN005)
            {
                // The game data is read before the first request, because its mm_mstID is needed
                // to read the updated data once that request has finished.
                MusicalGameData musicalData = Singleton<UserStatus>.
                    GetInstance().GetMusicalGameData(Singleton<RhythmRamData>.GetInstance().playMusicalId);

                // MAIN005
                // 強制でクリア100%プレイデータ送信
                MonoSingleton<RequestManager>.
                    GetInstance().RequestOrderUpdateTutorialMain(PlayerData.TutorialMainID.MAIN006, false, true, false);

                // 通信中
                while (MonoSingleton<RequestManager>.GetInstance().GetIsRequesting(false))
                {
                    // Each request is awaited by polling once per frame until RequestManager
                    // reports no request in flight, so the next request only starts after the
                    // previous one ends.
                    yield return null;
                }

                // データ取得
                MusicalGameData result = Singleton<UserStatus>.
                    GetInstance().GetMusicalGameData(musicalData.mm_mstID);

                // リザルトを飛ばして終了
                MonoSingleton<RequestManager>.
                    GetInstance().RequestOrderFinishByMusical(
                        result.mm_mstID,
                        result.md_playingLogId,
                        result.mm_rankBorderList[0],
                        0,
                        0,
                        new List<int>() { 0, 1, 1, 1, 1, 1 },
                        0,
                        ComboStatus.NO_ACHIEVED,
                        false,
                        0,
                        0UL,
                        0UL,
                        0L,
                        true, // チュートリアルスキップ
                        true, // チュートリアルで弾いたらスキップ
                        false
                    );

                // 通信中
                while (MonoSingleton<RequestManager>.GetInstance().GetIsRequesting(false))
                {
                    // The finish request sends the first rank border, zero counts, and the two
                    // tutorial skip flags set to true, so the result screen is skipped.
                    yield return null;
                }
            }

            // ミュージカルのトップでタップ
            MonoSingleton<RequestManager>.
                GetInstance().RequestOrderUpdateTutorialMain(PlayerData.TutorialMainID.MAIN007, false, true, false);

            // 通信中
            while (MonoSingleton<RequestManager>.GetInstance().GetIsRequesting(false))
            {
                yield return null;
            }

            // The title skip is set before the scene load, so the Title scene starts with its main
            // part skipped.
            TitleController.SetSkipTitleMain();

            // Application.LoadLevel replaces the current scene with the scene named "Title".
            Application.LoadLevel("Title");
        }
    }
}
