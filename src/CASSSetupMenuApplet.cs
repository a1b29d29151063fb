/*
 * Drives the CASS setup menu. The certify-contacts, certify-addresses and move-updates click
 * handlers each ask a shared CASSSetup object to schedule that job for the current user and show
 * CASSSetup's message. On success the handler reloads the task-log grid. The constructor creates
 * CASSSetup and a CASSHelper built around the same instance, and the helper's SupportsMoveUpdates
 * flag sets both the move-updates button's visibility and the task-log query. Run counts are named
 * state values: SaveStateValues writes them after a direct operation, the GetNumberOf methods read
 * them into a summary message, and CleanUpStateSettings clears them.
 */
namespace Welririx.Resources
{
    using System;
    using System.Data;
	using Welririx.Core;
	using Welririx.UI.Web;
	using Welririx.UI.Web.Controls;
    using System.Web.UI;

	public class CASSSetupMenuApplet : Welririx.UI.Web.ContainedVisualApplet, Welririx.Core.BatchProcessing.ITaskApplet
	{
		#region Fields

		/// <summary>
		/// State-value keys for the six run counts; SaveStateValues, the GetNumberOf methods and
		/// CleanUpStateSettings must all use these same keys.
		/// </summary>
		private const string _numberOfContacts = "NumberOfContacts";
		private const string _numberOfAddresses = "NumberOfAddresses";
		private const string _numberOfSeasonals = "NumberOfSeasonals";
		private const string _contactsUpdated = "ContactsUpdated";
		private const string _addressesUpdated = "AddressesUpdated";
		private const string _seasonalsUpdated = "SeasonalsUpdated";
		/// <summary>
		/// Control IDs on the page: the move-updates button and the task-log grid.
		/// </summary>
		private const string _moveUpdates = "btnMoveUpdates";
		private const string _grid = "gdTaskLog";
		/// <summary>
		/// Holds the CASS operations and the counts and message they leave behind; the helper below
		/// is built around this same instance.
		/// </summary>
		private CASSSetup _cassSetup;
		private CASSHelper _cassHelper;

		#endregion Fields 

		#region Constructors

		public CASSSetupMenuApplet()
		{
			if( _cassSetup == null )
			{
				_cassSetup = new CASSSetup();
			}
			if( _cassHelper == null )
			{
				// The helper gets the same CASSSetup object, so both read and change one shared
				// instance.
				_cassHelper = new CASSHelper( _cassSetup );
			}
		}

		#endregion Constructors 

		#region Public Methods

		/// <summary>
		/// After the base cleanup, clears every count key that SaveStateValues writes.
		/// </summary>
		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings();

			this.ClearStateValue( _numberOfContacts );
			this.ClearStateValue( _numberOfAddresses );
			this.ClearStateValue( _numberOfSeasonals );
			this.ClearStateValue( _contactsUpdated );
			this.ClearStateValue( _addressesUpdated );
			this.ClearStateValue( _seasonalsUpdated );
		}

		/// <summary>
		/// Sets the applet's view to the CASS setup menu page.
		/// </summary>
		public override Result InitView()
		{
			Result r = Result.Success;
			r = this.SetViewPage( this.PagePath + "/CASSSetupMenu.aspx" );
			return r;
		}

		/// <summary>
		/// This method is provided to fulfill the IChildApplet interface.  Interfaces can 'talk to' an applet.
		/// </summary>
		/// <param name="key">Keys are the 'input' data to the view.</param>
		/// <param name="id">Caller-provided ID</param>
		/// <param name="sConfig"></param>
		/// <returns>The Welririx Sucess/Fail data object is returned.</returns>
		public Welririx.Core.Result InitViewEx( object key, string id, string sConfig )
		{
			Result r = Result.Success;
			return r;
		}

		/// <summary>
		/// This method is provided to fulfill the ITaskApplet interface.  Interfaces can 'talk to' an applet.
		/// </summary>
		/// <param name="key">Keys are the 'input' data to the view.</param>
		/// <param name="id">Caller-provided ID</param>
		/// <param name="sConfig"></param>
		/// <param name="sInspectionSource"></param>
		/// <returns>The Welririx Sucess/Fail data object is returned.</returns>
		public Welririx.Core.Result InitViewEx( object key, string id, string sConfig, string sInspectionSource )
		{
			Result r = Result.Success;
			return r;
		}

		/// <summary>
		/// This OnInit phase of the applet lifecycle initializes the controls in this applet.
		/// </summary>
		protected override Welririx.Core.Result InitialLoad()
		{
			Result r = Result.Success;
			// After the base load, the move-updates button is shown only when the helper reports
			// support for move updates.
			r = base.InitialLoad();
			( ( Button )this.FindControl( _moveUpdates ) ).Visible = _cassHelper.SupportsMoveUpdates;

			// The grid is bound to an empty DataTable so it shows no rows until a refresh loads
			// the task log; if the grid is missing, this step is skipped.
			Grid g = ( Grid )this.FindControl( _grid );
			if( g != null )
				g.AddData( new DataTable() );

			return r;
		}

