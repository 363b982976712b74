// Stand-in for NGUI's UIEventListener: a per-object click hook that scripts subscribe to with
// UIEventListener.Get(go).onClick += handler. The host clicks a widget with UIEventListener.Click(go).
using UnityEngine;

public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);

	// Delegates are not serialized, so a clone made by Instantiate starts with no handlers (as in NGUI).
	[System.NonSerialized] public VoidDelegate onClick;

	/// <summary>The object's listener, added when it has none.</summary>
	public static UIEventListener Get(GameObject go)
	{
		UIEventListener listener = go.GetComponent<UIEventListener>();
		if (listener == null) listener = go.AddComponent<UIEventListener>();
		return listener;
	}

	/// <summary>
	/// Host entry: a click on go. As NGUI's OnClick message reaches the object's components in order,
	/// the object's UIToggle (part of the prefab, ahead of the listener added at run time) flips first,
	/// then the listener's onClick runs.
	/// </summary>
	public static void Click(GameObject go)
	{
		if (go == null) return;
		UIToggle toggle = go.GetComponent<UIToggle>();
		if (toggle != null && toggle.enabled) toggle.value = !toggle.value;
		UIEventListener listener = go.GetComponent<UIEventListener>();
		if (listener != null && listener.onClick != null) listener.onClick(go);
	}
}
