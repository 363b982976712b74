// Stand-in for Android Native's AndroidMessage: a native message dialog with an OK button. Here its
// title and message go to the log; it stays until destroyed (or closed by the host with Close()).
using UnityEngine;

public class AndroidMessage : MonoBehaviour
{
	public static AndroidMessage Create(string title, string message)
	{
		AndroidMessage dialog = new GameObject("AndroidMessage").AddComponent<AndroidMessage>();
		Debug.Log("AndroidMessage: " + title + " - " + message);
		return dialog;
	}

	/// <summary>Host entry: the user presses OK; the dialog goes away.</summary>
	public void Close()
	{
		Destroy(gameObject);
	}
}
