/*
 * Holds one ranking entry: rank, user, score, combo, a friend card, friend data, and seven deck
 * card master ids kept in separate fields. deckCardMstId reads those seven fields by zero-based
 * position.
 */
using UnityEngine;

public class MusicalRankingData
{
    public int m_rank;
    public int m_user_id;
    public int m_score;
    public int m_combo;
    public int m_deck_index_1;
    public int m_deck_index_2;
    public int m_deck_index_3;
    public int m_deck_index_4;
    public int m_deck_index_5;
    public int m_deck_index_6;
    public int m_deck_index_7;
    public int m_friend_card;
    public PlayerData.Friend Friend;

    /// <summary>
    /// Index 0 returns m_deck_index_1, and so on up to index 6, which returns m_deck_index_7. Any
    /// other index logs an error and returns 0.
    /// </summary>
    public int deckCardMstId(int _index)
    {
        int num = 0;
        switch (_index)
        {
            case 0:
                return this.m_deck_index_1;

            case 1:
                return this.m_deck_index_2;

            case 2:
                return this.m_deck_index_3;

            case 3:
                return this.m_deck_index_4;

            case 4:
                return this.m_deck_index_5;

            case 5:
                return this.m_deck_index_6;

            case 6:
                return this.m_deck_index_7;
        }
        Debug.LogError("deckCardMstId index = " + _index.ToString());
        return num;
    }
}
