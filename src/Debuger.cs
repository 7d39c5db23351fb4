using UnityEngine;

/// <summary>
/// The log of the network helpers.
/// </summary>
public class Debuger
{
	public static void Log(string message)
	{
		Debug.Log(message);
	}
}
