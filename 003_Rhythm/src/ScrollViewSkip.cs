/*
 * Shows a left or right arrow while that edge of an NGUI scroll view's content lies outside the
 * panel's visible area. It also scrolls the content by skipX per SkipLeft or SkipRight call, using
 * a spring and staying within the content bounds. The bounds are cached in target_bounds and
 * refreshed each frame while UpdateBounds is set; otherwise they change only in Awake or through
 * SetupBounds.
 */
using UnityEngine;

public class ScrollViewSkip : MonoBehaviour
{
	public float skipX;
	public GameObject target;
	UIScrollView mScrollView;
	UIPanel mPanel;

	public GameObject m_LeftArrowObject;
	public GameObject m_RightArrowObject;

	Bounds target_bounds;

	public bool ForceArrowDispOff = false;
	public bool UpdateBounds = true;

    void Awake()
    {
		mPanel = target.GetComponent<UIPanel>();
		mScrollView = target.GetComponent<UIScrollView>();

		SetupBounds();
    }

	public void SetupBounds()
	{
		mScrollView.InvalidateBounds();
		target_bounds = mScrollView.bounds;
	}

    void Update()
    {
		if( UpdateBounds )
		{
			SetupBounds();
		}

		// Forces both arrows off and skips the visibility test.
		if( ForceArrowDispOff )
		{
			if( m_LeftArrowObject != null )
			{
				if( m_LeftArrowObject.activeSelf )
				{
					m_LeftArrowObject.SetActive( false );
				}
			}
			if( m_RightArrowObject != null )
			{
				if( m_RightArrowObject.activeSelf )
				{
					m_RightArrowObject.SetActive( false );
				}
			}
			return;
		}

  		// Half the content width, widened under soft clipping so the edge point sits inside the
  		// faded border; for example, width 400 and softness 20 give 200 + 19.5 = 219.5.
  		float other = target_bounds.size.x * 0.5f;
		if( mPanel.clipping == UIDrawCall.Clipping.SoftClip )
		{
			other += mPanel.clipSoftness.x - 0.5f;
		}

		if( m_LeftArrowObject != null )
		{
			Vector3 leftpos = new Vector3( target_bounds.center.x - other, target_bounds.center.y );

			// A visible edge point means there is nothing more to scroll that way, so its arrow
			// hides.
			if( mPanel.IsVisible( target.transform.localToWorldMatrix.MultiplyPoint3x4( leftpos ) ) )
			{
				if( m_LeftArrowObject.activeSelf )
				{
					m_LeftArrowObject.SetActive( false );
				}
			}
			else
			{
				if( !m_LeftArrowObject.activeSelf )
				{
					m_LeftArrowObject.SetActive( true );
				}
			}
		}

		if( m_RightArrowObject != null )
		{
			Vector3 rightpos = new Vector3( target_bounds.center.x + other, target_bounds.center.y );

			if( mPanel.IsVisible( target.transform.localToWorldMatrix.MultiplyPoint3x4( rightpos ) ) )
			{
				if( m_RightArrowObject.activeSelf )
				{
					m_RightArrowObject.SetActive( false );
				}
			}
			else
			{
				if( !m_RightArrowObject.activeSelf )
				{
					m_RightArrowObject.SetActive( true );
				}
			}
		}
    }

	public void SkipLeft()
	{
		var spring = target.GetComponent< SpringPanel >();

		Vector3 scrollTarget = Vector3.zero;

		// Starting from a running spring's target makes quick repeated taps add up instead of
		// restarting from the mid-animation position.
		if( spring != null && spring.enabled == true )
		{
			scrollTarget = spring.target;
		}
		else
		{
			scrollTarget = target.transform.localPosition;
		}

		scrollTarget = scrollTarget + new Vector3( skipX, 0.0f, 0.0f );
		// This is the offset of the new position from the current one. The cached bounds, shifted
		// by it, are checked against the panel, and the returned correction pulls the target back
		// so the content stays within it.
		var other = scrollTarget.x - target.transform.localPosition.x;
		var vector = mPanel.CalculateConstrainOffset( new Vector2( target_bounds.min.x + other, target_bounds.min.y ), new Vector2( target_bounds.max.x + other, target_bounds.max.y ) );

		scrollTarget = scrollTarget + vector;
		scrollTarget.x = Mathf.Round( scrollTarget.x );

		SpringPanel.Begin( target, scrollTarget, 13f );
	}

	public void SkipRight()
	{
		var spring = target.GetComponent< SpringPanel >();

		Vector3 scrollTarget = Vector3.zero;
		
		if( spring != null && spring.enabled == true )
		{
			scrollTarget = spring.target;
		}
		else
		{
			scrollTarget = target.transform.localPosition;
		}

		// Mirror of SkipLeft, moving the content by -skipX.
		scrollTarget = scrollTarget - new Vector3( skipX, 0.0f, 0.0f );
		var other2 = scrollTarget.x - target.transform.localPosition.x;
		var vector2 = mPanel.CalculateConstrainOffset( new Vector2( target_bounds.min.x + other2, target_bounds.min.y ), new Vector2( target_bounds.max.x + other2, target_bounds.max.y ) );

		scrollTarget = scrollTarget + vector2;
		scrollTarget.x = Mathf.Round( scrollTarget.x );

		SpringPanel.Begin( target, scrollTarget, 13f );
	}
}
