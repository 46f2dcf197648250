/// <summary>
/// Additive numbers the skills test in their add1/add2 slots. Each is the number of the class
/// that does the work: Skill and StageSkill hand DAMAGE_UP to Additive57, DRAIN to Additive39,
/// and FORM_ADDITIVE56/66/139/140 to Additive56, Additive66, Additive139 and Additive140.
/// </summary>
public class FormAdditive
{
	public const int DRAIN = 39;
	public const int FORM_ADDITIVE56 = 56;
	public const int DAMAGE_UP = 57;
	public const int FORM_ADDITIVE66 = 66;
	public const int FORM_ADDITIVE139 = 139;
	public const int FORM_ADDITIVE140 = 140;
}
