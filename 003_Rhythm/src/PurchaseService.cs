/*
 * Wraps the purchase and payment verification SDKs behind static methods, using one persistent
 * GameObject whose Awake initializes both SDKs with two wrapper objects. Callers register listener
 * pairs through init and get a key back, and each SDK callback is passed on to every registered
 * listener. Buy calls are refused until a device transaction check finds nothing pending. Update
 * reruns that check at start and after pauses. While a transaction is pending, PurchaseWrap.update
 * polls and sends receipts for verification, and each verification result triggers a new check.
 */
using System.Collections.Generic;
using UnityEngine;

public class PurchaseService : MonoBehaviour
{
	/// <summary>
	/// No means nothing is pending and buying is allowed. Has means a transaction is pending.
	/// Checking is reported while a check runs or when no service exists.
	/// </summary>
	public enum CheckTransaction
	{
		No,
		Checking,
		Has
	}

	/// <summary>
	/// Makes initSystem run at most once per instance.
	/// </summary>
	private bool mIsInit = false;
	/// <summary>
	/// Starts as true so the first Update runs a check; OnApplicationPause sets it again.
	/// </summary>
	private bool mIsCheckTransaction = true;

	private class CallbackPack
	{
		public PurchaseInterface cb = null;
		public PaymentVerifyInterface pcb = null;
	}

	/// <summary>
	/// Set when a receipt is sent for verification and cleared by OnPaymentVerify, so the timed
	/// branch in PurchaseWrap.update sends at most one request at a time.
	/// </summary>
	private static bool checkVerifyData = false;

	/// <summary>
	/// Listener pairs keyed by the id from init. The dictionary is static, so it outlives the
	/// GameObject until destroy replaces it.
	/// </summary>
	private static Dictionary<int, CallbackPack> initKey = new Dictionary<int, CallbackPack>();
	/// <summary>
	/// Starts at Has, so buy calls are refused until a check has run and found nothing pending.
	/// </summary>
	private static CheckTransaction hasTransaction = CheckTransaction.Has;

	private static PurchaseService instance = null;
	private static PurchaseWrap cbWrap = new PurchaseWrap();
	private static PaymentVerifyWrap pcbWrap = new PaymentVerifyWrap();

	/// <summary>
	/// Set by initSystem and cleared by the first checkTransaction, which is the only check that
	/// verifies a leftover transaction directly.
	/// </summary>
	private static bool initTranStep = false;

	/// <summary>
	/// 初期化
	/// </summary>
	/// <returns>The init.</returns>
	/// <param name="_cb">_cb.</param>
	/// <param name="_pcb">_pcb.</param>
	public static int init(PurchaseInterface _cb = null, PaymentVerifyInterface _pcb = null)
	{ 
		Log("PurchaseService start");

		// AddComponent runs the new component's Awake at once, which sets instance and initializes
		// the SDKs.
		if (instance == null)
		{
			GameObject gameObj = new GameObject("PurchaseService");
			gameObj.AddComponent<PurchaseService>();
		}

		// Returns 1 and stores nothing when both listeners are null. Otherwise key 1 is tried
		// first, and if it is taken, random keys from Random.value * 1000000 are drawn until a
		// free one is found.
		int result = 1;
		if (_cb != null || _pcb != null)
		{
			CallbackPack cbpack = new CallbackPack();
			cbpack.cb = _cb;
			cbpack.pcb = _pcb;

			for (; initKey.ContainsKey(result); result = (int)(UnityEngine.Random.value * 1000000))
			{
				;
			}

			initKey[result] = cbpack;
		}

		return result;
	}

	/// <summary>
	/// 指定処理の破棄
	/// </summary>
	/// <param name="id">Identifier.</param>
	public static void dest(int id)
	{
		if (initKey.ContainsKey(id))
		{
			initKey.Remove(id);
		}
	}

	/// <summary>
	/// 全初期化処理の破棄
	/// </summary>
	public static void destroy()
	{
		if (instance != null)
		{ 
			// Destroying the object runs OnDestroy, which shuts down both SDKs. Resetting to Has
			// makes a later start wait for a new check.
			Destroy(instance.gameObject);
		}
		initKey = new Dictionary<int, CallbackPack>();
		hasTransaction = CheckTransaction.Has;
	}