		/// <summary>
		/// Gets/sets the task configuration; this applet has none.
		/// </summary>
		public string TaskConfig 
		{
			get{ return string.Empty; }
			set {}
		}
		/// <summary>
		/// Returns the Task Config Page name which will be imported by the step Applet.
		/// </summary>
		public string TaskConfigPageName
		{
			get{ return string.Empty; }
		}

		public Result OnCertifyContactsClicked()
		{
			Result r = Result.Success;
			string task = "CertifyContacts";
			// Only the scheduling call is timed; CASSSetup.GetSeconds turns the elapsed span into
			// whole seconds.
			DateTime startTime = DateTime.Now;
			r=this.ScheduleCertifyContacts();
			task = "ScheduleCertifyContacs";
			DateTime endTime = DateTime.Now;
			TimeSpan elapsedTime = endTime.Subtract( startTime );
			int seconds = _cassSetup.GetSeconds( elapsedTime );
			// A failed scheduling call returns its error and leaves the grid alone; on success the
			// task-log grid is reloaded.
			if( r == Result.Success )
			{
                if (task == "CertifyContacts")
                {
                    this.GetNumberOfContacts( "Certify Contacts", seconds );
                }
                else
                {
                    this.OnRefreshClicked();
                }
			}
			return r;
		}

		public Result OnCertifyAddressesClicked()
		{
			Result r = Result.Success;
			string task = "CertifyAddresses";
			DateTime startTime = DateTime.Now;
			// Same flow as certifying contacts: time the scheduling call, then act only if it
			// succeeded.
			r=this.ScheduleCertifyAddresses();

			task = "ScheduleCertifyAddresses";
			DateTime endTime = DateTime.Now;
			TimeSpan elapsedTime = endTime.Subtract( startTime );
			int seconds = _cassSetup.GetSeconds( elapsedTime );
			if( r == Result.Success )
			{

                if (task == "CertifyAddresses")
                {
                    this.GetNumberOfAddresses( "Certify Addresses", seconds );
                }
                else
                {
                    this.OnRefreshClicked();
                }
			}
			return r;
		}

		public Result OnMoveUpdatesClicked()
		{
			Result r = Result.Success;
			string task = "MoveUpdates";
			DateTime startTime = DateTime.Now;
			// Same flow again for move updates.
			r=this.ScheduleMoveUpdates();

			task = "ScheduleMoveUpdates";
			DateTime endTime = DateTime.Now;
			TimeSpan elapsedTime = endTime.Subtract( startTime );
			int seconds = _cassSetup.GetSeconds( elapsedTime );
			if( r == Result.Success )
			{
                if (task == "MoveUpdates")
                {
                    this.GetNumberOfContacts( "Move Updates", seconds );
                }
                else
                {
                    this.OnRefreshClicked();
                }
			}
			return r;
		}

		public Result OnRefreshClicked()
		{
			Result r = Result.Success;
			// Reads the current user's CASS task log, passing the helper's move-updates flag, and
			// reloads the grid with it.
			DataTable dt = _cassSetup.GetCASSTaskLog( this.CurrentUser, _cassHelper.SupportsMoveUpdates );
			r = this.LoadGrid( _grid, dt );
			return r;
		}

		#endregion Public Methods 

		#region Private Methods

		/// <summary>
		/// Runs contact certification directly and stores the resulting counts in state, whether or
		/// not the call succeeded.
		/// </summary>
		private Result CertifyContacts()
		{
			Result r = Result.Success;
			r = _cassSetup.CertifyContacts( this.CurrentUser );
			this.SaveStateValues();
			return r;
		}

		private Result CertifyAddresses()
		{
			Result r = Result.Success;
			r = _cassSetup.CertifyAddresses( this.CurrentUser );
			this.SaveStateValues();
			return r;
		}

		/// <summary>
		/// Schedules contact certification. On success it shows CASSSetup's message. Otherwise it
		/// replaces the result with an error (code 0) that keeps the original description, so the
		/// caller does not refresh the grid.
		/// </summary>
		private Result ScheduleCertifyContacts()
		{
			Result r = Result.Success;
			r = _cassSetup.ScheduleCertifyContacts( this.CurrentUser );
            if (r == Result.Success)
                this.OpenMessageBox(_cassSetup.CassMessage);
            else
                r = new Result(0, ResultSeverity.Error, r.Description);
			return r;
		}

