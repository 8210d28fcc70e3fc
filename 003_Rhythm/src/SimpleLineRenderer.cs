/*
 * Draws a straight line between two local points by placing a child sprite named line at their
 * midpoint. The sprite is rotated to point along the segment and stretched to its length and to
 * m_width. SetElement and SetWidth redraw at once, and OnValidate redraws in the editor when
 * inspector values change.
 */
using UnityEngine;

public class SimpleLineRenderer : MonoBehaviour {

	// 座標
	[SerializeField] Vector2 m_element0 = new Vector2();
	[SerializeField] Vector2 m_element1 = new Vector2();
	// 幅
	[SerializeField] float m_width = 1.0f;

	SpriteRenderer m_lineSprite;
	float m_unitWidth;
	float m_unitHeight;

	void Awake()
	{
		if( m_lineSprite==null ){
			Setup();
		}
	}


	void Setup()
	{
		m_lineSprite = transform.FindChild("line").GetComponent<SpriteRenderer>();
		// Dividing 100 by the texture size turns the width and length into scale factors for this
		// particular texture.
		m_unitWidth = 100f / m_lineSprite.sprite.texture.width;
		m_unitHeight = 100f / m_lineSprite.sprite.texture.height;
	}

	public void UpdateLine()
	{
		Vector2 center = (m_element0+m_element1)/2f;
		Vector2 direction = (m_element0-m_element1).normalized;
		float length = (m_element0-m_element1).magnitude;
		int sign = m_element0.x<m_element1.x ? 1 : -1;

		m_lineSprite.transform.localPosition = new Vector3( center.x, center.y, 0.0f );
		// Vector2.Angle gives 0 to 180 degrees from straight up, and the sign turns it the right
		// way. From (0,0) to (2,0) the direction is (-1,0), the angle is 90 and the sign is +1.
		m_lineSprite.transform.localRotation = Quaternion.Euler( new Vector3( 0f, 0f, sign*Vector2.Angle(new Vector2(0,1), direction)) );
		m_lineSprite.transform.localScale = new Vector3( m_unitWidth*m_width, m_unitHeight*length, 1f );
	}

	public void SetElement( int index, Vector2 ele )
	{
		switch( index ){
		case 0:m_element0=ele;break;
		case 1:m_element1=ele;break;
		}
		UpdateLine();
	}

	public void SetWidth( float wid )
	{
		m_width = wid;
		UpdateLine();
	}

	public void SetColor( Color c )
	{
		// Needs Setup to have run, as Awake does.
		m_lineSprite.color = c;
	}

	void Update()
	{
	}

	void OnValidate()
	{
		if( m_lineSprite==null ){
			Setup();
		}
		UpdateLine();
	}
}
