// Stand-in for the pNote push notification SDK: no device token service; approvals and registrations answer on a later frame and their state is kept in memory.
using System.Collections.Generic;

public class pNote
{
    public enum STATUS { SUCCESS, FAILURE }

    public delegate void SuccessCallback(STATUS status);
    public delegate void ErrorCallback(STATUS status, string errorMessage);

    private static pNote instance;
    public string ApprovedId { get; private set; }
    public bool TokenRegistered { get; private set; }
    public readonly Dictionary<int, int> Tags = new Dictionary<int, int>();

    public static pNote GetInstance() { return instance ?? (instance = new pNote()); }

    public void pushAprove(string publicId, SuccessCallback success, ErrorCallback error)
    {
        Answer(() => ApprovedId = publicId, success);
    }

    public void registDeviceToken(SuccessCallback success, ErrorCallback error)
    {
        Answer(() => TokenRegistered = true, success);
    }

    public void unRegistDeviceToken(SuccessCallback success, ErrorCallback error)
    {
        Answer(() => TokenRegistered = false, success);
    }

    public void RegistTag(int index, int value, SuccessCallback success, ErrorCallback error)
    {
        Answer(() => Tags[index] = value, success);
    }

    private static void Answer(System.Action change, SuccessCallback success)
    {
        StandIn.Plugins.Pump.Post(() => { change(); if (success != null) success(STATUS.SUCCESS); });
    }
}
