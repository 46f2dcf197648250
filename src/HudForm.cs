using UnityEngine;

/// <summary>
/// The floating number shown over an actor when it is hit or healed (BattleMain.hudDamamge and
/// hudHeal); the actor writes the amount into its label.
/// </summary>
public class HudForm : MonoBehaviour
{
	public UILabel label;
}
