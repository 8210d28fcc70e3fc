using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;

/// <summary>
/// Android の実行時パーミッションの窓口。RequestPermission で端末に尋ね、答えを onPermissionResult に流す。
/// 端末側（ダイアログ）はここには無く、尋ねた権限はすべて許可される。
/// </summary>
public class PermissionHelperPlugin : MonoBehaviour
{
	public enum Permission
	{
		AccessFineLocation,
		GetAccounts,
		CAMERA,
	}

	// 後の版の名前 (ALLOWED / DENIED / NEVER_ASK_AGAIN) は同じ値を指す
	public enum PermissionResult
	{
		Allow,
		Deny,
		DenyDontAsk,
		ALLOWED = Allow,
		DENIED = Deny,
		NEVER_ASK_AGAIN = DenyDontAsk,
	}

	/// <summary>
	/// 端末が許可済みの権限
	/// </summary>
	public static readonly HashSet<Permission> granted = new HashSet<Permission>();

	private Subject<KeyValuePair<Permission, PermissionResult>> mResult = new Subject<KeyValuePair<Permission, PermissionResult>>();
	private Queue<Permission> mAsking = new Queue<Permission>();

	/// <summary>
	/// Emits one result per request, in the order the requests were made.
	/// </summary>
	public IObservable<KeyValuePair<Permission, PermissionResult>> onPermissionResult
	{
		get { return mResult; }
	}

	/// <summary>
	/// 端末のダイアログが出ている間 true
	/// </summary>
	public bool IsNativeProcessing
	{
		// True from a request until the next Update answers it.
		get { return mAsking.Count > 0; }
	}

	public static bool HasPermission(Permission permission)
	{
		return granted.Contains(permission);
	}

	public void RequestPermission(Permission permission)
	{
		mAsking.Enqueue(permission);
	}

	public string GetPermissionJpName(Permission permission)
	{
		switch (permission)
		{
		case Permission.AccessFineLocation:
			return "位置情報";
		case Permission.GetAccounts:
			return "連絡先";
		case Permission.CAMERA:
			return "カメラ";
		}
		// Values without a name fall back to the enum name.
		return permission.ToString();
	}

	// 端末の答えは要求の次のフレームで返る
	private void Update()
	{
		while (mAsking.Count > 0)
		{
			Permission permission = mAsking.Dequeue();
			// Every queued permission is granted and reported as Allow, so Deny is never sent from
			// here.
			granted.Add(permission);
			mResult.OnNext(new KeyValuePair<Permission, PermissionResult>(permission, PermissionResult.Allow));
		}
	}
}
