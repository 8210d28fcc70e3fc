/*
 * Keeps one persistent component that drives the Noah SDK and records what it reports. Start
 * connects, and resuming from pause connects again while Reconnect is true. A successful connect
 * re-sends any stored GUID and then commits; failed connects and commits are retried a fixed
 * number of times before a Failure state is stored in public fields. The other public methods
 * forward banner, review, offer, widget, delete and GUID requests to Noah.Instance. Each reply
 * arrives as a Hashtable, and its "result" entry is parsed and switched on in a matching callback.
 */
using UnityEngine;
using System.Collections;
using NoahUnity;

public class GaiaNoahHandler : NoahHandler
{
	public delegate void Callback(Noah.ResultState result);
		
	private static GaiaNoahHandler	s_Instance;

	/// <summary>
	/// Connect reads these three when it is called, so they must hold real values before Start
	/// runs.
	/// </summary>
	public static string consumer_key = "YOUR_CONSUMER_KEY";
	public static string secret_key = "YOUR_SECRET_KEY";
	public static string action_id = "YOUR_ACTION_ID";

	/// <summary>
	/// Commit retries counted since the last Commit call, which resets it to 0.
	/// </summary>
	private int mCommitCount;
	/// <summary>
	/// Connect retries counted since the last Connect call, which resets it to 0.
	/// </summary>
	private int mConnectCount;

	/// <summary>
	/// These are set only inside the callbacks; they stay Unconnect until a final outcome arrives.
	/// </summary>
	public Noah.ResultState mCommitResult = Noah.ResultState.Unconnect;
	public Noah.ResultState mConnectResult = Noah.ResultState.Unconnect;
	public Noah.ResultState mBannerState = Noah.ResultState.Unconnect;

	/// <summary>
	/// Kept by SetGUID so ConnectCallBack can send it again after every successful connect.
	/// </summary>
	private string guid;

    /// <summary>
    /// Defaults to true, so each resume from pause starts a new Connect unless a caller turns this
    /// off.
    /// </summary>
    bool reconnect = true;
    
    public bool Reconnect
    {
        get { return reconnect; }
        set { reconnect = value; }
    }

    public static string Consumer_Key
	{
		get
		{
			return consumer_key;
		}
	}

	public static string Secret_Key
	{
		get
		{
			return secret_key;
		}
	}

	public static string Action_Id
	{
		get
		{
			return action_id;
		}
	}

	/// <summary>
	/// Lazily resolves the singleton: first an existing component in the scene, else a new
	/// GameObject named "Noah". AddComponent runs Awake right away, and with s_Instance still null
	/// Awake registers the new object and marks it persistent.
	/// </summary>
	public static GaiaNoahHandler instance
	{
		get
		{
			if (s_Instance == null)
			{
				// 検索
				var instance = FindObjectOfType( typeof( GaiaNoahHandler ) ) as GaiaNoahHandler;

				if ( instance == null )
				{
					// 生成
					s_Instance = new GameObject() { name = "Noah" }.AddComponent( typeof( GaiaNoahHandler ) ) as GaiaNoahHandler;
				}
				else
				{
					s_Instance = instance;
				}
			}

			return s_Instance;
		}
	}

	public void Awake()
	{
		// Any later copy is destroyed; only the first instance survives scene loads.
		if (s_Instance != null && s_Instance != this)
		{
			Debug.Log( name );
			Destroy( gameObject );
			return;
		}
		else if( s_Instance != null )
		{
			Debug.Log( name );
			DontDestroyOnLoad( transform.gameObject );
		}
		else
		{
			s_Instance = this;
			DontDestroyOnLoad( transform.gameObject );
		}

		NoahHandler.NoahDebug = false;

		if( NoahHandler.NoahDebug == true )
		{
			Debug.Log( "[ Noah ] : Version :" + Noah.Instance.GetVersion() );
		}
	}

	public void Start()
	{
		Screen.sleepTimeout = 0;
		Connect();
	}

