using UnityEngine;

/// <summary>
/// Base for a behaviour with one instance in the scene. Instance finds it on first use and keeps it.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T instance;

	public static T Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType<T>();
			}
			return instance;
		}
	}
}
