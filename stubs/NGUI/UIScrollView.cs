// Stand-in for NGUI's UIScrollView (a draggable list view) and UIDragScrollView (the component
// that forwards drags on a list item to its scroll view). Nothing is dragged here.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	/// <summary>Moves the content back to its start; no drag has moved it, so nothing changes.</summary>
	public void ResetPosition()
	{
	}

	/// <summary>A press on the view (NGUI stops its momentum); nothing moves here.</summary>
	public void Press(bool pressed)
	{
	}
}

public class UIDragScrollView : MonoBehaviour
{
	public UIScrollView scrollView;
}
