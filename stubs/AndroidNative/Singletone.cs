// Stand-in for Android Native's Singletone<T>: the one service object of type T, made on first use
// on its own GameObject that survives level loads, and made again once it has been destroyed.
using UnityEngine;

public static class Singletone<T> where T : MonoBehaviour
{
	static T kept;

	public static T instance
	{
		get
		{
			// Unity's == null: true as well once the kept object has been destroyed.
			if ((MonoBehaviour)kept == null)
			{
				GameObject go = new GameObject(typeof(T).Name);
				kept = go.AddComponent<T>();
				UnityEngine.Object.DontDestroyOnLoad(go);
			}
			return kept;
		}
	}
}
