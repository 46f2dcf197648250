/*
 * Plain holder for a book group reward item and whether it was received.
 */
using UnityEngine;

public class DataFormMonBook
{
	public int groupInfoNo;
	public int rewardInfoNo;
	public int itemInfoNo;
	public int itemCnt;

	public bool isRecivedItem;	// #76173 2015-07-09
}
