/*
 * Groups the fields sharing one world number; AddField appends each field and marks the world
 * opened once any added field passes the user's IsOpenField check.
 */
using System.Collections.Generic;

namespace	SELSALIX
{
	public class FieldWorldData
	{
		public bool							isOpend;
		public int							worldNo;
		public bool							isSpecialField;
		public bool							isWorldStory;
		public List< DataFormField >		fields = new List<DataFormField>();

		public void AddField( DataFormField f )
		{
			fields.Add( f );
			
			if( !isOpend )
			{
				if( GameInfo.Instance.mUserInfo.mField.IsOpenField( f ) )
				{
					isOpend = true;
				}
			}
		}
	}
}
