/*
 * At Awake, collects up to six active LocationForm children in transform order and gives each one
 * this group's index and the shared BattlePlacement.
 */
using UnityEngine;

namespace ETM_PLACEMENT
{
	public class LocGroupForm : MonoBehaviour 
	{
		public int	groupIndex;
		public BattlePlacement	main;
		public LocationForm readerLoc;
		
		/// <summary>
		/// Fixed at six entries; slots past the active child count stay null.
		/// </summary>
		[HideInInspector]
		LocationForm[]	_childs = new LocationForm[6];
	
		public LocationForm[] childs
		{
			get
			{
				return _childs;
			}
		}
		
		void Awake()
		{
			int count = 0;
			foreach(Transform t in transform)
			{
				LocationForm loc = t.gameObject.GetComponent<LocationForm>();
				if(loc != null && loc.gameObject.activeSelf)
				{
					_childs[count] = loc;
					loc.groupIndex = groupIndex;
					count++;
					
					loc.main = main;
				}
			}
		}
	}
	
}
