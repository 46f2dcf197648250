namespace ETM_ACHIEVE
{
	/// <summary>
	/// The achievement table's "event" column (DataFormAchieve.eventType): 1 marks an event
	/// achievement, as the quest screen compares it (QuestSlot, Quest: eventType == 1).
	/// </summary>
	public enum EventType
	{
		EVENT = 1
	}
}
