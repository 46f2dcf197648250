/*
 * Shows the waiting count: above zero, the ON text with the count filled in, coloured green; at
 * zero or below, the OFF text.
 */
using UnityEngine;

public class WaitButton : MonoBehaviour
{
	public int waitCount;

	public UILabel message;

    
	public void UpdateWaitCount(int cnt)
	{
		waitCount = cnt;
        if (waitCount > 0)
        {
            message.text = DataString.Get("WAIT_BUTTON_MESSAGE_ON", "<>COUNT<>", waitCount);
            message.color = Color.green;
        }
        else
        {
            message.text = DataString.Get("WAIT_BUTTON_MESSAGE_OFF");
        }
	}
}
