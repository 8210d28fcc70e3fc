/*
 * A test scene component that starts the client against a server domain and hides the dialog and
 * its open button. It waits each frame until login is done, then requests player data and two
 * master records. Once the request manager reports no request in flight, it shows the open button.
 * Clicking it can first overwrite the jewel and added-card values on the shared player state, then
 * opens the dialog.
 */
using UnityEngine;
using UniRx;
using UniRx.Triggers;

public class DialogTestController : MonoBehaviour {
    [SerializeField]
    private ShopAllTop.ExpandCardBoxDialog _dialog = null;
    [SerializeField]
    private GameObject _btnOpen = null;


    [SerializeField]
    private int _jewelCount = 100;
    [SerializeField]
    private bool _overwriteUserStatus = false;
    [SerializeField]
    private int _addedCardCount = 0;

    void Awake() {
        Boot.InitByDomain("dev2-server.example");

        // First() makes Request run only once, on the first frame after login; AddTo ends the
        // subscription along with this component.
        this.UpdateAsObservable()
            .Where((_) => Boot.isDoneLogin())
            .First()
            .Subscribe((_) => {
                Request();
            })
            .AddTo(this);

        // Both stay hidden until OnCompleteRequest shows the button, so the dialog cannot open
        // before the data requests finish.
        _dialog.gameObject.SetActive(false);
        _btnOpen.SetActive(false);
    }

    private void Request() {
        RequestManager requestManager = MonoSingleton<RequestManager>.GetInstance();
        // プレイヤー基本情報をリクエスト
        requestManager.RequestPlayerBasic(false, true, true);
        // プレイヤー状態要求
        requestManager.RequestPlayerState(false, true, true, true);
        MasterManager masterManager = MonoSingleton<MasterManager>.GetInstance();
        masterManager.RequestMasterRecode(MasterManager.MASTER_TYPE.USER_DATA_SYSTEM, false);
        // system/lv
        masterManager.RequestMasterRecode(MasterManager.MASTER_TYPE.USER_DATA_LV, false);
        // This polls every frame and fires once, on the first frame the request manager is not
        // requesting.
        this.UpdateAsObservable()
            .Where((_) => !requestManager.GetIsRequesting())
            .First()
            .Subscribe((_) => {
                OnCompleteRequest();
            })
            .AddTo(this);
    }

    /// <summary>
    /// リクエスト完了
    /// </summary>
    private void OnCompleteRequest() {
        _btnOpen.SetActive(true);
    }

    public void OnClickOpen() {
        // When enabled, the inspector values replace the shared player state before the dialog
        // opens.
        if (_overwriteUserStatus) {
            PlayerData.State playerState = Singleton<UserStatus>.GetInstance().playerState;
            playerState.jewel = _jewelCount;
            playerState.cardAdd = _addedCardCount;
        }
        // The dialog's subjects are made by their accessors, which Open and the expand request use.
        _dialog.OnDisplayDialogAsObservable();
        _dialog.OnConnectingAsObservable();
        _dialog.Open();
    }
}
