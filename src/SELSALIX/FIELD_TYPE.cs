namespace SELSALIX
{
	/// <summary>
	/// The same codes as the field map names them: the special field, the gem field (the devil
	/// field, recharged at the gem cost) and the theme field (the countable one). Values follow
	/// FieldTypeConstDefine (guesses).
	/// </summary>
	public enum FIELD_TYPE
	{
		SPECIAL = FieldTypeConstDefine.FIELD_SPECIAL,
		GEM = FieldTypeConstDefine.FIELD_DEVIL,
		THEME = FieldTypeConstDefine.FIELD_Countable,
	}
}
