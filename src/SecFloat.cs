using UnityEngine;

/// <summary>
/// Float held with its bits XORed with one process-wide key, so the raw field never equals the
/// stored value; the float counterpart of SecInt.
/// </summary>
public class SecFloat {
	
	private static int mKey = -1;
	
	// 최초 1번만 실행해두면 알아서 Key 지정해줌.
	public static void MakeDefault(){
		if( mKey >= 0){
			return;
		}
		
		mKey	= (int)(Random.value * 2147483647);
	}
	
	
	
	private int mValue;
	
	
	
	public SecFloat()
	{
		mValue	= System.BitConverter.SingleToInt32Bits(0.0f) ^ mKey;
	}
	
	public SecFloat(float var)
	{
		mValue	= System.BitConverter.SingleToInt32Bits(var) ^ mKey;
	}
	
	
	public static implicit operator SecFloat(float f) {
		return new SecFloat(f);
	}
	
	public static implicit operator float(SecFloat sf) {
		return System.BitConverter.Int32BitsToSingle(sf.mValue ^ mKey);
	}
	
}
