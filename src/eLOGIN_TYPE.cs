/// <summary>
/// Login kinds, as UserInfo.login_type holds them: the codes of MetaData.LOGIN_TYPE_*.
/// </summary>
public class eLOGIN_TYPE
{
	public const int GOOGLE = MetaData.LOGIN_TYPE_GOOGLE;
}
