/*
 * Lazily finds and caches the scene's object of type T. Unity's == treats a destroyed object as
 * null, so a destroyed cached instance is searched for again, and a missing one logs and returns
 * null.
 */
using UnityEngine;

/// <summary>
/// シングルトン。Instanceは生きているオブジェクトを探して返す
/// </summary>
public class SingletonMonoBehaviour<T> : Token where T : Token
{
	private static T instance;

	public static T Instance
	{
		get
		{
			if (instance == null)
			{
				instance = (T)FindObjectOfType(typeof(T));
				if (instance == null)
				{
					Debug.Log(typeof(T) + " is nothing");
				}
			}
			return instance;
		}
	}
}
