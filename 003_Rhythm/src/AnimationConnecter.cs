/*
 * Plays every clip of the attached Animation one after another, starting the next clip whenever
 * nothing is playing, and restarts from the first clip each time the component is enabled.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AnimationConnecter : MonoBehaviour
{
	private int currentIndex = 0;

	private List<string> nameList = new List<string>();

	void OnEnable()
	{
		currentIndex = 0;

		nameList.Clear();
		foreach (AnimationState item in animation)
		{
			nameList.Add(item.name);
		}
	}

	// Update is called once per frame
	void Update()
	{
		if (!animation.isPlaying && currentIndex < nameList.Count)
		{
			animation.Play(nameList[currentIndex]);
			currentIndex++;
		}
	}
}
