namespace form
{
	/// <summary>The ranking board of the race; the race makes one ahead of time.</summary>
	public class RankForm
	{
	}
}
