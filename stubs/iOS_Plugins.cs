// Stand-in for the native store plug-in (in-app purchase bridge). The store here always answers
// unpaid: on the next frame In_App_FailedDelegate(id) goes to the active objects that have it.
// Only a test's own call (AnswerPaidOnce) makes the next purchase answer paid.
using System.Collections.Generic;
using UnityEngine;

public class iOS_Plugins : MonoBehaviour
{
	static bool answerPaid;
	readonly Queue<string> pending = new Queue<string>();

	/// <summary>For a test only: the next purchase answers In_App_CompleteDelegate.</summary>
	public static void AnswerPaidOnce() { answerPaid = true; }

	public static void BuyProduct(string productId)
	{
		GameObject store = GameObject.Find("iOS_Plugins");
		if (store == null)
		{
			store = new GameObject("iOS_Plugins");
			store.AddComponent<iOS_Plugins>();
			DontDestroyOnLoad(store);
		}
		store.GetComponent<iOS_Plugins>().pending.Enqueue((answerPaid ? "In_App_CompleteDelegate\t" : "In_App_FailedDelegate\t") + productId);
		answerPaid = false;
	}

	void Update()
	{
		while (pending.Count > 0)
		{
			string[] answer = pending.Dequeue().Split('\t');
			Debug.Log("store: " + answer[0] + " " + answer[1]);
			foreach (GameObject go in new List<GameObject>(Engine.AllObjects()))
				if (go.activeInHierarchy) go.SendMessage(answer[0], answer[1], SendMessageOptions.DontRequireReceiver);
		}
	}
}
