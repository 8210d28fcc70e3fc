/*
 * Shows the device's local time as HH:mm on a child label, rewritten by a task registered in
 * Awake.
 */
using UnityEngine;

/// <summary>
/// Class of Home Time controller
/// </summary>
public class HomeTimeMain : SystemCtrlBase
{
    private UILabel m_timeLabel;
    void Awake()
    {
        m_timeLabel = GetSafeComponent<UILabel>(SafeFind("TimeLabel"));

		AddTask(UpdateTime);
    }

    /// <summary>
    /// Zero-pads both parts, e.g. 9:05 becomes "09:05"; it always returns false, so it never
    /// reports itself finished.
    /// </summary>
    bool UpdateTime(object value_)
    {
        var  hhmm = System.DateTime.Now.Hour.ToString("00");
        var hhmm2 = System.DateTime.Now.Minute.ToString("00");
        string ssdd = hhmm + ":" + hhmm2;

        m_timeLabel.text = ssdd;
        return false;
    }
}
