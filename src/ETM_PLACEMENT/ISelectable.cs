namespace ETM_PLACEMENT
{
	/// <summary>
	/// Something on the placement screen the player can pick up and drop on a target
	/// (ClickManager): a field cell or a slot of the list.
	/// </summary>
	public interface ISelectable
	{
		/// <summary>The selection has moved elsewhere: the mark goes.</summary>
		void UnSelected();
		ClickManager.SELECT_TYPE GetSelType();
		/// <summary>This one was dropped on a target (or taken back from it).</summary>
		void OnClicked2Target();
	}
}
