/*
 * Fills one battle-history row from a ClsHistoryData with the opponent nick, a win or lose marker
 * and how long ago the battle was. It keeps the data so the revenge button can pass it to
 * Colosseum.GoBattleRevenge.
 */
using UnityEngine;

namespace BELLETO
{
	public class ClsHistorySlot : MonoBehaviour
	{
		public UILabel 			txtName;
		public GameObject		markWin;
		public GameObject		markLose;
		public GameObject		_revengebtn;
		public UILabel			txtDate;
		public UILabel			txtChange_bp;
		private int 			userNo;
		
		public Colosseum main;

		private ClsHistoryData _data;
		public void SetData(ClsHistoryData data)
		{
			_data = data;
			txtName.text = data.nick;
			
			// Only result 0 counts as a win. Any other value shows the lose marker.
			if (data.result == 0)
			{
				markWin.SetActive(true);
				markLose.SetActive(false);
			}
			else
			{
				markWin.SetActive(false);
				markLose.SetActive(true);
			}
			
			// Elapsed seconds since the battle: 5400 gives hour 1, min 30, day 0, while 93780
			// gives day 1, so only the day text is shown.
			int sec = GameInfo.Instance.GetCurrentUnixTime() - data.date;
			int min = (sec % 3600) / 60;
			int hour = sec / 3600;
			int day = hour / 24;
			
			if(day > 0)
			{
				txtDate.text = DataString.Get("UI_BEFORE_DAY" , "<>DAY<>" , day );
			}
			else
			{
				txtDate.text =  DataString.Get("UI_BEFORE_H_M" , "<>H<>" , hour , "<>M<>" , min );
			}
		}
		
		public void OnClickRevenge()
		{
			main.GoBattleRevenge(_data);
		}
	}
}