	/// <summary>
	/// インスタンスと初回チェック完了済み
	/// </summary>
	/// <returns><c>true</c> IsReady <c>false</c>.</returns>
	public static bool isReady()
	{
		return instance != null && hasTransaction == CheckTransaction.No; //状態をNOにしているのはチェックトランザクションでだけなので
	}

	/// <summary>
	/// 商品情報リスト取得
	/// </summary>
	public static void getProductsList()
	{ 
		// Without a started service this only logs.
		if (instance == null)
		{
			Log("dont start PurchaseService");
			return;
		}
		Purchase.getProductsList(UserStatus.GetInstance().sKey.sid, Purchase.PURCHASE_TYPE.NORMAL);
	}

	/// <summary>
	/// プレミアム情報取得
	/// </summary>
	public static void getPremium()
	{ 
		if (instance == null)
		{
			Log("dont start PurchaseService");
			return;
		}
		Purchase.getProductsList(UserStatus.GetInstance().sKey.sid, Purchase.PURCHASE_TYPE.PREMIUM);
	}

	/// <summary>
	/// トランザクションの状態を取得する
	/// インスタンスがない、初回チェックがまだの場合は待機状態を返す
	/// </summary>
	/// <returns>The transaction state.</returns>
	public static CheckTransaction getTransactionState()
	{
		if (instance == null)
		{ 
			Log("dont start PurchaseService");
			return CheckTransaction.Checking;
		}
		return hasTransaction;
	}

	/// <summary>
	/// 課金 差分コイン
	/// </summary>
	/// <param name="purchase_item_id">Purchase_item_id.</param>
	public static void buyProduct(int purchase_item_id)
	{ 
		if (instance == null)
		{
			Log("dont start PurchaseService");
			return;
		}
		// Refused while a transaction is pending or the check has not yet finished with No;
		// isReady reports the same condition.
		if (hasTransaction != CheckTransaction.No)
		{
			Log("please wait isReady");
			return;
		}
		
		Purchase.buyProduct(UserStatus.GetInstance().sKey.sid, purchase_item_id.ToString(), Purchase.PURCHASE_TYPE.NORMAL);
	}

	/// <summary>
	/// 課金 差分プレミアム
	/// </summary>
	/// <param name="premium_item_id">Premium_item_id.</param>
	public static void buyPremium(int premium_item_id)
	{ 
		if (instance == null)
		{
			Log("dont start PurchaseService");
			return;
		}
		if (hasTransaction != CheckTransaction.No)
		{
			Log("please wait isReady");
			return;
		}
		
		Purchase.buyProduct(UserStatus.GetInstance().sKey.sid, premium_item_id.ToString(), Purchase.PURCHASE_TYPE.PREMIUM);
	}

	/// <summary>
	/// 年齢制限を取得する
	/// </summary>
	public static void getAge()
	{ 
		if (instance == null)
		{ 
			Log("dont start PurchaseService");
			return;
		}

		Purchase.findAgeLimitUserData(UserStatus.GetInstance().sKey.sid);
	}

	/// <summary>
	/// 年齢制限を設定する
	/// </summary>
	/// <param name="year">Year.</param>
	/// <param name="month">Month.</param>
	public static void setAge(int year, int month)
	{ 
		if (instance == null)
		{
			Log("dont start PurchaseService");
			return;
		}
		
		Purchase.updateAgeLimitUserData(UserStatus.GetInstance().sKey.sid, "" + year, "" + month);
	}

	/// <summary>
	/// 端末側チェック
	/// </summary>
	private static void checkTransaction()
	{
		// Returns at once if a check is already marked as running.
		if (hasTransaction == CheckTransaction.Checking)
		{
			return;
		}
		hasTransaction = CheckTransaction.Checking;

		Log("**** start getTransaction ****");
		// Any non-null result from getTransaction counts as a pending transaction.
		CheckTransaction transactionState = Purchase.getTransaction() != null ? CheckTransaction.Has : CheckTransaction.No;

		// Only the first check after initSystem sends a leftover transaction's receipt for
		// verification. Later checks only record the state and leave retries to
		// PurchaseWrap.update.
		if (initTranStep)
		{
			initTranStep = false;

			//決済処理が残っている
			if (transactionState == CheckTransaction.Has)
			{
				PaymentVerify.verifyData(
					UserStatus.GetInstance().sKey.sid, 
					Purchase.getReceiptData(), 
					Purchase.getSignature(), 
					Purchase.getPaymentId()
					);
			}
		}

		// The state is written only after the check completes, so buy calls stay refused until
		// then.
		hasTransaction = transactionState;
		Log(hasTransaction);
		Log("**** end getTransaction ****");
	}

