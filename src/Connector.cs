/*
 * Sends encrypted requests to the game server and the boss raid server, and returns decrypted
 * Results to receivers through SendMessage. Requests to the main address run one at a time: while
 * one is in flight, Query stores the others in a static queue. The shared coroutine starts the
 * next queued request as soon as a response arrives. Boss raid requests skip the queue and can
 * overlap. Failures go through MakeErrorResult, which either shows a message through
 * NetErrorManager or sends a NetErrorResult to the receiver's error method.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using ABManager;

public class Connector : MonoBehaviour
{
    private static Connector _instance;


	private string _url;
	public string Url{
		get{ return _url;}
		set{
			this._url = value;
            Debug.Log(_url);
		}
	}
	
	private string _url4BossRaid;
	public string Url4BossRaid {
		set{
			this._url4BossRaid = value;
			Debug.Log("URL for Boss Raid : [" + _url4BossRaid + "]");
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

	/// <summary>
	/// queryList and isLoading are static, so the queue and the busy flag are shared by every
	/// Connector.
	/// </summary>
	private static int queryCnt = 0;
	private static Queue<QueryData> queryList  = new Queue<QueryData>();

	private static bool isLoading = false;

    public static Connector Instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject go = new GameObject("Connector");
                _instance = go.AddComponent<Connector>();
            }

            return _instance;
        }
    }

    void Awake()
    {
        if (_instance == null)
        {
            DontDestroyOnLoad(gameObject);
            // The game server key is the same resource entry ChatManager gives ChatConnector.
            this._key = (string)LitJson.JsonMapper.ToObject(Resources.Load<TextAsset>("key").text)["data"]["etmServerKey"];
        }
        else
        {
            Debug.LogWarning("error");
            Destroy(this);
        }
    }

	/// <summary>
	/// Resends to whichever configured address url matches. The main address is checked first, and
	/// a url that matches neither address sends nothing.
	/// </summary>
	public void QueryByError(string input, GameObject receiver, string method, string errorMethod, bool autoError, string url) {
		if (url == this._url) {
			Query (input, receiver, method, errorMethod, autoError);
		} else if (url == this._url4BossRaid) {
			Query4BossRaid (input, receiver, method, errorMethod, autoError);
		}
	}

    /// <summary>
    /// These overloads pass an empty errorMethod, which MakeErrorResult turns into
    /// 'ShowMessageIgnore', and they turn on automatic error display.
    /// </summary>
    public void Query(string input, GameObject receiver, string method)
    {
		this.Query (input, receiver, method, string.Empty, true);
	}

	public void Query(string input, GameObject receiver, string method, string errorMethod)
	{
		this.Query (input, receiver, method, errorMethod, true);
	}

	public void Query(string input, GameObject receiver, string method, string errorMethod, bool autoError) 
	{
		// Example: while request A is loading, B and C are queued. When A's response arrives B
		// starts, and C starts only after B's response.
		if (isLoading) {
			queryList.Enqueue(new QueryData(input, receiver, method, errorMethod, autoError));
			return;
		}
		isLoading = true;
		StartCoroutine(Query(input, receiver, method, errorMethod, autoError, this._url));
	}

	public void Query4BossRaid(string input, GameObject receiver, string method) 
	{
		StartCoroutine(Query (input, receiver, method, string.Empty, true, this._url4BossRaid));
	}
	
	public void Query4BossRaid(string input, GameObject receiver, string method, string errorMethod)
	{
		this.Query4BossRaid (input, receiver, method, errorMethod, true);
	}

	public void Query4BossRaid(string input, GameObject receiver, string method, string errorMethod, bool autoError) 
	{
		StartCoroutine(Query (input, receiver, method, errorMethod, autoError, this._url4BossRaid));
	}

	private IEnumerator Query(string input, GameObject receiver, string method, string errorMethod, bool autoError, string url)
	{
		Debug.Log ("================== Query ==================");
		Debug.Log ("method:["+ method +"]");
		Debug.Log ("input:["+ input +"]");
		
		queryCnt ++;
		
		string data = string.Empty;
		
		try {
			data = Crypto.AES_encrypt(input, this._key);
		} catch (Exception e) {
			if(receiver != null)
				receiver.SendMessage("connectorError", e.Message);
		}
		
		long start = DateTime.Now.Ticks;
		
		WWW www = new WWW(url, System.Text.Encoding.UTF8.GetBytes(data));

		yield return www;

		// The next queued request starts before this response is dispatched, and it also starts
		// after a failure, so one error does not stall the queue.
		if (url == this._url) {
			isLoading = false;
			if (queryList.Count > 0) {
				QueryData qdata = queryList.Dequeue ();
				Query (qdata.input, qdata.reciver, qdata.method, qdata.errorMethod, qdata.autoError);
			}
		}

		long delta = DateTime.Now.Ticks - start;

		// Results for a receiver that is destroyed or inactive are dropped without any error
		// handling.
		if(receiver != null && receiver.activeSelf)
		{
			try
			{
				if (!string.IsNullOrEmpty(www.error)) {
					MakeErrorResult(new NetErrorResult(input, www.error, receiver, method, errorMethod, autoError, url));
				} else {
					data = Crypto.AES_decrypt(www.text, this._key);
					
					if(receiver != null)
						receiver.SendMessage(method, new Result(data, delta));
				}
			}
			catch(Exception e)
			{
				if(receiver != null)
					MakeErrorResult(new NetErrorResult(input, e.Message, receiver, method, errorMethod, autoError, url));
			}
		}
		www = null;
	}

	/// <summary>
	/// An errorMethod of 'ShowMessageIgnoreWithoutLock' ends handling here, and an empty one
	/// becomes 'ShowMessageIgnore' before it is shown or sent.
	/// </summary>
	private void MakeErrorResult(NetErrorResult res) {

		Debug.Log("net error : " + res.error + "\n" + res.input);

		if (res.errorMethod == "ShowMessageIgnoreWithoutLock") {
			return;
		}
		if (res.errorMethod == string.Empty) {
			res.errorMethod = "ShowMessageIgnore";
		}
		if (res.autoError) {
			NetErrorManager em = new NetErrorManager();
			em.ShowMessage (res, this);
		} else {
			// 상위 메소드에서 처리해야할 때
			res.reciver.SendMessage (res.errorMethod, res);
		}
	}
}
