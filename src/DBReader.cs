using UnityEngine;

/// <summary>
/// DB 조작 및 파싱 리더로 Generic으로 데이터를 받을 수 있도록 하였다.
/// </summary>
public abstract class DBReader <T>: IDBReader {
	public delegate void completeHandler();
	public event completeHandler onComplete;

	protected T mData;
	
	public DBReader(T data)
	{
		mData = data;
	}

	protected void CompleteLoad()
	{
		if (onComplete == null)
			return;

		onComplete();
	}

	public abstract bool Read(ABManager.AssetLoader loader);
}