	public void OnApplicationPause(bool flag)
	{
		if (flag)
		{
			// The banner is closed before the SDK is suspended on pause; resume reverses only the
			// suspension.
			Noah.Instance.CloseBanner();
			Noah.Instance.Suspend();
		}
		else
		{
			Noah.Instance.Resume();
            if (reconnect)
            {
                Debug.Log("Noah resume");
                Connect();
            }
		}
	}

	public void OnDestroy()
	{
		// Only the registered instance closes the SDK and clears the static. A duplicate destroyed
		// in Awake leaves both untouched.
		if( s_Instance == this )
		{
			Noah.Instance.Suspend();
			Noah.Instance.Close();
		}

		if( s_Instance == this )
		{
			s_Instance = null;
		}
	}

	public void Commit()
	{
		mCommitCount = 0;

		Noah.Instance.Commit(
			action_id,
			(hashTable) =>
			{
				CommitCallBack(hashTable);
			}
		);

		mCommitResult = Noah.ResultState.Unconnect;

		Debug.Log("[ Noah ] : Commit() : ");
	}

	public void CommitCallBack(Hashtable hashTable)
	{
		Debug.Log("[ Noah ] : CommitCallback() : ");
		
		if( hashTable == null )
		{
			return;
		}

		// A missing "result" key throws at ToString, and a non-numeric value throws from
		// int.Parse. The same holds in every callback below.
		string result = hashTable[ "result" ].ToString();
		string actionId = hashTable[ "action_id" ].ToString();

		switch ( Noah.ConvertResultState( int.Parse( result ) ) )
		{
			case Noah.ResultState.Unconnect:
				break;

			case Noah.ResultState.Failure:
				// With <= 3, counts 0 through 3 each trigger a retry, so four retries follow the
				// first failure. Only the fifth failure, at count 4, stores Failure.
				if( mCommitCount <= 3 )
				{
					mCommitCount++;
					// The retry sends the action id taken from the reply, not the action_id field.
					Noah.Instance.Commit( 
										actionId,
										(CBmap)=> {CommitCallBack(CBmap);}
					);
					
					Debug.Log("[ Noah ] : commit failure - retry. " + Noah.Instance.GetLastErrorMessage() );
				}
				else
				{
					mCommitResult = Noah.ResultState.Failure;
					Debug.Log("[ Noah ] : commit failure - done. " + Noah.Instance.GetLastErrorMessage() );
				}
				break;

			case Noah.ResultState.Success:
				mCommitResult = Noah.ResultState.Success;
				Debug.Log("[ Noah ] : commit success. ");
				break;

			case Noah.ResultState.CommitOver:
				mCommitResult = Noah.ResultState.CommitOver;
				Debug.Log("[ Noah ] : commit CommitOver. ");
				break;
		}
		
		// This check runs after every non-null reply, retries included, so a pending reward can
		// request the reward view more than once.
		int rewardNum = Noah.Instance.GetRewardNum();
		Debug.Log("[ Noah ] : GetRewardNum() : " + rewardNum);
		
		
		if (rewardNum != 0)
		{
			Debug.Log("[ Noah ] : GetRewardView()");
			Noah.Instance.GetRewardView(0, 50, null); 
		}

		
	}

	public void Connect()
	{
		Noah.Instance.Connect(
			consumer_key, 
			secret_key, 
			action_id,
			( hashTable ) =>
			{
				ConnectCallBack( hashTable );
			}
		);

		mConnectCount = 0;
		mConnectResult = Noah.ResultState.Unconnect;

		Debug.Log("[ Noah ] : connect start. ");
	}

