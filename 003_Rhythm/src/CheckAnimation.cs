/*
 * Plays the Animation clips named in animationOrderList in sequence, starting the next one once
 * the current clip stops playing.
 */
using UnityEngine;

public class CheckAnimation : MonoBehaviour {
	public	string[]	animationOrderList;

	int m_idx;

	// Use this for initialization
	void Start () {
		m_idx = 0;
		GetComponent<Animation>().clip = animation[animationOrderList[m_idx]].clip;
		GetComponent<Animation>().Play();
	}
	
	// Update is called once per frame
	void Update () {
		if(!GetComponent<Animation>().isPlaying)
		{
			m_idx++;
			if(m_idx >= animationOrderList.Length)
			{
				// Disabling the component stops Update, so polling ends after the last clip.
				enabled = false;
			}
			else
			{
				GetComponent<Animation>().clip = animation[animationOrderList[m_idx]].clip;
				GetComponent<Animation>().Play();
			}
		}
	}
}
