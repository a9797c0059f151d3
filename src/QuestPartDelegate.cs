/// <summary>
/// Callback given a quest's id and the id of one of its parts.
/// </summary>
public delegate void QuestPartDelegate(int questId, int partId);
