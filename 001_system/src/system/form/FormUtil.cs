using bririlin.unity.ui;

namespace system.form
{
	/// <summary>Drawing pieces the system screens share.</summary>
	public static class FormUtil
	{
		/// <summary>A medal count in the medal number image, placed by its anchor.</summary>
		public static void DrawNumMedal(Graphics g, int x, int y, int value, int anchor)
		{
			main.AppData.GetInstance().DrawNumImage(g, 92, value, x, y, 0, anchor);
		}
	}
}
