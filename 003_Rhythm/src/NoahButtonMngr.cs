/*
 * Hides its GameObject in Awake unless the Noah connection is open and the offer flag is set. A
 * click checks both conditions again and then opens the offer with the player's public id, in
 * portrait.
 */
using UnityEngine;
using System.Security.Cryptography;
using NoahUnity;

/*!
 * noahのボタン制御機能
 */
public class NoahButtonMngr : MonoBehaviour  {

	// Use this for initialization
	void Awake () {

        // A deactivated object stays hidden even if these conditions change later in this scene.
        if( !CheckDispNoah() )
        {
            gameObject.SetActive( false );
            return;
        }
	}

    //! Noah表示をチェック
    //! @return true : Noah表示有無
    //! @return false : Noah非表示
    private bool CheckDispNoah()
    {
        if( GaiaNoahHandler.instance.mConnectResult != Noah.ResultState.Open )
            return false;

        if( !Noah.Instance.GetOfferFlag() )
            return false;

        return true;
    }

	//! ボタンが押された
    public void OnClickBanner()
    {
        if (GaiaNoahHandler.instance.mConnectResult != Noah.ResultState.Open)
            return;

        if (!Noah.Instance.GetOfferFlag())
            return;

        // The public id is converted to a string before it is passed to Offer.
        string userId = Singleton<UserStatus>.GetInstance().playerBasic.publicId.ToString();
        GaiaNoahHandler.instance.Offer(userId , Noah.Orientation.Portrait);
    }
}
