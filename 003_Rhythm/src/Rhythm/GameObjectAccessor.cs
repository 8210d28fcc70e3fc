/*
 * Holds a component together with its GameObject and Transform, each read once at construction.
 */
using UnityEngine;

namespace Rhythm
{
	public class GameObjectAccessor<T> where T : Component
	{
		public T baseObj;
		public GameObject gameObject;
		public Transform transform;

		public GameObjectAccessor(T comp)
		{
			baseObj = comp;
			gameObject = comp.gameObject;
			transform = comp.transform;
		}
	}
}
