// Stand-in for Android Native's AndroidMessage: a native message dialog with an OK button. Here its
// title and message go to the log; it stays until destroyed, or closed by its OK button (a click on its
// child "OK") or by the host with Close().
using UnityEngine;

public class AndroidMessage : MonoBehaviour
{
	public static AndroidMessage Create(string title, string message)
	{
		AndroidMessage dialog = new GameObject("AndroidMessage").AddComponent<AndroidMessage>();
		Debug.Log("AndroidMessage: " + title + " - " + message);
		GameObject ok = new GameObject("OK");
		ok.transform.parent = dialog.transform;
		UIEventListener.Get(ok).onClick += go => dialog.Close();
		return dialog;
	}

	/// <summary>Host entry: the user presses OK; the dialog goes away.</summary>
	public void Close()
	{
		Destroy(gameObject);
	}
}
