using UnityEngine;

public class Logger : MonoBehaviour {
	
	public static void	Log(string text)
	{
#if DEBUG
		Debug.Log(text);
#endif
	}

	public static void  LogWarning(string text)
	{
		Debug.LogWarning(text);
	}

	public static void  LogError(string text)
	{
		Debug.LogError(text);
	}

}
