/// <summary>
/// A data table that can be emptied before it is read again.
/// </summary>
public interface IZenreroData {
	void Format();
}