	#region MonoBehavior

	void Awake()
	{
		// The first instance is kept and initializes the SDKs; any later copy destroys its own
		// GameObject.
		if (instance == null)
		{
			instance = this;
			Dorbetor.Scene.DontDestroyOnLoad(gameObject);
			initSystem();

		} else
		{
			Destroy(gameObject);
		}
	}

	void OnDestroy()
	{ 
		Purchase.destroy();
		PaymentVerify.destroy();
	}

	void Update()
	{
		// A requested check takes this frame. Otherwise the purchase wrapper's polling runs.
		if (mIsCheckTransaction || hasTransaction == CheckTransaction.Checking)
		{
			mIsCheckTransaction = false;
			checkTransaction();
		}
		else if (cbWrap != null)
		{
			cbWrap.update();
		}
	}
	
	void OnApplicationPause(bool pauseStatus)
	{
		Log("OnApplicationPause:" + (pauseStatus ? "true" : "false"));
		// This runs on both pause and resume, and either way the next Update checks again.
		mIsCheckTransaction = true;
	}

	#endregion //MonoBehavior

	/// <summary>
	/// 課金システム　SDK初期設定
	/// </summary>
	private void initSystem()
	{
		if (mIsInit)
		{
			return;
		}
		mIsInit = true;
		
		initTranStep = true;
		
		// System dialogs are turned off before init. Both SDKs receive this GameObject and the
		// static wrappers, which pass results to the listeners in initKey.
		Purchase.enableSystemDialog(false);
		Purchase.init(gameObject, cbWrap);
		PaymentVerify.init(gameObject, pcbWrap);
	}

	private static void Log(object mes)
	{
		Dorbetor.Log.i(mes);
	}

	/// <summary>
	/// Passes each purchase SDK callback to every registered listener that has a PurchaseInterface,
	/// and queues payment results for handling in update.
	/// </summary>
	private class PurchaseWrap : PurchaseInterface
	{
		public void OnFindAgeLimitRequest(Purchase.AGE_LIMIT_REQUEST status, int year, int month, int neterr_code)
		{
			// An exception from a listener is logged and ends the loop, so later listeners in
			// initKey do not receive that callback.
			try
			{
				Log("OnFindAgeLimitRequest: " + status + (neterr_code > 0 ? "  netstate: " + neterr_code : ""));
				
				foreach (var item in initKey)
				{
					if (item.Value == null || item.Value.cb == null)
					{
						continue;
					}
					item.Value.cb.OnFindAgeLimitRequest(status, year, month, neterr_code);
				}
			} catch (System.Exception e)
			{
				UnityEngine.Debug.Log("OnFindAgeLimitRequest err " + e);
			}
		}

		public void OnUpdateAgeLimitRequest(Purchase.AGE_LIMIT_UPDATE status, int neterr_code)
		{
			try
			{
				Log("OnUpdateAgeLimitRequest: " + status + (neterr_code > 0 ? "  netstate: " + neterr_code : ""));
				
				foreach (var item in initKey)
				{
					if (item.Value == null || item.Value.cb == null)
					{
						continue;
					}
					item.Value.cb.OnUpdateAgeLimitRequest(status, neterr_code);
				}
			} catch (System.Exception e)
			{
				UnityEngine.Debug.Log("OnUpdateAgeLimitRequest err " + e);
			}
		}

		public void OnProductsListRequest(Purchase.PURCHASE_LIST_REQUEST status, PurchaseItemTypeData[] data, int neterr_code)
		{
			try
			{
				Log("OnProductsListRequest: " + status + (neterr_code > 0 ? "  netstate: " + neterr_code : ""));
				
				foreach (var item in initKey)
				{
					if (item.Value == null || item.Value.cb == null)
					{
						continue;
					}
					item.Value.cb.OnProductsListRequest(status, data, neterr_code);
				}
			} catch (System.Exception e)
			{
				UnityEngine.Debug.Log("OnProductsListRequest err " + e);
			}
		}

