// The screens call SafeFind / GetSafeComponent as extensions without naming the namespace.
global using ValraLix;
using UnityEngine;

namespace ValraLix
{
	/// <summary>
	/// Lookups that report what is missing: a path or component that is not there is logged as an
	/// error with the object it was looked for on, and null is returned.
	/// </summary>
	public static class Extensions
	{
		public static Transform SafeFind(this Transform tr, string name)
		{
			if (tr == null)
			{
				Debug.LogError("SafeFind: parent is null. [" + name + "]");
				return null;
			}
			Transform child = tr.Find(name);
			if (child == null)
			{
				Debug.LogError("SafeFind: not found. [" + tr.name + "/" + name + "]");
			}
			return child;
		}

		public static T GetSafeComponent<T>(this Transform tr) where T : Component
		{
			if (tr == null)
			{
				Debug.LogError("GetSafeComponent: object is null. [" + typeof(T).Name + "]");
				return null;
			}
			T component = tr.GetComponent<T>();
			if (component == null)
			{
				Debug.LogError("GetSafeComponent: " + typeof(T).Name + " not found. [" + tr.name + "]");
			}
			return component;
		}

		public static T GetSafeComponent<T>(this GameObject go) where T : Component
		{
			return (go == null ? null : go.transform).GetSafeComponent<T>();
		}
	}
}
