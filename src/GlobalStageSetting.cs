/// <summary>
/// Lazily created singleton remembering the chosen stage; SetStage also copies its AP cost into
/// GlobalPlacement.needAp, while the other accessors load stage 10101 directly.
/// </summary>
public class GlobalStageSetting
{
	public static GlobalStageSetting Instance ()
	{
		if (_this == null) {
			_this = new GlobalStageSetting ();
		}
		return _this;
	}
	private static GlobalStageSetting _this;
	private DataFormStage _stage;
	private GlobalStageSetting ()
	{
	}
	public void SetStage (DataFormStage item)
	{
		_stage = item;
		GlobalPlacement.Instance ().needAp = _stage.stageAp;
	}
	public void MakeStage4AT ()
	{
		// Unlike SetStage, this leaves needAp untouched.
		_stage = GameData.Instance.mStages.GetStage (10101);
	}
	public DataFormStage GetStage ()
	{
		return _stage;
	}
	public DataFormStage GetClsStage ()
	{
		return GameData.Instance.mStages.GetStage (10101);
	}
}
