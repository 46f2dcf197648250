/*
 * Sets up a village shop button: on Start it lights point markers from the rareMerBuyStar count
 * and shows voucher icons, with counts, for two owned items. A click forwards methodName to the
 * Villiage object.
 */
using UnityEngine;

public class VilliageMerBtn : MonoBehaviour
{
	public Villiage main;

	public string methodName;
	public GameObject markCoupone;

	public GameObject[]	points = new GameObject[5];
	public GameObject	_starVoucherObj;
	public GameObject	_goldVoucherObj;
	
	public UILabel		_labelStarVoucher;
	public UILabel		_labelGoldVoucher;
	
	private void Start()
	{
		// The remainder keeps the lit count between 0 and points.Length - 1. For example, a count
		// of 7 with 5 points lights 2 markers, and an exact multiple of 5 lights none.
		int startPoint = GameInfo.Instance.mUserInfo.mAchieve.rareMerBuyStar % points.Length;
		
		for (int i = 0, point = points.Length; i < point; i++)
		{
			points[i].SetActive(i < startPoint);
		}
		
		ItemInfo star = null;
		ItemInfo gold = null;
		
		star = GameInfo.Instance.mUserInfo.GetItemByItemInfoNo( 10701 );
		gold = GameInfo.Instance.mUserInfo.GetItemByItemInfoNo( 10702 );
		
		if ( gold != null )
		{
			int _count = gold.mCount;
			
			// The voucher objects are only ever switched on here, so a missing item or a zero
			// count leaves them in whatever state the scene gave them.
			if ( _count > 0 )
			{
				_starVoucherObj.gameObject.SetActive( true );
				
				// "X" 표시가 쉽지 않아서   0 혹은 1 일때는 그냥 지운다.
				if ( _count >  1 )
				{
					_labelStarVoucher.text = "X" + _count;
				}
				else
				{
					_labelStarVoucher.text = " ";
				}
			}//if ( _count > 0 )
		}//if ( gold != null )
		
		if ( star != null )
		{
			int _count = star.mCount;
			
			if ( _count > 0 )
			{
				_goldVoucherObj.gameObject.SetActive( true );
				
				// "X" 표시가 쉽지 않아서   0 혹은 1 일때는 그냥 지운다.
				if ( _count >  1 )
				{
					_labelGoldVoucher.text = "X" + _count;
				}
				else
				{
					_labelGoldVoucher.text = " ";
				}
			}//if ( _count > 0 )
		}//if ( star != null )
	}
	
	void OnClick()
	{
		// SendMessage runs the method named methodName on the components of main's GameObject.
		main.gameObject.SendMessage( methodName );
	}
}
