using System;
using LitJson;

/// <summary>
/// A server reply as the connectors hand it to the receiver's result method: the decrypted text,
/// its parsed JSON, and how long the round trip took.
/// </summary>
public class Result
{
	/// <summary>The decrypted reply text.</summary>
	public string data;

	/// <summary>The reply parsed as JSON; null when the reply is empty (a chat timeout).</summary>
	public JsonData output;

	/// <summary>Round trip in milliseconds; -1 marks a timeout or a failed chat request.</summary>
	public int responseTime;

	/// <summary>
	/// deltaTicks is the elapsed DateTime ticks of the request, or -1 when there is no reply.
	/// A reply that is not JSON throws here, so the connector's catch turns it into a net error.
	/// </summary>
	public Result(string data, long deltaTicks)
	{
		this.data = data;
		this.responseTime = deltaTicks < 0 ? -1 : (int)(deltaTicks / TimeSpan.TicksPerMillisecond);
		if (!string.IsNullOrEmpty(data))
		{
			this.output = JsonMapper.ToObject(data);
		}
	}
}
