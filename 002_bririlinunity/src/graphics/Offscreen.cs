namespace bririlin.unity.graphics
{
	/// <summary>A drawing buffer of the screen's size that a form draws into once and copies from while nothing moves.</summary>
	public class Offscreen
	{
	}
}
