namespace SELSALIX
{
	/// <summary>
	/// The reply status of a successful request, as the field slots compare it ("200, live").
	/// </summary>
	public class LocalServer
	{
		public const int SUCCESS = 200;
	}
}
