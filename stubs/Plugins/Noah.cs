// Stand-in for the Noah offer wall and ads SDK (NoahUnity): no ad service, so every request answers Failure on a later frame and no offer, banner or reward exists.
using System;
using System.Collections;
using UnityEngine;

namespace NoahUnity
{
    public class Noah
    {
        public enum ResultState { Unconnect = 0, Success = 1, Failure = 2, CommitOver = 3, Open = 4, Show = 5, Close = 6, Click = 7, Dislike = 8, SUCCESS = 9, RESULT_INIT_OK = 10 }
        public enum Orientation { AUTO, Both, Portrait, PORTRAIT, Landscape }
        public enum BannerSize { SumsungGALAXY }
        public enum BannerEffect { None }

        private const string NoService = "no offer wall service is reachable";
        private static Noah instance;
        private string lastError = string.Empty;

        public static Noah Instance { get { return instance ?? (instance = new Noah()); } }

        public static ResultState ConvertResultState(int code)
        {
            return Enum.IsDefined(typeof(ResultState), code) ? (ResultState)code : ResultState.Failure;
        }

        public string GetVersion() { return "stand-in"; }
        public string GetNoahID() { return "0"; }
        public string GetLastErrorMessage() { return lastError; }
        public bool GetOfferFlag() { return false; }
        public bool GetBannerFlag() { return false; }
        public int GetRewardNum() { return 0; }
        public Vector2 GetBannerSize(BannerSize size) { return new Vector2(320f, 50f); }
        public void SetOfferWebViewOrientation(Orientation orientation) { }
        public void SetBannerEffect(BannerEffect effect) { }
        public void CloseBanner() { }
        public void Suspend() { }
        public void Resume() { }
        public void Close() { }

        public void Connect(string consumerKey, string secretKey, string actionId, Action<Hashtable> callback) { Fail(callback, "action_id", actionId); }
        public void Commit(string actionId, Action<Hashtable> callback) { Fail(callback, "action_id", actionId); }
        public void SetGUID(string guid, Action<Hashtable> callback) { Fail(callback, "guid", guid); }
        public void Delete(Action<Hashtable> callback) { Fail(callback, null, null); }
        public void Review(Action<Hashtable> callback) { Fail(callback, null, null); }
        public void GetRewardView(int x, int y, Action<Hashtable> callback) { Fail(callback, null, null); }
        public void GetBannerView(BannerSize size, int x, int y, Action<Hashtable> callback) { Fail(callback, null, null); }
        public void ShowBannerView(BannerSize size, float x, float y, Action<Hashtable> callback) { Fail(callback, null, null); }
        public void OfferGlobalOrientation(string guid, Action<Hashtable> callback) { Fail(callback, "guid", guid); }
        public void Widget(string guid, Orientation orientation, Action<Hashtable> callback) { Fail(callback, "guid", guid); }

        private void Fail(Action<Hashtable> callback, string key, string value)
        {
            lastError = NoService;
            if (callback == null) return;
            var table = new Hashtable();
            table["result"] = ((int)ResultState.Failure).ToString();
            if (key != null) table[key] = value ?? string.Empty;
            StandIn.Plugins.Pump.Post(() => callback(table));
        }
    }

    public class NoahHandler : MonoBehaviour
    {
        public static bool NoahDebug;
    }
}
