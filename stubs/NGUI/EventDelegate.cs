// Stand-in for NGUI (Unity UI kit): EventDelegate, a callback or a named method on a component.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[System.Serializable]
public class EventDelegate
{
	public delegate void Callback();

	[System.Serializable]
	public class Parameter
	{
		public Object obj;
	}

	[SerializeField] MonoBehaviour mTarget;
	[SerializeField] string mMethodName;
	[SerializeField] Parameter[] mParameters;
	Callback mCallback;
	MethodInfo mMethod;
	public bool oneShot;

	public EventDelegate() { }
	public EventDelegate(Callback call) { mCallback = call; }
	public EventDelegate(MonoBehaviour target, string methodName) { Set(target, methodName); }

	public Parameter[] parameters
	{
		get
		{
			if (mMethod == null) Resolve();
			return mParameters;
		}
	}

	public void Set(MonoBehaviour target, string methodName)
	{
		mTarget = target; mMethodName = methodName; mCallback = null; mMethod = null; mParameters = null;
	}

	public void Clear()
	{
		mTarget = null; mMethodName = null; mCallback = null; mMethod = null; mParameters = null;
	}

	// Finds the named method; its parameters keep the values already given (as a copy made by Instantiate has).
	void Resolve()
	{
		if (mTarget != null && !string.IsNullOrEmpty(mMethodName))
			mMethod = mTarget.GetType().GetMethod(mMethodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
		int count = mMethod != null ? mMethod.GetParameters().Length : 0;
		if (mParameters != null && mParameters.Length == count) return;
		mParameters = new Parameter[count];
		for (int i = 0; i < count; i++) mParameters[i] = new Parameter();
	}

	public bool Execute()
	{
		if (mCallback != null) { mCallback(); return true; }
		if (mMethod == null) Resolve();
		if (mMethod == null) return false;
		object[] args = new object[mParameters.Length];
		for (int i = 0; i < args.Length; i++) args[i] = mParameters[i].obj;
		mMethod.Invoke(mTarget, args);
		return true;
	}

	bool Is(Callback call) { return mCallback != null && mCallback.Equals(call); }

	// Equal when they call the same thing: the same callback, or the same method name on the same target.
	public override bool Equals(object obj)
	{
		// Only another EventDelegate can be equal here; NGUI's also compares against a bare
		// Callback and counts null as equal to an invalid delegate.
		EventDelegate d = obj as EventDelegate;
		if (d == null) return false;
		if (mCallback != null || d.mCallback != null) return Equals(mCallback, d.mCallback);
		return mTarget == d.mTarget && mMethodName == d.mMethodName;
	}

	public override int GetHashCode() { return mCallback != null ? mCallback.GetHashCode() : (mMethodName ?? "").GetHashCode(); }

	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		for (int i = 0; i < list.Count; )
		{
			EventDelegate del = list[i];
			if (del != null)
			{
				del.Execute();
				if (i >= list.Count) break;
				if (list[i] != del) continue;
				if (del.oneShot) { list.RemoveAt(i); continue; }
			}
			++i;
		}
	}

	public static EventDelegate Set(List<EventDelegate> list, Callback callback)
	{
		if (list == null) return null;
		EventDelegate del = new EventDelegate(callback);
		list.Clear();
		list.Add(del);
		return del;
	}

	public static EventDelegate Add(List<EventDelegate> list, Callback callback) { return Add(list, callback, false); }

	public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot)
	{
		if (list == null) return null;
		foreach (EventDelegate d in list) if (d != null && d.Is(callback)) return d;
		EventDelegate del = new EventDelegate(callback);
		del.oneShot = oneShot;
		list.Add(del);
		return del;
	}

	public static void Add(List<EventDelegate> list, EventDelegate ev) { Add(list, ev, ev.oneShot); }

	public static void Add(List<EventDelegate> list, EventDelegate ev, bool oneShot)
	{
		if (list == null || list.Contains(ev)) return;
		ev.oneShot = oneShot;
		list.Add(ev);
	}

	public static bool Remove(List<EventDelegate> list, Callback callback)
	{
		if (list == null) return false;
		for (int i = 0; i < list.Count; i++)
			if (list[i] != null && list[i].Is(callback)) { list.RemoveAt(i); return true; }
		return false;
	}

	public static bool Remove(List<EventDelegate> list, EventDelegate ev)
	{
		return list != null && list.Remove(ev);
	}
}
