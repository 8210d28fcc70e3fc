/*
 * Shows either a new icon or a badge on the mission quest button from the player's badge flags,
 * which are read once in Start after Awake has found both child objects.
 */
using UnityEngine;

public class HomeMissionQuestBadgeCtrl : MonoBehaviour
{
    Transform   m_badge;
    Transform   m_newIcon;

    void Awake()
    {
        m_badge     = transform.SafeFind( "Badge" );
        m_newIcon   = transform.SafeFind( "NewIcon" );
    }
    void Start()
    {
        bool                flgBadge        = false;
        bool                flgNew          = false;
        PlayerData.BadgeInfo badgeInfo       = Singleton<UserStatus>.GetInstance().badgeInfo;
        //----- ニューを優先するため -----
        if ( badgeInfo.mission_quest_new == true )
        {
            flgNew  = true;
        }
        //----- クエストバッジまたは初心者バッジ -----
        else if ( badgeInfo.mission_quest == true ||
                  badgeInfo.mission_quest_beginner == true )
        {
            flgBadge    = true;
        }
        m_badge.gameObject.SetActive( flgBadge );
        m_newIcon.gameObject.SetActive( flgNew );
    }
}
