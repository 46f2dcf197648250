/// <summary>
/// Reply status codes the handlers compare with: 200 is success, 700 a closed session.
/// </summary>
public class NetErrorCode
{
	public const int STATUS_CODE_200 = 200;

	public const int STATUS_CODE_700 = 700;
}
