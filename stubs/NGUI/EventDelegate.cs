// Stand-in for NGUI's EventDelegate: a callback kept in a list (e.g. UIToggle.onChange) and run by
// EventDelegate.Execute.
using System.Collections.Generic;

public class EventDelegate
{
	public delegate void Callback();

	Callback mCallback;

	public EventDelegate(Callback callback)
	{
		mCallback = callback;
	}

	/// <summary>Runs the callback.</summary>
	public void Execute()
	{
		if (mCallback != null) mCallback();
	}

	/// <summary>Adds callback to list unless it is already there; returns its entry.</summary>
	public static EventDelegate Add(List<EventDelegate> list, Callback callback)
	{
		if (list == null || callback == null) return null;
		for (int i = 0; i < list.Count; i++)
		{
			EventDelegate existing = list[i];
			if (existing != null && existing.mCallback == callback) return existing;
		}
		EventDelegate added = new EventDelegate(callback);
		list.Add(added);
		return added;
	}

	/// <summary>Runs every callback of the list, in order.</summary>
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		for (int i = 0; i < list.Count; i++)
		{
			EventDelegate del = list[i];
			if (del != null) del.Execute();
		}
	}
}