		public void OnPremiumPackRequest(Purchase.PURCHASE_LIST_REQUEST status, PurchaseItemTypeData[] purchase_item_data, PurchasePremiumPackTypeData purchase_premium_data, int neterr_code)
		{
			try
			{
				Log("OnPremiumPackListRequest: " + status + (neterr_code > 0 ? "  netstate: " + neterr_code : ""));
				
				foreach (var item in initKey)
				{
					if (item.Value == null || item.Value.cb == null)
					{
						continue;
					}
					item.Value.cb.OnPremiumPackRequest(status, purchase_item_data, purchase_premium_data, neterr_code);
				}
			} catch (System.Exception e)
			{
				UnityEngine.Debug.Log("OnPremiumPackListRequest err " + e);
			}
		}

		public void OnCouldBuyPaymentFailed(Purchase.COULD_BUY_PAYMENT_FAILED status, int neterr_code, string title, string msg)
		{
			try
			{
				Log("OnCouldBuyPaymentFailed: " + status + (neterr_code > 0 ? "  netstate: " + neterr_code : ""));
				
				foreach (var item in initKey)
				{
					if (item.Value == null || item.Value.cb == null)
					{
						continue;
					}
					item.Value.cb.OnCouldBuyPaymentFailed(status, neterr_code, title, msg);
				}
			} catch (System.Exception e)
			{
				UnityEngine.Debug.Log("OnCouldBuyPaymentFailed err " + e);
			}
		}

		/// <summary>
		/// Payment results waiting for update. It is filled by OnPaymentTransaction and drained on
		/// each poll.
		/// </summary>
		private Queue<Purchase.PAYMENT_TRANSACTION> mTransactionStack = new Queue<Purchase.PAYMENT_TRANSACTION>();

		public void OnPaymentTransaction(Purchase.PAYMENT_TRANSACTION status)
		{
			try
			{
				Log("OnPaymentTransaction: " + status);

				foreach (var item in initKey)
				{
					if (item.Value == null || item.Value.cb == null)
					{
						continue;
					}
					item.Value.cb.OnPaymentTransaction(status);
				}
				
				// Queued after the listeners run, so a listener exception also skips queuing this
				// result.
				mTransactionStack.Enqueue(status);
			} catch (System.Exception e)
			{
				UnityEngine.Debug.Log("OnPaymentTransaction err " + e);
			}
		}

		public void FreePaymentTransaction(Purchase.PAYMENT_TRANSACTION status)
		{
			try
			{
				Log("OnPaymentTransaction: " + status);
				
				foreach (var item in initKey)
				{
					if (item.Value == null || item.Value.cb == null)
					{
						continue;
					}
					item.Value.cb.OnPaymentTransaction(status);
				}
				
				// Nothing is queued here; verifyFree is called directly with the current payment
				// id.
				PaymentVerify.verifyFree(UserStatus.GetInstance().sKey.sid, Purchase.getPaymentId());
			} catch (System.Exception e)
			{
				UnityEngine.Debug.Log("OnPaymentTransaction err " + e);
			}
		}

		/// <summary>
		/// Whole seconds, read when the static wrapper is constructed. Because the difference must
		/// exceed TGetTime (3), checks run every 4 seconds or more. For example, a timer of 10
		/// first fires at 14.
		/// </summary>
		private int mGetTransactionTimer = (int)Time.realtimeSinceStartup;
		private readonly int TGetTime = 3;