	public void ConnectCallBack( Hashtable hashTable )
	{
		// hashTable が null だったらコールバックが二回呼び出されていることになります。
		// Noahのライブラリのバグ対策。
		if( hashTable == null )
		{
			return;
		}
		
		// hashTable の中には result と userid が返却されています。
		string result = hashTable[ "result" ].ToString();

		switch ( Noah.ConvertResultState( int.Parse( result ) ) )
		{
			case Noah.ResultState.Unconnect:
				break;

			case Noah.ResultState.Failure:
				// With < 3, counts 0 through 2 retry. That gives three retries, four attempts in
				// all, before Failure is stored.
				if( mConnectCount < 3 )
				{
					mConnectCount++;
					Noah.Instance.Connect( consumer_key, 
										   secret_key, 
										   action_id, 
										   (CBmap)=> {ConnectCallBack(CBmap);}
					);
					Debug.Log("[ Noah ] : connect failure - retry. " + Noah.Instance.GetLastErrorMessage() );
				}
				else
				{
					mConnectResult = Noah.ResultState.Failure;
					Debug.Log("[ Noah ] : connect failure - done. " + Noah.Instance.GetLastErrorMessage() );
				}
				break;

			case Noah.ResultState.Success:
				mConnectResult = Noah.ResultState.Success;
				Debug.Log("[ Noah ] : connect success. ");
				// A GUID set earlier is re-sent on each successful connect, including reconnects
				// after resume, before the commit starts.
				if (guid != null)
				{
					SetGUID(guid);
				}
				Commit();
				break;
		}
	}

	public void Delete()
	{
		Noah.Instance.Delete(
			( hashTable ) =>
			{
				DeleteCallBack( hashTable );
			}
		);
	}

	/// <summary>
	/// The result is parsed, but no case changes state, so a delete outcome is not recorded
	/// anywhere.
	/// </summary>
	public void DeleteCallBack( Hashtable hashTable )
	{
		// hashTable が null だったらコールバックが二回呼び出されていることになります。
		// Noahのライブラリのバグ対策。
		if( hashTable == null )
		{
			return;
		}
		
		// hashTable の中には result と userid が返却されています。
		string result = hashTable[ "result" ].ToString();
		switch ( Noah.ConvertResultState( int.Parse( result ) ) )
		{
			case Noah.ResultState.Unconnect:
				break;

			case Noah.ResultState.Failure:
				break;

			case Noah.ResultState.Success:
				break;
		}
	}

	public void SetGUID( string _guid )
	{
		// The GUID is stored before the SDK call, so it is kept for later connects even if this
		// request fails.
		guid = _guid;
		Noah.Instance.SetGUID( _guid,
			( hashTable ) =>
			{
				SetGUIDCallBack( hashTable );
			}
			);
	}

	public void SetGUIDCallBack( Hashtable hashTable )
	{
		// hashTable が null だったらコールバックが二回呼び出されていることになります。
		// Noahのライブラリのバグ対策。
		if( hashTable == null )
		{
			return;
		}
		
		// hashTable の中には result と userid が返却されています。
		string result = hashTable[ "result" ].ToString();

		switch ( Noah.ConvertResultState( int.Parse( result ) ) )
		{
			case Noah.ResultState.Unconnect:
				break;

			case Noah.ResultState.Failure:
				break;

			case Noah.ResultState.Success:
				break;
		}
	}

	public void GetBannerView(Noah.BannerSize size, int x, int y )
	{
		Noah.Instance.GetBannerView(size, x, y,
			( hashTable ) =>
			{
				BannerViewCallBack( hashTable );
			}
		);
	}

	/// <summary>
	/// Sets the offer web view orientation first; the reply goes to the same handler as
	/// GetBannerView.
	/// </summary>
	public void ShowBannerView(Noah.BannerSize size, float x, float y, Noah.Orientation orientation = Noah.Orientation.AUTO)
	{
		Noah.Instance.SetOfferWebViewOrientation(orientation);
		Noah.Instance.ShowBannerView(size, x, y,
			( hashTable ) =>
			{
				BannerViewCallBack( hashTable );
			}
		);
	}

	/// <summary>
	/// mBannerState holds the last reported banner state. Results outside these six cases leave it
	/// unchanged.
	/// </summary>
	public void BannerViewCallBack( Hashtable hashTable )
	{
		// hashTable が null だったらコールバックが二回呼び出されていることになります。
		// Noahのライブラリのバグ対策。
		if( hashTable == null )
		{
			return;
		}
		
		// hashTable の中には result と userid が返却されています。
		string result = hashTable[ "result" ].ToString();

		switch ( Noah.ConvertResultState( int.Parse( result ) ) )
		{
			case Noah.ResultState.Unconnect:
				mBannerState = Noah.ResultState.Unconnect;
				break;

			case Noah.ResultState.Failure:
				mBannerState = Noah.ResultState.Failure;
				break;

			case Noah.ResultState.Success:
				mBannerState = Noah.ResultState.Success;
				break;

			case Noah.ResultState.Show:
				mBannerState = Noah.ResultState.Show;
				break;

			case Noah.ResultState.Close:
				mBannerState = Noah.ResultState.Close;
				break;

			case Noah.ResultState.Click:
				mBannerState = Noah.ResultState.Click;
				break;
		}
	}

