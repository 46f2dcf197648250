/*
 * Sends one encrypted chat request per Query call and hands the answer back to a receiver object.
 * Query is a coroutine: it AES-encrypts the input with the value given to Key, posts it to the
 * address given to Url, and waits for the reply or a timeout. It then reports either a Result or
 * an error string to the receiver through SendMessage. Both setters must run before the first
 * Query, and Instance creates a persistent object on first use.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Security.Cryptography;
using System.Text;
using ABManager;

public class ChatConnector : MonoBehaviour
{
    private static ChatConnector _instance;

    private string _url;
	public string Url
    {
        set
        {
            this._url = value;
            Debug.Log("URL for Chat : [" + _url + "]");
        }
    }

    private string _key;
    public string Key
    {
        set
        {
            this._key = value;
        }
    }

    public static ChatConnector Instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject go = new GameObject("ChatConnector");
                _instance = go.AddComponent<ChatConnector>();
            }

            return _instance;
        }
    }

    /// <summary>
    /// A second instance removes only its own component with Destroy(this), and its GameObject
    /// stays in the scene.
    /// </summary>
    void Awake()
    {
        if (_instance == null)
        {
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Debug.LogWarning("error");
            Destroy(this);
        }
    }

	public virtual IEnumerator Query(string input, GameObject receiver, string method)
    {
        string data = string.Empty;

        // If encryption throws, data stays empty and the request below is still posted, with an
        // empty body.
        try
        {
            data = Crypto.AES_encrypt(input, this._key);
        }
        catch (Exception e)
        {
            receiver.SendMessage("connectorError", e.Message);
        }

        long start = DateTime.Now.Ticks;

        WWW www = new WWW(this._url, System.Text.Encoding.UTF8.GetBytes(data));

        int sum = GameInfo.Instance.GetCurrentUnixTime();
		// Waits at most about ten seconds by the GameInfo clock. For example, starting at 1000,
		// the loop stops at 1010 even if the download has not finished; it also ends early on
		// completion or an error.
		while (sum + 10 > GameInfo.Instance.GetCurrentUnixTime () && !www.isDone && string.IsNullOrEmpty (www.error)) {
			yield return 0;
		}
		bool isTimeOut = !www.isDone;

        // Elapsed time is in 100-nanosecond ticks and goes into a successful Result, while errors
        // and timeouts report -1 in its place.
        long delta = DateTime.Now.Ticks - start;

		if(receiver != null)
        {
            try
            {
				if (!string.IsNullOrEmpty(www.error) || isTimeOut) {
					Result res = new Result(string.Empty, -1);
					receiver.SendMessage(method, res);
				} else {
					data = Crypto.AES_decrypt(www.text, this._key);
             	   receiver.SendMessage(method, new Result(data, delta));
				}
            }
            catch (Exception e)
            {
                if(receiver != null)
                    receiver.SendMessage("connectorError", e.Message);
            }
        }
        www = null;
    }
}
