namespace Welririx.Resources
{
	/// <summary>
	/// Answers what the CASS data of a CASSSetup supports.
	/// </summary>
	public class CASSHelper
	{
		private CASSSetup _cassSetup;

		public CASSHelper( CASSSetup cassSetup )
		{
			_cassSetup = cassSetup;
		}

		/// <summary>
		/// True when the setup's data holds change-of-address records.
		/// </summary>
		public bool SupportsMoveUpdates
		{
			get { return _cassSetup.Load().Tables["Move"].Rows.Count > 0; }
		}
	}
}
