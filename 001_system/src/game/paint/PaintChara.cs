namespace game.paint
{
	/// <summary>The person drawn in a car, or nobody.</summary>
	public class PaintChara
	{
		public data.Character chara_;

		public PaintChara()
		{
		}

		public PaintChara(data.Character chara, int body, int a, int b, int c)
		{
			chara_ = chara;
		}
	}
}
