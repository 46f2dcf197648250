using UnityEngine;

namespace BELLETO
{
	/// <summary>
	/// One past match against another user; result and deckType use the codes noted beside each
	/// field.
	/// </summary>
	public class ClsHistoryData
	{
		public int userNo = 0; //상대유저 UID
		public int change_bp = 0; //변한 전투력
		public string nick = null; //닉네임
		public int result = 0; // 대전결과 (0 : 승, 1 : 무, 2 : 패)
		public int date = 0; //대전시간
		public int deckType = 0; // (0:나에게도전 / 1:내가도전 )
		public int revenge = 0; //복수여부
	}
}
