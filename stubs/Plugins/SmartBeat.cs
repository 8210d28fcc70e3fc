// Stand-in for the SmartBeat crash reporting SDK: no service, so the user id and extra data it would attach to reports go nowhere.
namespace SmartBeat
{
    public static class SmartBeat
    {
        public static void setUserId(string userId) { }
        public static void addExtraData(string key, string value) { }
    }
}
