using UnityEngine;
using System.Collections;

/// <summary>
/// On the WebServerManager/WebServerManagerInstance prefab: AsyncProcess runs the request delegate, which
/// sends a packet with Send, waits for the server's answer, hands it to the answer delegate and then
/// removes its object. A request that fails is answered with code -1 and the error.
/// </summary>
public class WebServerManagerInstance : MonoBehaviour
{
	public delegate void RequstDelegate();
	public delegate void AnswerDelegate(object obj);

	private const string URL_CHECK_VERSION = "http://203.0.113.10/tarak/version";

	private WWW _www;

	public void Send(Protocol.ToServer.CheckVersion checkVersion)
	{
		_www = new WWW(URL_CHECK_VERSION, checkVersion.GetBytes());
	}

	public void AsyncProcess(RequstDelegate requestDelegate, AnswerDelegate answerDelegate)
	{
		requestDelegate();
		StartCoroutine(WaitForAnswer(answerDelegate));
	}

	IEnumerator WaitForAnswer(AnswerDelegate answerDelegate)
	{
		yield return _www;
		Protocol.ToClient.CheckVersion answer;
		if (_www.error == null)
		{
			answer = Protocol.ToClient.CheckVersion.Parse(_www.text);
		}
		else
		{
			answer = new Protocol.ToClient.CheckVersion();
			answer.responseCode = -1;
			answer.responseMessage = _www.error;
		}
		answerDelegate(answer);
		Destroy(gameObject);
	}
}
