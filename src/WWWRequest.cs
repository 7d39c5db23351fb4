/*
 * Sends a WWW request as a coroutine and polls it once per frame until it is done, reports an
 * error, or 10 seconds of frame time pass. The callback then gets the WWW on success, or null on
 * error or timeout.
 */
using System.Collections;

public class WWWRequest
{
    public enum ReturnType { Faild = -1, Error , Success }

    const float _timeout = 10f;

    public delegate void WWWCallback(UnityEngine.WWW www);

    public static IEnumerator RequestUrl(string connectUrl, UnityEngine.WWWForm addingForm, Hashtable header, WWWCallback wwwCallback = null)
    {
        UnityEngine.WWW www;

        // Set web request -----
        if (addingForm != null)
        {
            // With a header table, the form's raw bytes are posted with those headers. Otherwise
            // the form supplies its own headers, and with no form the request is a GET.
            if (header != null){
                www = new UnityEngine.WWW(connectUrl, addingForm.data, header);
            }
            else
            {
                www = new UnityEngine.WWW(connectUrl, addingForm);
            }
        }
        else
        {
            www = new UnityEngine.WWW(connectUrl);
        }

        float progressTime = 0f;

        // Wait for HTTP Request -----
        while (!www.isDone && www.error == null && progressTime < _timeout)
        {
            // Time.deltaTime is summed per frame, so the timeout follows scaled game time rather
            // than wall-clock time.
            progressTime += UnityEngine.Time.deltaTime;
            yield return 0;
        }

        // Check HTTP Result -----
        if (www.error != null)
        {
            Debuger.Log(www.error);
            if (wwwCallback != null)
                wwwCallback(null);
        }
        else if (progressTime >= _timeout)
        {
            Debuger.Log("Request time out : " + progressTime);
            if (wwwCallback != null)
                wwwCallback(null);
        }
        else
        {
            Debuger.Log("Request success time : " + progressTime + " ( " + www.size + " )");
            if (wwwCallback != null)
                wwwCallback(www);
        }
    }
}
