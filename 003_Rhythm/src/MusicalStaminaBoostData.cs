/*
 * Tracks which stamina boost rates are enabled for one musical group. Rate 1 is always on, and a
 * rate r from 2 up is on when staminaBoostRateList[r - 2] is nonzero. MaxRate and GetNextRate both
 * build on that test to cycle through the enabled rates.
 */
using System;

public class MusicalStaminaBoostData
{
    public int boost_musical_group_id;
    public int[] staminaBoostRateList;

    public MusicalStaminaBoostData()
    {
        this.boost_musical_group_id = 0;
        this.staminaBoostRateList = null;
    }

    /// <summary>
    /// Copies into a new array so later changes to one instance's rate list do not show in the
    /// other.
    /// </summary>
    public MusicalStaminaBoostData(MusicalStaminaBoostData _data)
    {
        this.boost_musical_group_id = _data.boost_musical_group_id;
        if (_data.staminaBoostRateList != null)
        {
            int length = _data.staminaBoostRateList.Length;
            this.staminaBoostRateList = new int[length];
            Array.Copy(_data.staminaBoostRateList, 0, this.staminaBoostRateList, 0, length);
        }
        else
        {
            this.staminaBoostRateList = null;
        }
    }

    /// <summary>
    /// Steps forward from _nowRate to the next enabled rate, wrapping past MaxRate to 1; with a
    /// null list it always returns 1. Example: list {5, 0, 3} enables rates 1, 2 and 4 with MaxRate
    /// 4. From 2 it skips 3 and returns 4, and from 4 it wraps to 1. Reaching _nowRate again stops
    /// the loop, so it cannot run forever.
    /// </summary>
    public int GetNextRate(int _nowRate)
    {
        int item = 1;
        if (this.staminaBoostRateList != null)
        {
            item = _nowRate;
            do
            {
                if (++item > this.MaxRate)
                {
                    item = 1;
                }
                if (item == _nowRate)
                {
                    return item;
                }
            }
            while (!this.IsBoostRateON(item));
        }
        return item;
    }

    /// <summary>
    /// Rates below 1, rates above Length + 1, and rates whose entry is zero are all off.
    /// </summary>
    public bool IsBoostRateON(int _rate)
    {
        bool flag = false;
        switch (_rate)
        {
            case 1:
                flag = true;
                break;

            default:
            {
                if ((_rate >= 2) && (this.staminaBoostRateList != null))
                {
                    int num = this.staminaBoostRateList.Length + 1;
                    if ((_rate <= num) && (this.staminaBoostRateList[_rate - 2] != 0))
                    {
                        flag = true;
                    }
                }
                break;
            }
        }
        return flag;
    }

    /// <summary>
    /// Gives the highest enabled rate: 2 plus the index of the last nonzero entry, or 1 when the
    /// list is null or all zero.
    /// </summary>
    public int MaxRate
    {
        get
        {
            int num = 1;
            if (this.staminaBoostRateList != null)
            {
                int length = this.staminaBoostRateList.Length;
                int index = 0;
                while (index < length)
                {
                    if (this.staminaBoostRateList[index] != 0)
                    {
                        num = index + 2;
                    }
                    index++;
                }
            }
            return num;
        }
    }
}
