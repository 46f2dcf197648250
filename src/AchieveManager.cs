using UnityEngine;
using LitJson;

/// <summary>
/// 업적관리자 (누적량 저장/업적달성도 확인/업적달성 활성화 처리함)
/// </summary>

public class AchieveManager {
	
	///스탯업  ///병사_보기>병사강화(1회 강화시)
	public int statUp = 0;

	///////구매(희귀)////////
	///희귀 병사(특A, S급) 구매 이용 횟수(별)	////병사_상점>병사뽑기(바로영입)
	public int rareMerBuyStar = 0;
	///희귀 병사(특A, S급) 구매 이용 횟수(쿠폰)	///병사_상점>병사뽑기(바로영입)	
	public int rareMerBuyCoupone = 0;

	///////구매(일반)////////
	///일반 병사(E, D, C, B, A급) 구매 이용 횟수(골드)		///병사_상점>병사뽑기(바로영입)
	public int normalMerBuyGold = 0;
	///일반 병사(E, D, C, B, A급) 구매 이용 횟수(쿠폰)		///병사_상점>병사뽑기(바로영입)
	public int normalMerBuyCoupone = 0;

	///처치///
	///전투에서 몬스터 처치 횟수	///전투_전트
	public int monKill = 0;
	///전투 승리 후 몬스터 포획 횟수 ///전투_전투 승리 후
	public int monCapture = 0;

	///환생/진화///
	///병사의 육성을 되돌린 횟수 ///병사_보기>병사환생
	public int merRebirth = 0;
	///병사의 영혼을 불사른 횟수 ///병사_보기>병사불사르기
	public int merFire = 0;
	///병사를 진화시킨 횟수 ///병사_보기>병사진화
	public int merEvo = 0;

	//아이템//
	///아이템 판매 완료 횟수		///가방(아이템판매클릭시)
	public int itemSell = 0;
	///아이템 구매 횟수		///상점>아이템 구매
	public int itemBuy = 0;

	///선물 보낸횟수 ///Home>선물하기(이웃_동료/포획물_선물하기 클릭시)
	public int giftSend = 0;
	///수집 element///Home>동료이용 (Home_동료용병카드/Village_동료용병카드 모두 계산)
	public int friendMerUse = 0;
	
	///길드///
	///길드 전투 승리 횟수 ///길드전_전투
	public int clsWin=0;
	///길드 전투 패배 횟수 
	public int clsLose=0; 
	///길드 전투 참여 횟수 
	public int clsCnt=0;
	///불타는 길드 참여 횟수 
	public int burningCnt=0;
	
	//리임벌 보스레이드
	///보스 레이드 참여 횟수////---//길드>유저현황
	public int bossRaidBattle=0;
	
	//문명
	///전투횟수 
	public int battleCnt = 0;
	///전투패배 횟수 
	public int battleLose = 0;
	///ap회복 횟수 
	public int apRecovery = 0;
	///별구매(상하일반 구분) 
	public int starBuy=0;
}
