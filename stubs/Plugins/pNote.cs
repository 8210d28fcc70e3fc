// Stand-in for the pNote push notification SDK: no device token service; approvals and registrations answer success on a later frame.
public class pNote
{
    public enum STATUS { SUCCESS }

    public delegate void SuccessCallback(STATUS status);
    public delegate void ErrorCallback(STATUS status, string errorMessage);

    private static pNote instance;

    public static pNote GetInstance() { return instance ?? (instance = new pNote()); }

    public void pushAprove(string publicId, SuccessCallback success, ErrorCallback error)
    {
        Answer(success);
    }

    public void registDeviceToken(SuccessCallback success, ErrorCallback error)
    {
        Answer(success);
    }

    public void unRegistDeviceToken(SuccessCallback success, ErrorCallback error)
    {
        Answer(success);
    }

    public void RegistTag(int index, int value, SuccessCallback success, ErrorCallback error)
    {
        Answer(success);
    }

    private static void Answer(SuccessCallback success)
    {
        StandIn.Plugins.Pump.Post(() => { if (success != null) success(STATUS.SUCCESS); });
    }
}
