namespace bririlin.unity.m3d4.util
{
	/// <summary>A touch point of the camera drag; the race only keeps one ready.</summary>
	public class FastVector
	{
	}
}