	public void Review()
	{
		Noah.Instance.Review(
			( hashTable ) =>
			{
				ReviewCallBack( hashTable );
			}
		);
	}

	public void ReviewCallBack( Hashtable hashTable )
	{
		// hashTable が null だったらコールバックが二回呼び出されていることになります。
		// Noahのライブラリのバグ対策。
		if( hashTable == null )
		{
			return;
		}
		
		// hashTable の中には result と userid が返却されています。
		string result = hashTable[ "result" ].ToString();

		switch ( Noah.ConvertResultState( int.Parse( result ) ) )
		{
			case Noah.ResultState.Unconnect:
				break;

			case Noah.ResultState.Failure:
				break;

			case Noah.ResultState.Success:
				break;

			case Noah.ResultState.Show:
				break;

			case Noah.ResultState.Close:
				break;
		}
	}

	/// <summary>
	/// This guid parameter hides the field of the same name; it is passed on without being stored.
	/// </summary>
	public void Offer(string guid, Noah.Orientation orientation)
	{
		Noah.Instance.SetOfferWebViewOrientation(orientation);
		Noah.Instance.OfferGlobalOrientation(guid,
			( hashTable ) =>
			{
				OfferCallBack( hashTable );
			}
		);
	}

	public void OfferCallBack( Hashtable hashTable )
	{
		// hashTable が null だったらコールバックが二回呼び出されていることになります。
		// Noahのライブラリのバグ対策。
		if( hashTable == null )
		{
			return;
		}
		
		// hashTable の中には result と userid が返却されています。
		string result = hashTable[ "result" ].ToString();

		switch ( Noah.ConvertResultState( int.Parse( result ) ) )
		{
			case Noah.ResultState.Success:
				break;

			case Noah.ResultState.Close:
				// Closing an offer triggers the same reward check as a commit reply.
				int rewardNum = Noah.Instance.GetRewardNum();
				if (rewardNum != 0)
				{
					Noah.Instance.GetRewardView(0, 50, null); 
				}
				break;
		}
	}

	public void NoahBannerWallViewControllerDidFnish( string arg )
	{

	}

	public void NoahOfferViewControllerDidDisappear( string arg )
	{
	}

	public void Widget( string guid, Noah.Orientation orientation)
	{
		Noah.Instance.SetOfferWebViewOrientation(orientation);
		// The orientation is applied globally and also passed to Widget directly.
		Noah.Instance.Widget(guid, orientation,
			(hashTable) =>
			{
				WidgetCallback(hashTable);
			}
			);
	}

	/// <summary>
	/// Logging here goes through Dorbetor.Log.i. These lines are always recorded in AppLog but
	/// reach the console only when the log level is INFO or higher.
	/// </summary>
	public void WidgetCallback(Hashtable hashTable)
	{
		// hashTable が null だったらコールバックが二回呼び出されていることになります。
		// Noahのライブラリのバグ対策。
		if (hashTable == null)
		{
			Dorbetor.Log.i("*** Noah *** : OnWidget() hashTable is null");
			return;
		}

		// hashTable の中には result と userid が返却されています。
		string result = hashTable["result"].ToString();
		Dorbetor.Log.i("*** Noah *** : OnWidget() result: " + result);

		switch (Noah.ConvertResultState(int.Parse(result)))
		{
			case Noah.ResultState.Unconnect:
				Dorbetor.Log.i("*** Noah *** : OnWidget() : Unconnected");
				break;

			case Noah.ResultState.Failure:
				Dorbetor.Log.i("*** Noah *** : OnWidget() : Failure");
				break;

			case Noah.ResultState.Success:
				Dorbetor.Log.i("*** Noah *** : OnWidget() : Success");
				break;
		}
	}

}
