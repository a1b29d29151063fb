/*
 * Code-behind for the CASS setup page: it declares the page's buttons, labels and navigation bar
 * and sets the header title to "CASS Setup".
 */
namespace Welririx.Resources
{
    using Welririx.UI.Web.Controls;

	/// <summary>
	///		The CASS setup menu page.
	/// </summary>
	public class CASSSetupMenu : Page {
		protected Button Button2;
		protected Label Label1;
		protected Label Label2;
		protected Label Label3;
		protected Button Button1;
		protected NavigationBar NavigationBar1;

		public CASSSetupMenu()
		{
			this.HeaderTitle = "CASS Setup";
		}

		private void InitializeComponent() {}
	}
}
