/*
 * Keeps an int XORed with one random key shared by every instance. The implicit conversions apply
 * the same XOR, so values read back correctly only if MakeDefault ran before they were stored.
 */
using UnityEngine;

public class SecInt {
	
	private static int mKey = -1;
	
	// 최초 1번만 실행해두면 알아서 Key 지정해줌.
	public static void MakeDefault(){
		if( mKey >= 0){
			return;
		}
		
		mKey	= (int)(Random.value * 2147483647);
	}
	
	
	
	private int mValue;
	
	
	
	public SecInt()
	{
		mValue	= 0 ^ mKey;
	}
	
	public SecInt(int var)
	{
		mValue	= var ^ mKey;
	}
	
	
	public static implicit operator SecInt(int i) {
		return new SecInt(i);
	}
	
	public static implicit operator int(SecInt si) {
		return si.mValue ^ mKey;
	}
	
}
