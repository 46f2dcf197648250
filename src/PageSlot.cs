/*
 * Works as a page navigation button for the guild list. A Set method picks previous, next or list
 * mode, and a tap calls the matching GuildManager method.
 */
using UnityEngine;

public class PageSlot : MonoBehaviour 
{
	const int PREV = -1;
	const int LIST = 0;
	const int NEXT = 1;
	[HideInInspector]
	public GuildManager main;
	
	/// <summary>
	/// The flag is set around the manager call so that a tap arriving during that call is ignored.
	/// It is cleared right after, so later taps still work.
	/// </summary>
	bool _isclick = false;
	
	int _type;
	
	public void SetListPage()
	{
		_type = LIST;
	}
	
	public void SetPrevPage()
	{
		_type = PREV;
	}
	
	
	public void SetNextPage()
	{
		_type = NEXT;
	}
	
	void OnSelected( GameObject go)
	{
		if( _isclick == false)
		{
			_isclick = true;
			
			// Any value other than PREV or NEXT, including the default 0 when no Set method was
			// called, acts as list.
			if( _type == PREV)
			{
				main.OnPrevPage();
			}
			else if( _type == NEXT)
			{
				main.OnNextPage();
			}
			else
			{
				main.OnListPage();
			}
			_isclick = false;
		}
	}
}
