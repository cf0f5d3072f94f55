namespace game
{
	/// <summary>The crowd's cheer over a car; the race keeps a list of them.</summary>
	public class AttentionEffect
	{
	}

	/// <summary>A treasure box on the course; the race keeps a list of them.</summary>
	public class CasketBox
	{
	}

	/// <summary>An event held back for a while; the race makes one ahead of time.</summary>
	public class DelayEvent
	{
	}
}
