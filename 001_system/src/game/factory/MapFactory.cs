namespace game.factory
{
	/// <summary>The company's grounds: the buildings standing on them.</summary>
	public class MapFactory
	{
		public java.util.Vector buildings_ = new java.util.Vector();
	}
}
