/*
 * Tilts this object slightly by the device's rotation since it was last enabled, and exposes the
 * applied X and Y angles.
 */
using UnityEngine;

public class GyroBG : MonoBehaviour
{
	float m_AngleY;
	float m_AngleX;

	public float GetAngleX
	{
		get
		{
			return m_AngleX;
		}
	}

	public float GetAngleY
	{
		get
		{
			return m_AngleY;
		}
	}

	Quaternion base_rotation_inv;

	void OnEnable()
	{
		if ( SystemInfo.supportsGyroscope == true )
		{
			Input.gyro.enabled = true;
			base_rotation_inv = Quaternion.Inverse( Input.gyro.attitude );
		}
	}

	void Update()
	{
		Quaternion qt = base_rotation_inv * Input.gyro.attitude;

		qt = new Quaternion( qt.x, qt.y, -qt.z, qt.w );

		// Euler angles come in 0 to 360, so ClampAngle first maps them to ±180. Scaling by -0.1
		// limits tilt to ±3 and ±5 degrees; for example, 350 becomes -10, then 1.
		m_AngleX = ClampAngle( qt.eulerAngles.x, -30.0f, 30.0f ) * -0.1f;
		m_AngleY = ClampAngle( qt.eulerAngles.y, -50.0f, 50.0f ) * -0.1f;

        this.transform.localRotation = Quaternion.Euler( m_AngleX, m_AngleY, 0.0f );
	}

	float ClampAngle( float _ang, float _min, float _max )
	{
		if ( 180.0f < _ang )
		{
			_ang -= 360.0f;
		}
		else if ( _ang < -180.0f )
		{
			_ang += 360.0f;
		}

		return Mathf.Clamp( _ang, _min, _max );
	}

	void OnDisable()
	{
		Input.gyro.enabled = false;
	}
}
