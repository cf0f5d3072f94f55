using bririlin.unity.ui;

namespace main
{
	/// <summary>The resource sets (blank art); resRace_, resLottery_ and resSociety_ are made when their screens first need them.</summary>
	public partial class AppData
	{
		public ResourceManager resCom_ = new ResourceManager("com.inf");
		public ResourceManager resGame_ = new ResourceManager("game.inf");
		public ResourceManager resBilling_ = new ResourceManager("billing.inf");
		public ResourceManager resBody_ = new ResourceManager("body.inf");
		public ResourceManager resHead_ = new ResourceManager("head.inf");
		public ResourceManager resVehicle_ = new ResourceManager("vehicle.inf");
		public ResourceManager resRace_;
		public ResourceManager resLottery_;
		public ResourceManager resSociety_;
		public Image[] imgCarLamp_ = new Image[8];
		public Image[] imgBreakeLamp_ = new Image[8];
	}
}