		public void update()
		{
			// The timed branch runs only while a transaction is pending.
			if (hasTransaction == CheckTransaction.Has)
			{
				int nowtime = (int)Time.realtimeSinceStartup;
				if (nowtime - mGetTransactionTimer > TGetTime)
				{
					checkTransaction();
					mGetTransactionTimer = nowtime;
					Log("transactionStack size " + mTransactionStack.Count);
					// With no queued results, a missing receipt finishes the purchase and calls
					// init without listeners, which stores nothing. An available receipt is sent
					// once until OnPaymentVerify clears checkVerifyData.
					if (mTransactionStack.Count <= 0)
					{ 
						Log("not transactionStack");
						string receiptData = Purchase.getReceiptData();
						
						if (receiptData == null)
						{
							Log("finishPurchase");
							Purchase.finishPurchase();
							
							PurchaseService.init();
						}
						else if (!checkVerifyData)
						{
							checkVerifyData = true;
							PaymentVerify.verifyData(
								UserStatus.GetInstance().sKey.sid, 
								receiptData, 
								Purchase.getSignature(), 
								Purchase.getPaymentId()
							);
						}
					}
				}
			}
			
			// Results whose receipt is not yet available are set aside and requeued after the
			// loop. They are retried on the next poll rather than spinning within this frame.
			Queue<Purchase.PAYMENT_TRANSACTION> tmpStack = new Queue<Purchase.PAYMENT_TRANSACTION>();
			
			while (mTransactionStack.Count > 0)
			{
				Purchase.PAYMENT_TRANSACTION status = mTransactionStack.Dequeue();
				
				Log("calc transaction queue : " + status + " : " + hasTransaction);
				Log("calc transaction queue count : " + mTransactionStack.Count);
				
				switch (status)
				{
				// Failure results close the transaction without verification. Any status not
				// listed here is dequeued and dropped.
				case Purchase.PAYMENT_TRANSACTION.FAILED:
				case Purchase.PAYMENT_TRANSACTION.RESTORE_FAILED:
				case Purchase.PAYMENT_TRANSACTION.NOT_FOUND:
				case Purchase.PAYMENT_TRANSACTION.CANCELED:
				case Purchase.PAYMENT_TRANSACTION.NOT_ALLOWED:
					Purchase.finishPurchase();
					break;
				case Purchase.PAYMENT_TRANSACTION.PURCHASED:
				case Purchase.PAYMENT_TRANSACTION.VERIFY:
					string receiptData = Purchase.getReceiptData();
					if (receiptData == null)
					{
						Log("retry GetReceipt");
						tmpStack.Enqueue(status);
						continue; //受け取ったのに中身が空白なケースがある?
					}
					
					// The flag is set so the timed branch does not send a second request for the
					// same receipt.
					checkVerifyData = true;
					PaymentVerify.verifyData(
						UserStatus.GetInstance().sKey.sid, 
						receiptData, 
						Purchase.getSignature(), 
						Purchase.getPaymentId());
					break;
				}
			}
		
			while (tmpStack.Count > 0)
			{
				mTransactionStack.Enqueue(tmpStack.Dequeue());
			}
		}

		/// <summary>
		/// There is no try here, so a listener exception propagates to the SDK caller.
		/// </summary>
		public void OnGetSCTL(Purchase.SCTL_REQUEST status, string url, int neterr_code)
		{
			Log("OnGetSCTL: " + status + (neterr_code > 0 ? "  netstate: " + neterr_code : ""));
			
			foreach (var item in initKey)
			{
				if (item.Value == null || item.Value.cb == null)
				{
					continue;
				}
				item.Value.cb.OnGetSCTL(status, url, neterr_code);
			}
		}
	}

	/// <summary>
	/// Handles verification results. It clears the in-progress flag, finishes the purchase on
	/// SUCCESS or ALREADY, passes the result to every listener with a PaymentVerifyInterface, and
	/// then checks the device state again.
	/// </summary>
	private class PaymentVerifyWrap : PaymentVerifyInterface
	{
		public void OnPaymentVerify(PaymentVerify.STATUS_CODE status, PaymentVerifyTypeData data, int neterr_code, PaymentVerify.Reconnector recon)
		{
			Log("OnPaymentVerify: " + status + (neterr_code > 0 ? "  netstate: " + neterr_code : ""));
			
			// Cleared for any status, so after a failed verification the timed branch in update
			// can send the receipt again.
			checkVerifyData = false;
			if (status == PaymentVerify.STATUS_CODE.SUCCESS || status == PaymentVerify.STATUS_CODE.ALREADY)
			{
				Purchase.finishPurchase();
			}
			
			foreach (var item in initKey)
			{
				if (item.Value == null || item.Value.pcb == null)
				{
					continue;
				}
				// A listener exception is not caught here: it leaves the method and skips later
				// listeners and the final check.
				try
				{
					item.Value.pcb.OnPaymentVerify(status, data, neterr_code, recon);
				}
				finally
				{
					
				}
			}
			
			// Checks again so hasTransaction shows whether a transaction is still pending after
			// this result.
			PurchaseService.checkTransaction();
		}
	}
}
