using UnityEngine;

/// <summary>
/// A game request waiting in Connector's queue while another one is on the way.
/// </summary>
public class QueryData
{
	public string input;
	public GameObject reciver;
	public string method;
	public string errorMethod;
	public bool autoError;

	public QueryData(string input, GameObject reciver, string method, string errorMethod, bool autoError)
	{
		this.input = input;
		this.reciver = reciver;
		this.method = method;
		this.errorMethod = errorMethod;
		this.autoError = autoError;
	}
}
