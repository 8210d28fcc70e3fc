/*
 * Shows, repositions and hit-tests an ad banner through GaiaNoahHandler and the Noah library. It
 * is a plain class, so its owner must call enableBanner and then call updateBanner repeatedly. The
 * first update after the connection is open and the banner flag is on shows the banner at the
 * pivot position plus the offset. A later change of screen orientation closes the banner and
 * clears the shown flag, so the next update shows it again with the new screen size. The property
 * setters only store new values; they take effect at the next show.
 */
using UnityEngine;
using NoahUnity;

/*!
 * バナーを実装する機能
 */
public class NoahBannerUtility {

	//! 描画を行うか
    private bool mUpdateBanner = false;
	//! 描画を行っているか
    private bool mShowBanner = false;
	//! 描画の向き
    private ScreenOrientation  mPrevOrientation;
	//! 演出
	protected Noah.BannerEffect mBannerEffect;
	//! 位置調整
	protected PivotAlignment mPivot = PivotAlignment.BottomCenter;
	//! 座標 x , y
	protected Vector2 mPivotPos = Vector2.zero;
	//! 自由調整できる座標 x , y
	protected Vector2 mOffsetPos = Vector2.zero;
	//! 標準サイズ
	protected Noah.BannerSize mBannerType = Noah.BannerSize.SumsungGALAXY;
	
	//! ピボット
    public enum PivotAlignment
    {
        /// <summary>
        /// Values 0 to 8 run row by row from top-left; updatePivot groups them into left, center
        /// and right columns and top, middle and bottom rows.
        /// </summary>
        TopLeft = 0,
        TopCenter = 1,
        TopRight = 2,
        CenterLeft = 3,
        Center = 4,
        CenterRight = 5,
        BottomLeft = 6,
        BottomCenter = 7,
        BottomRight = 8,
    }
	
	//! ピボット情報を取得
    public PivotAlignment Pivot
    {
        get
        {
            return mPivot;
        }
        set
        {
            if (mPivot != value)
            {
                mPivot = value;
				
            }
        }
    }
	
	//! 座標を取得
	public Vector2 OffsetPos
	{
		get
		{
			return mOffsetPos;
		}
		set{
			if(mOffsetPos != value){
				mOffsetPos = value;
			}
		}
	}
    public Noah.BannerSize BannerType
    {
        get
        {
            return mBannerType;
        }
        set
        {
            if (mBannerType != value)
            {
                mBannerType = value;
                
            }
        }
    }
	
	//! 表示演出を取得
	public Noah.BannerEffect BannerEffect{
		get{
			return mBannerEffect;
		}
		set{
			if(mBannerEffect != value){
				mBannerEffect = value;
			}
		}
	}
	
	//! 表示されているか
    public bool isShowBanner()
    {
        if (!mShowBanner)
            return false;

		// Both the Open and Dislike states count as showing.
		if (GaiaNoahHandler.instance.mBannerState == Noah.ResultState.Open ||
				GaiaNoahHandler.instance.mBannerState == Noah.ResultState.Dislike)
            return true;
        else
            return false;
    }
	
	//! 押されているか
	public bool isClickBanner()
	{
		if (!isShowBanner ())
			return false;
		
		// With no touch the probe point stays at (-1,-1) before the flip below.
		Vector2 input = new Vector2(-1,-1);
		//!< タッチ機能
		if(Input.touchCount != 0 ){
			input = Input.touches[0].position;
		}
		// Flips the touch y from Unity's bottom-up screen space to the top-down space used by
		// updatePivot.
		input.y = Screen.height - input.y;
		float bannerPosx = mPivotPos.x + mOffsetPos.x;
		float bannerPosy = mPivotPos.y + mOffsetPos.y;
		
		var bannerSize = Noah.Instance.GetBannerSize (mBannerType);
		// Inclusive rectangle test against the banner's position and size.
		if (bannerPosx <= input.x && input.x <= bannerPosx + bannerSize.x &&
			bannerPosy <= input.y && input.y <= bannerPosy + bannerSize.y)
			return true;
		
		return false;
	
	}
	
	//! バナーの更新
	public void updateBanner()
	{
		if (mUpdateBanner == false)
			return;

		if (mShowBanner == false) {
			// 1.コネクト完了
			// 2.バナー広告フラグ
			if (GaiaNoahHandler.instance.mConnectResult == Noah.ResultState.Open && Noah.Instance.GetBannerFlag()) {
				checkBannerType ();
				
				updatePivot ();
				
				float bannerPosx = mPivotPos.x + mOffsetPos.x;
				float bannerPosy = mPivotPos.y + mOffsetPos.y;
					
				GaiaNoahHandler.instance.ShowBannerView (mBannerType, bannerPosx, bannerPosy,
					Noah.Orientation.Portrait);
	
				Noah.Instance.SetBannerEffect (mBannerEffect);
	
				mShowBanner = true;
			}
		} else {
			//!< オリエンテーションが変わった時の更新
			if (mPrevOrientation != Screen.orientation) {
				mPrevOrientation = Screen.orientation;
				mShowBanner = false;
				Noah.Instance.CloseBanner ();
			}
		}
	}
	
	//! ピボットのための更新
    private void updatePivot()
    {
        Vector2 tmpPos = Vector2.zero;
        Vector2 bannerSize = Noah.Instance.GetBannerSize(mBannerType);
		
        // Example: a 720x1280 screen, a 320x50 banner and BottomCenter give x (720-320)/2 = 200
        // and y 1280-50 = 1230, measured from the top.
        if (mPivot == PivotAlignment.TopLeft ||
            mPivot == PivotAlignment.CenterLeft ||
            mPivot == PivotAlignment.BottomLeft) {
            tmpPos.x = 0;
        } else if (mPivot == PivotAlignment.TopRight ||
            mPivot == PivotAlignment.CenterRight ||
            mPivot == PivotAlignment.BottomRight) {
            tmpPos.x = Screen.width - bannerSize.x;
        } else {
            tmpPos.x = (Screen.width - bannerSize.x) / 2;
        }
        if (mPivot == PivotAlignment.TopLeft ||
            mPivot == PivotAlignment.TopCenter ||
            mPivot == PivotAlignment.TopRight) {
            tmpPos.y = 0;
        } else if (mPivot == PivotAlignment.BottomLeft ||
            mPivot == PivotAlignment.BottomCenter ||
            mPivot == PivotAlignment.BottomRight) {
            tmpPos.y = Screen.height - bannerSize.y;
        } else {
            tmpPos.y = (Screen.height - bannerSize.y) / 2;
        }
        mPivotPos = tmpPos;
    }
	
	//! モードを避ける
    private void checkBannerType()
    {
        Noah.BannerSize btype = mBannerType;
        mBannerType = btype;
    }

	//! バナー機能を使用可能にする
    public void enableBanner()
    {
        // Records the current orientation so that the first updates do not see a change.
        mPrevOrientation = Screen.orientation;
        mUpdateBanner = true;
    }

	//! バナー機能を使用しないようにする
    public void disableBanner()
    {
        // Closes the banner even if it is not showing, then stops all updates.
        Noah.Instance.CloseBanner();

        mShowBanner = false;
        mUpdateBanner = false;
    }
}