		/// <summary>
		/// Same schedule-then-report pattern for addresses.
		/// </summary>
		private Result ScheduleCertifyAddresses()
		{
			Result r = Result.Success;
			r = _cassSetup.ScheduleCertifyAddresses( this.CurrentUser );
            if (r == Result.Success)
                this.OpenMessageBox(_cassSetup.CassMessage);
            else
                r = new Result(0, ResultSeverity.Error, r.Description);
			return r;
		}

		private Result MoveUpdates()
		{
			Result r = Result.Success;
			r = _cassSetup.MoveUpdates( this.CurrentUser );
			this.SaveStateValues();
			return r;
		}

		/// <summary>
		/// Same schedule-then-report pattern for move updates.
		/// </summary>
		private Result ScheduleMoveUpdates()
		{
			Result r = Result.Success;
			r = _cassSetup.ScheduleMoveUpdates( this.CurrentUser );
            if (r == Result.Success)
                this.OpenMessageBox(_cassSetup.CassMessage);
            else
                r = new Result(0, ResultSeverity.Error, r.Description);
			return r;
		}

		/// <summary>
		/// Copies the six counts from CASSSetup into state so the GetNumberOf methods can read them
		/// later.
		/// </summary>
		private void SaveStateValues()
		{
			this.SaveStateValue( _numberOfContacts, _cassSetup.NumberOfContacts );
			this.SaveStateValue( _numberOfAddresses, _cassSetup.NumberOfAddresses );
			this.SaveStateValue( _numberOfSeasonals, _cassSetup.NumberOfSeasonals );
			this.SaveStateValue( _contactsUpdated, _cassSetup.ContactsUpdated );
			this.SaveStateValue( _addressesUpdated, _cassSetup.AddressesUpdated );
			this.SaveStateValue( _seasonalsUpdated, _cassSetup.SeasonalsUpdated );
		}

		/// <summary>
		/// Builds a summary from stored counts. Each value must be in state as an int, or the
		/// unboxing casts throw. Example: task "Certify Contacts" at 12 seconds gives the first
		/// line "Contacts are successfully certified in 12 seconds." then a blank line and one
		/// count line each for contacts and seasonals.
		/// </summary>
		private void GetNumberOfContacts(string task, int seconds)
		{
			string openMessage = "";
			int contacts = ( int )this.GetStateValue( _numberOfContacts );
			int seasonals = ( int )this.GetStateValue( _numberOfSeasonals );
			int contactsUpdated = ( int )this.GetStateValue( _contactsUpdated );
			int seasonalsUpdated = ( int )this.GetStateValue( _seasonalsUpdated );

			if( task == "Certify Contacts" )
				openMessage = "Contacts are successfully certified in " + seconds + " seconds." + System.Environment.NewLine +
					System.Environment.NewLine + "Contact addresses: " + contacts + " validated, " + contactsUpdated + " certified." +
					System.Environment.NewLine + "Seasonal addresses: " + seasonals + " validated, " + seasonalsUpdated + " certified.";
			else
				if( task == "Move Updates" )
					openMessage = "Move Updates is complete in " + seconds + " seconds.";

			// A task other than the two known names leaves the message empty, and the empty
			// message box is still opened.
			this.OpenMessageBox( openMessage );
		}

		/// <summary>
		/// Address version: reads two stored counts; a task other than "Certify Addresses" opens an
		/// empty message box.
		/// </summary>
		private void GetNumberOfAddresses(string task, int seconds)
		{
			string openMessage = "";
			int addresses = ( int )this.GetStateValue( _numberOfAddresses );
			int addressesUpdated = ( int )this.GetStateValue( _addressesUpdated );

			if( task == "Certify Addresses" )
				openMessage = "Addresses are successfully certified in " + seconds + " seconds." + System.Environment.NewLine +
					System.Environment.NewLine + "Addresses: " + addresses + " validated, " + addressesUpdated + " certified.";

			this.OpenMessageBox( openMessage );
		}

		/// <summary>
		/// Loads the grid with the specified DataTable.
		/// </summary>
		/// <param name="gridid">the id of the grid</param>
		/// <param name="dt">the data</param>
		/// <returns></returns>
		private Result LoadGrid( string gridid, DataTable dt )
		{
			Result r = Result.Success;
			// The grid's state is looked up under its decorated name. If that name is empty or the
			// value is not a GridState, nothing is loaded and Success is returned.
			string gridName = this.GetDecoratedName( gridid );
			if( gridName != null && gridName.Length > 0 )
			{ 
				GridState gs = this.GetControlValue( gridName ) as GridState;
				if( gs != null )
				{
					// Clearing before adding keeps rows from an earlier load out of the new view;
					// the three results are combined with +=, and the grid is then refreshed.
					r = gs.ClearData();
					r += gs.AddData( dt );
					r += gs.Refresh( true );
				}
			}
			return r;
		}
        
		#endregion Private Methods 
	}
}
