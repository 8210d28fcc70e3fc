using UnityEngine;

public class GachaBoxResetBase : GachaBase 
{
	public GachaMainController controller;

	// Use this for initialization
	void Awake () 
	{
	}

	// Use this for initialization
	void Start () 
	{
	}

	void OnEnable () 
	{
	}

	public void Init(GachaData _gachaData)
	{
		// Only stores the data for the base class.
		mGachaData = _gachaData;
	}
	
	void Update ()
	{
	}
}
