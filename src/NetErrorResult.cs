using UnityEngine;

/// <summary>
/// A failed game request: the request itself (so NetErrorManager can send it again to the same
/// url) and the error text.
/// </summary>
public class NetErrorResult
{
	public string input;
	public string error;
	public GameObject reciver;
	public string method;
	public string errorMethod;
	public bool autoError;
	public string url;

	public NetErrorResult(string input, string error, GameObject reciver, string method, string errorMethod, bool autoError, string url)
	{
		this.input = input;
		this.error = error;
		this.reciver = reciver;
		this.method = method;
		this.errorMethod = errorMethod;
		this.autoError = autoError;
		this.url = url;
	}
}
