using game.map;

namespace game
{
	/// <summary>
	/// The crowd in the stands along the straights (a seat every 10 units of straight): a player's
	/// car racing past a stand wins the crowd's attention, twice as fast for the car the camera
	/// follows.
	/// </summary>
	public class AudienceManager
	{
		private const int SEAT_SPACE = 10;
		private const int CHEER_FRAMES = 20;
		private static AudienceManager instance_;

		public int seatMax_;
		private Map map_;
		private int frame_;

		public static AudienceManager GetInstance()
		{
			if (instance_ == null) {
				instance_ = new AudienceManager();
			}
			return instance_;
		}

		public void Create(Map map)
		{
			map_ = map;
			frame_ = 0;
			seatMax_ = 0;
			foreach (CheckPoint cp in map.checkPoints_) {
				if (!cp.IsCorner()) {
					seatMax_ += (int)(cp.dist_ / SEAT_SPACE);
				}
			}
		}

		public void Update()
		{
			frame_++;
		}

		public void Attention(Human h, bool isFocus)
		{
			if (frame_ % CHEER_FRAMES != 0 || map_.checkPoints_[map_.GetCheckPointIndex(map_.GetLapDistance(h.movingTotalPosition_))].IsCorner()) {
				return;
			}
			h.attentionAdd_ += isFocus ? 2 : 1;
			if (h.attentionFrame_ == 0) {
				h.attentionFrame_ = 1;
			}
		}
	}
}
