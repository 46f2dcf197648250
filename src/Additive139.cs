/// <summary>
/// Skill slot helper (FormAdditive.FORM_ADDITIVE139): the skill lands a critical hit with rate
/// percent chance. In the pattern of Additive56.
/// </summary>
public class Additive139
{
	public Additive139()
	{
	}

	public static bool ModifyCri(IActor attacker, int rate, bool cri)
	{
		// A roll that was already critical stays critical.
		if (cri)
			return true;
		return UnityEngine.Random.value < (float)rate * 0.01f;
	}
}
