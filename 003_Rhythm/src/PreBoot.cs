/*
 * Gates startup on runtime permissions. Start subscribes to the permission helper's result stream,
 * then asks for fine location, accounts and camera one after another as chained coroutines.
 * Permissions that are already granted, and Allow results from that stream, are collected into
 * _allowedPermissions, which is cleared at the start of every request round. When the chain ends,
 * the scene named Boot is loaded if each permission in RequirePermissions was allowed. Otherwise a
 * dialog lists the required permissions, and closing it restarts the whole round after a short
 * delay.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using JetBrains.Annotations;
using UniRx;
using UnityEngine;

public class PreBoot : MonoBehaviour {
    /// <summary>
    /// Only fine location is needed to continue. Accounts and camera are still requested every
    /// round, but denying either one does not stop the next scene from loading.
    /// </summary>
    private readonly ReadOnlyCollection<PermissionHelperPlugin.Permission> RequirePermissions = new List<PermissionHelperPlugin.Permission> {
            PermissionHelperPlugin.Permission.AccessFineLocation
        }.AsReadOnly();
    [SerializeField]
    private PermissionHelperPlugin _permissionHelper;
    [SerializeField]
    private CommonDialogCtrl _permissionDenyDialogCtrl;
    /// <summary>
    /// RequestPermission and OnAllow fill this during a round, and OnCompletePermissionRequest
    /// reads it once, only testing membership.
    /// </summary>
    private List<PermissionHelperPlugin.Permission> _allowedPermissions = new List<PermissionHelperPlugin.Permission>();
    /// <summary>
    /// アクティブとなった時のイベント
    /// </summary>
    private void Start() {
        //許可、拒否時処理を登録
        _permissionHelper.onPermissionResult.Subscribe(result => {
            // Deny and DenyDontAsk only log, so a denied permission never reaches
            // _allowedPermissions and the round ends in the deny dialog if that permission is
            // required. Any other result value throws.
            switch (result.Value) {
            case PermissionHelperPlugin.PermissionResult.Allow:
                OnAllow(result.Key);
                break;
            case PermissionHelperPlugin.PermissionResult.Deny:
                OnDeny(result.Key);
                break;
            case PermissionHelperPlugin.PermissionResult.DenyDontAsk:
                OnDenyDontAsk(result.Key);
                break;
            default:
                throw new System.ArgumentOutOfRangeException(nameof(result), result, null);
            }
        });
        // The result handler is registered first so that a result raised during the first request
        // already has somewhere to go.
        ExecuteRuntimePermissionRequest();
    }
    /// <summary>
    /// 起動に必要になるパーミッションの要求
    /// </summary>
    [UsedImplicitly]
    private void ExecuteRuntimePermissionRequest() {
        _allowedPermissions.Clear();
        // FromCoroutine emits once when its coroutine ends, and each SelectMany then runs the next
        // request coroutine, so the three requests run in sequence rather than together. The final
        // emission triggers the completion check.
        Observable
                .FromCoroutine(() => RequestPermission(PermissionHelperPlugin.Permission.AccessFineLocation))
                .SelectMany(RequestPermission(PermissionHelperPlugin.Permission.GetAccounts))
                .SelectMany(RequestPermission(PermissionHelperPlugin.Permission.CAMERA))
                .Subscribe(_ => {
                    OnCompletePermissionRequest();
                });
    }

    IEnumerator RequestPermission(PermissionHelperPlugin.Permission permission) {
        Debug.Log("RequestPermission start permission = " + permission);
        // An already-granted permission opens no native request, so it is recorded here directly
        // instead of arriving through onPermissionResult.
        if (PermissionHelperPlugin.HasPermission(permission)) {
            Debug.Log($"Already Allowed Permission : {permission}");
            _allowedPermissions.Add(permission);
            OnAllow(permission);
        } else {
            Debug.Log($"{permission} requestStart");
            _permissionHelper.RequestPermission(permission);
        }
        // Polls once per frame and holds the chain on this request while the helper reports native
        // work in progress.
        while (_permissionHelper.IsNativeProcessing) {
            yield return null;
        }
        Debug.Log("RequestPermission end permission = " + permission);
    }

    private void OnAllow(PermissionHelperPlugin.Permission permission) {
        Debug.Log($"OnAllow {permission}");
        _allowedPermissions.Add(permission);
    }

    private void OnDeny(PermissionHelperPlugin.Permission permission) {
        Debug.LogWarning($"OnDeny {permission}");
    }

    private void OnDenyDontAsk(PermissionHelperPlugin.Permission permission) {
        Debug.LogWarning($"OnDenyDontAsk {permission}");
    }

    private void OnCompletePermissionRequest() {
        Debug.Log("OnComplete");
        // Example: with fine location allowed but camera denied, the check still passes, because
        // only RequirePermissions is tested.
        if (RequirePermissions.All(permission => _allowedPermissions.Contains(permission))) {
            Debug.Log("Require Permission All Allowed");
            NextScene();
        } else {
            OpenPermissionDenyDialog();
        }
    }
    
    private void OpenPermissionDenyDialog() {
        Debug.Log("OnPermissionDenyDialog");
        var sb = new StringBuilder();
        sb.AppendLine("[000000]夢色キャストの起動には権限が必要です。");
        sb.AppendLine("[EC63A3]");
        foreach (var permission in RequirePermissions) {
            sb.AppendLine(_permissionHelper.GetPermissionJpName(permission));
        }
        // The label is found by a fixed child path under the dialog, so renaming that hierarchy
        // breaks this lookup.
        var lblMessage = _permissionDenyDialogCtrl.transform.Find("DialogPanel/InfoDialogBase/MsgLabel").GetComponent<UILabel>();
        lblMessage.text = sb.ToString();
        // A new subscription is added on every open and it ends after the first close, so each
        // close triggers exactly one retry.
        _permissionDenyDialogCtrl.OnClose.First().Subscribe(_ => {
            // The 200 ms delay places the retry after the close notification rather than inside
            // it. The retry clears _allowedPermissions and runs all three requests again.
            Observable.Return(Unit.Default).Delay(System.TimeSpan.FromMilliseconds(200)).Subscribe(__ => {
                ExecuteRuntimePermissionRequest();
            });
        }).AddTo(this);
        _permissionDenyDialogCtrl.Open();
    }

    private void NextScene() {
        // LoadLevel loads by scene name, so a scene named Boot has to be included in the build.
        Application.LoadLevel("Boot");
    }
}
