/*
 * Holds one placed stamp: its master id and its x and y position.
 */
using UnityEngine;

public class CheerStampData
{
    public int stamp_mst_id;
    public float stamp_pos_x;
    public float stamp_pos_y;

    public CheerStampData() { }

    /// <summary>
    /// Copies all three fields into a new instance, so later changes to the copy leave the source
    /// untouched.
    /// </summary>
    public CheerStampData Clone()
    {
        return new CheerStampData
        {
            stamp_mst_id = this.stamp_mst_id,
            stamp_pos_x = this.stamp_pos_x,
            stamp_pos_y = this.stamp_pos_y,
        };
    }
}
