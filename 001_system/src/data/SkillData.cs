namespace data
{
	public class SkillData : TableData
	{
		public int type_;
		/// <summary>Bits of the characters who can learn it.</summary>
		public long learners_;
		public bool debug_;
	}
}
