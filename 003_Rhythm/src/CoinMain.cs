/*
 * On hit, stops the coin's tween and collider, enables its get action and makes the parent jump.
 */
using UnityEngine;

public class CoinMain : MonoBehaviour {
	public void CallHit()
	{
		GetComponent<TweenPosition>().enabled = false;
		GetComponent<BoxCollider2D>().enabled = false;
		GetComponent<CoinGetAction>().enabled = true;
		transform.parent.GetComponent<JumpAction>().CallJump();
	}
}
