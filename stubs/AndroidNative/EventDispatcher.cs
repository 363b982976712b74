// Stand-in for Android Native's event dispatcher (EventDispatcher, CEvent and the two listener
// delegate types): listeners are kept by event name and called by dispatch.
using System.Collections.Generic;
using UnityEngine;

public delegate void EventHandlerFunction();
public delegate void DataEventHandlerFunction(CEvent e);

public class CEvent
{
	public object data;
}

public class EventDispatcher : MonoBehaviour
{
	// Private and lazily made, so they are neither copied by Instantiate nor left null.
	Dictionary<string, List<EventHandlerFunction>> mListeners;
	Dictionary<string, List<DataEventHandlerFunction>> mDataListeners;

	Dictionary<string, List<EventHandlerFunction>> listeners
	{
		get
		{
			if (mListeners == null) mListeners = new Dictionary<string, List<EventHandlerFunction>>();
			return mListeners;
		}
	}

	Dictionary<string, List<DataEventHandlerFunction>> dataListeners
	{
		get
		{
			if (mDataListeners == null) mDataListeners = new Dictionary<string, List<DataEventHandlerFunction>>();
			return mDataListeners;
		}
	}

	public void addEventListener(string eventName, EventHandlerFunction handler)
	{
		if (handler == null) return;
		List<EventHandlerFunction> list;
		if (!listeners.TryGetValue(eventName, out list))
		{
			list = new List<EventHandlerFunction>();
			listeners[eventName] = list;
		}
		if (!list.Contains(handler)) list.Add(handler);
	}

	public void addEventListener(string eventName, DataEventHandlerFunction handler)
	{
		if (handler == null) return;
		List<DataEventHandlerFunction> list;
		if (!dataListeners.TryGetValue(eventName, out list))
		{
			list = new List<DataEventHandlerFunction>();
			dataListeners[eventName] = list;
		}
		if (!list.Contains(handler)) list.Add(handler);
	}

	public void removeEventListener(string eventName, EventHandlerFunction handler)
	{
		List<EventHandlerFunction> list;
		if (listeners.TryGetValue(eventName, out list)) list.Remove(handler);
	}

	public void removeEventListener(string eventName, DataEventHandlerFunction handler)
	{
		List<DataEventHandlerFunction> list;
		if (dataListeners.TryGetValue(eventName, out list)) list.Remove(handler);
	}

	public void dispatch(string eventName)
	{
		dispatch(eventName, null);
	}

	/// <summary>Calls the listeners of eventName: those without data first, then those taking the event.</summary>
	public void dispatch(string eventName, object data)
	{
		List<EventHandlerFunction> list;
		if (listeners.TryGetValue(eventName, out list))
		{
			// A copy: a listener may remove itself while being called.
			foreach (EventHandlerFunction handler in list.ToArray()) handler();
		}
		List<DataEventHandlerFunction> dataList;
		if (dataListeners.TryGetValue(eventName, out dataList))
		{
			CEvent e = new CEvent();
			e.data = data;
			foreach (DataEventHandlerFunction handler in dataList.ToArray()) handler(e);
		}
	}
}
