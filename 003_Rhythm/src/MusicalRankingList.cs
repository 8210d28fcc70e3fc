/*
 * Groups the overall ranking list, the friends' ranking entries and the player's class summary in
 * one result.
 */
using System.Collections.Generic;

public class MusicalRankingList
{
    public List<MusicalRankingData> rankingList;
    public List<MusicalRankingData> rankingFriendData;
    public MusicalRankingClassData rankingData;
}
