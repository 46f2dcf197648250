namespace AddIn
{
	/// <summary>
	/// Empty class; it has no members besides its constructor.
	/// </summary>
	internal class CTapJoy
	{
	
		public CTapJoy() {
		} // CTapJoy

	} // CTapJoy

} // AddIn
