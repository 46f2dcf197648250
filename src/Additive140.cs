/// <summary>
/// Skill slot helper (FormAdditive.FORM_ADDITIVE140): with rate percent chance the skill's damage
/// rises by addValue percent. In the pattern of Additive56, which does the same only against a
/// bleeding target; like Additive139 it is handed the caster and only the roll decides.
/// </summary>
public class Additive140
{
	public Additive140()
	{
	}

	public static int ModifySkillDamage(IActor attacker, int addValue, int rate, int dmg)
	{
		// Example: dmg 100 and addValue 30 give 130.
		if (UnityEngine.Random.value < (float)rate * 0.01f)
		{
			return dmg + (int)(dmg * addValue * 0.01f);
		}

		return dmg;
	}
}
