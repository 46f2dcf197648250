namespace ETM_FRIEND
{
	/// <summary>
	/// Reply statuses of the friend commands.
	/// </summary>
	public enum ResCode
	{
		Ok = 200,
		/// <summary>GUESS: the first command-specific status (402) the other commands use; the server's own daily limit on deletes.</summary>
		OverLimitAPI = 402,
		/// <summary>405: the status the other slot extensions (mercenary slots 430, item slots) answer when no more slots can be bought.</summary>
		OverLimitSlot = 405,
	}
}
