/*
 * Debug screen that touches InternetChecker on start and draws a button. The button spawns a
 * WebServerManagerInstance prefab from Resources and runs a version check through it.
 */
using UnityEngine;

public class server : MonoBehaviour
{
    // Use this for initialization
    void Start ()
    {
        InternetChecker.Instance();
    }
	
    void Update ()
    {

    }

    void OnGUI()
    {
        if (GUI.Button(new Rect(0f, 0f, 100f, 50f), "version check"))
        {
            // Test code for version check.
            GameObject server = Instantiate(Resources.Load("WebServerManager/WebServerManagerInstance")) as GameObject;
            WebServerManagerInstance manager = server.GetComponent<WebServerManagerInstance>();

            // The request delegate builds and sends the CheckVersion message. The answer delegate
            // casts the reply and logs success when responseCode is 0, or the code and message
            // otherwise.
            WebServerManagerInstance.RequstDelegate requestDelegate = delegate()
            {
                Protocol.ToServer.CheckVersion checkVersion = new Protocol.ToServer.CheckVersion();
                manager.Send(checkVersion);
            };

            WebServerManagerInstance.AnswerDelegate answerDelegate = delegate(object obj)
            {
                Protocol.ToClient.CheckVersion checkVersion = obj as Protocol.ToClient.CheckVersion;

                if (checkVersion.responseCode == 0)
                    Debug.Log("Success");
                else
                    Debug.Log("Failed : " + checkVersion.responseCode + " " + checkVersion.responseMessage);
            };

            // The manager receives both delegates and runs the request and its answer handling
            // through AsyncProcess.
            manager.AsyncProcess(requestDelegate, answerDelegate);
        }
    }
}
