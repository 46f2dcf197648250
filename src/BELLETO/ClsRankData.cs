/*
 * Holds one ranking entry as public fields, each starting at zero or null.
 */
using UnityEngine;

namespace BELLETO
{
	public class ClsRankData
	{
		public int rank = 0;
		public int userNo = 0;
		public int heroInfoNo = 0;
		public string nick = null;
		public int battlePoint = 0;
		public int limitBreakCnt = 0;
		public int group = 0;
	}
}
