/// <summary>
/// Codes BattleCore compares with: the nightmare field type (4, the field type for which the
/// battle uses no passive items and no LP, see Presetter and IActor) and the login types of
/// the user record, the same codes as MetaData.LOGIN_TYPE_GAMECENTER and LOGIN_TYPE_GOOGLE.
/// </summary>
public class Constant
{
	public class FIELD_TYPE
	{
		public const int NIGHTMARE = 4;
	}

	public enum LOGIN_TYPE
	{
		GOOGLE = MetaData.LOGIN_TYPE_GOOGLE,
		IOS = MetaData.LOGIN_TYPE_GAMECENTER,
	}
}
