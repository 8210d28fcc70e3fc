/*
 * Runs the tap mini game's cast of up to seven scene characters and decides which one reacts to
 * each tap. Awake finds the characters IdolA to IdolG and maps them to slot numbers in two static
 * dictionaries. Awake must run first, because SetIdolModel reads those static references.
 * SetIdolModel then swaps the leader card's character id into slot 0 and gives each slot a model.
 * OnTap sends the first accepted tap to slot 0 and later taps to a random later slot, then locks
 * tapping until Update sees four seconds pass. The static game-over and pause flags are shared
 * with the GUI, which sets and reads them.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;

namespace Rhythm {
    public class TapGameController : MonoBehaviour {
        private static GameObject IdolA;
        private static GameObject IdolB;
        private static GameObject IdolC;
        private static GameObject IdolD;
        private static GameObject IdolE;
        private static GameObject IdolF;
        private static GameObject IdolG;
        /// <summary>
        /// Character ids handed out by slot: after SetIdolModel, index i of the active list is the
        /// model for slot i of the matching dictionary.
        /// </summary>
        public static List<int> ListGenesis;
        public static List<int> ListDream;
        /// <summary>
        /// Both dictionaries put IdolA in slot 0, which always receives the leader, but they order
        /// B/C and use five versus seven objects.
        /// </summary>
        private static Dictionary<int, GameObject> IdolsGenesis = new Dictionary<int, GameObject>();
        private static Dictionary<int, GameObject> IdolsDreamCompany = new Dictionary<int, GameObject>();
        private static RhythmGameData m_gameData;
        /// <summary>
        /// Static, so TapGameGui and this controller read and write the same flags. Awake resets
        /// both so that a reloaded scene starts with a live game.
        /// </summary>
        public static bool isTapGameOver = false;
        public static bool isTapGamePause = false;
        public static RhythmSoundController soundCtrl = null;
        public UILabel m_labelCount;

        private TimeSpan pastTime;
        private DateTime reloadTime;
        /// <summary>
        /// Tap lock length: after an accepted tap, further taps are ignored for 4 seconds, measured
        /// against reloadTime.
        /// </summary>
        private TimeSpan allowTapSpan = new TimeSpan(0, 0, 4);
        private bool isIdolCanTap = true;
        private int idolId;
        /// <summary>
        /// Stays 0 until slot 0 has been tapped, then becomes 1, so random picks skip the leader
        /// from then on.
        /// </summary>
        private int idolIndex;

        public bool IsIdolCanTap() {
            return isIdolCanTap;
        }
        
        public static void SetVisible(bool isVsible)
        {
            if (GameObject.Find("TapGameCharacter") != null) {
                GameObject.Find("TapGameCharacter").gameObject.SetActive(isVsible);
            }
        }

        /// <summary>
        /// Unlocks tapping once more than 4 s have passed since reloadTime, hiding every icon and
        /// stopping jumps at that moment.
        /// </summary>
        void Update() {
            if (!this.isIdolCanTap) {
                this.pastTime = DateTime.Now - this.reloadTime;
                if (this.pastTime > this.allowTapSpan) {
                    this.isIdolCanTap = true;
                    setAllIconVisiable(false);
                }
            }
            // 一曲終わったら、またBGM
            if (!isTapGameOver && (soundCtrl != null) && soundCtrl.isFinish()) {
                soundCtrl.RestartBgm();
            }
        }

        // Use this for initialization
        void Awake() {
            // Rebuilt on every Awake, which discards any leader swap that SetIdolModel made to
            // these static lists in an earlier scene.
            ListGenesis = new List<int> {
                8, 9, 10, 11, 12
            };
            ListDream = new List<int> {
                1, 2, 3, 4, 5, 6, 7
            };
            isTapGamePause = false;
            isTapGameOver = false;
            IdolA = GameObject.Find("IdolA");
            IdolB = GameObject.Find("IdolB");
            IdolC = GameObject.Find("IdolC");
            IdolD = GameObject.Find("IdolD");
            IdolE = GameObject.Find("IdolE");
            IdolF = GameObject.Find("IdolF");
            IdolG = GameObject.Find("IdolG");

            // The dictionaries are static and outlive the scene, so without Clear the following
            // Add calls would throw on the keys already present.
            IdolsGenesis.Clear();
            IdolsGenesis.Add(0, IdolA);
            IdolsGenesis.Add(1, IdolB);
            IdolsGenesis.Add(2, IdolC);
            IdolsGenesis.Add(3, IdolE);
            IdolsGenesis.Add(4, IdolD);

            IdolsDreamCompany.Clear();
            IdolsDreamCompany.Add(0, IdolA);
            IdolsDreamCompany.Add(1, IdolC);
            IdolsDreamCompany.Add(2, IdolB);
            IdolsDreamCompany.Add(3, IdolE);
            IdolsDreamCompany.Add(4, IdolD);
            IdolsDreamCompany.Add(5, IdolG);
            IdolsDreamCompany.Add(6, IdolF);

            soundCtrl = GameObject.Find("SoundCtrl").GetComponent<RhythmSoundController>();
            setAllIconVisiable(false);
        }

        /// <summary>
        /// Walks the Dream dictionary because its seven entries cover every character object,
        /// including the five Genesis ones.
        /// </summary>
        private void setAllIconVisiable(bool flag)
        {
            for (var i = 0; i < IdolsDreamCompany.Count(); i++) {
                if (IdolsDreamCompany[i].transform.FindChild("icon") != null) {
                    IdolsDreamCompany[i].transform.FindChild("icon").gameObject.SetActive(flag);
                }
                IdolsDreamCompany[i].GetComponent<SDCharaAction>().StopAnimation();
            }
        }


        public static RhythmGameData getGameData() {
            return m_gameData;
        }

        /// <summary>
        /// Does nothing for null data. Otherwise it fills the leader's group and turns on F and G
        /// first, so that only the Genesis branch hides them.
        /// </summary>
        public static void SetIdolModel(RhythmGameData gameData) {
            if (gameData == null) {
                return;
            }
            m_gameData = gameData;
            IdolF.SetActive(true);
            IdolG.SetActive(true);

            if (gameData.m_leaderCard.isGenesisCharacter
                    || (gameData.m_leaderCard.isCollaboAwakeOriginSeleted
                        && CardData.IsGenesisCharacterID(gameData.m_leaderCard.characterId))) {
                // Swap example: with leader id 10 and the list [8,9,10,11,12], index01 is 2 and
                // the list becomes [10,9,8,11,12], so IdolA in slot 0 shows id 10.
                int index01 = ListGenesis.FindIndex(x => x.Equals(gameData.m_leaderCard.characterId));
                int genId = ListGenesis[index01];
                ListGenesis[index01] = ListGenesis[0];
                ListGenesis[0] = genId;

                for (var i = 0; i < IdolsGenesis.Count(); i++) {
                    IdolsGenesis[i].gameObject.SetActive(true);
                    IdolsGenesis[i].GetComponent<IdolCtrl>().ChangeIdolModel(ListGenesis[i], false, string.Empty);
                }
                // Genesis fills only five slots, so the two Dream-only objects are hidden.
                IdolF.SetActive(false);
                IdolG.SetActive(false);
            } else if (gameData.m_leaderCard.isDreamCompanyCharacter
                            || (gameData.m_leaderCard.isCollaboAwakeOriginSeleted
                                && CardData.IsDreamCompanyCharacterID(gameData.m_leaderCard.characterId))) {
                int index01 = ListDream.FindIndex(x => x.Equals(gameData.m_leaderCard.characterId));
                int dreamId = ListDream[index01];
                ListDream[index01] = ListDream[0];
                ListDream[0] = dreamId;

                for (var i = 0; i < IdolsDreamCompany.Count(); i++) {
                    IdolsDreamCompany[i].gameObject.SetActive(true);
                    IdolsDreamCompany[i].GetComponent<IdolCtrl>().ChangeIdolModel(ListDream[i], false, string.Empty);
                }
            } else {
                // Fallback for a leader in neither group: id 1 is moved to the front. In a freshly
                // built list it is already first, so nothing moves.
                int index01 = ListDream.FindIndex(x => x.Equals(1));
                int dreamId = ListDream[index01];
                ListDream[index01] = ListDream[0];
                ListDream[0] = dreamId;
                for (var i = 0; i < IdolsDreamCompany.Count(); i++) {
                    IdolsDreamCompany[i].gameObject.SetActive(true);
                    IdolsDreamCompany[i].GetComponent<IdolCtrl>().ChangeIdolModel(ListDream[i], false, string.Empty);
                }
            }
        }

        /// <summary>
        /// Uses idolId from the latest OnTap. It returns the zero vector when there is no game data
        /// or the leader has neither group flag.
        /// </summary>
        public Vector3 getTapIdolPosition() {
            if ((m_gameData != null) && m_gameData.m_leaderCard.isGenesisCharacter) {
                return IdolsGenesis[idolId].transform.position;
            } else if ((m_gameData != null) && m_gameData.m_leaderCard.isDreamCompanyCharacter) {
                return IdolsDreamCompany[idolId].transform.position;
            }
            return new Vector3(0, 0, 0);
        }

        /// <summary>
        /// Accepts a tap only while unlocked, then locks until Update's 4 s check.
        /// </summary>
        public void OnTap() {
            if (!isIdolCanTap) {
                return;
            }
            isIdolCanTap = false;
            if ((m_gameData != null) && m_gameData.m_leaderCard.isGenesisCharacter) {
                // The integer Random.Range excludes its upper bound. With idolIndex 1 and seven
                // Dream slots it picks 1 to 6. The override just below forces slot 0 while
                // idolIndex is still 0.
                idolId = UnityEngine.Random.Range(idolIndex, IdolsGenesis.Count());
                if (idolIndex == 0) {
                    idolId = 0;
                }
                IdolsGenesis[idolId].GetComponent<SDCharaAction>().OnClickBody();
                IdolsGenesis[idolId].transform.FindChild("icon").gameObject.SetActive(true);
            } else {
                idolId = UnityEngine.Random.Range(idolIndex, IdolsDreamCompany.Count());
                if (idolIndex == 0) {
                    idolId = 0;
                }
                IdolsDreamCompany[idolId].GetComponent<SDCharaAction>().OnClickBody();
                if (IdolsDreamCompany[idolId].transform.FindChild("icon") != null) {
                    IdolsDreamCompany[idolId].transform.FindChild("icon").gameObject.SetActive(true);
                }
            }
            // Only a tap on slot 0 advances idolIndex, and the first tap always lands there, so
            // every later tap goes to a non-leader slot.
            if (idolId == 0) {
                idolIndex = 1;
            }
            this.reloadTime = DateTime.Now;
        }

        /// <summary>
        /// Sets the same static flag that Update and TapGameGui check, which stops the BGM restart
        /// and the tap button.
        /// </summary>
        public void OnFinishedHarmAnimation() {
            isTapGameOver = true;
        }
    }
}
