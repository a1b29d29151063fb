/*
 * Code-behind for a user control whose page-load handler is empty, so it adds nothing beyond the
 * base UserControl.
 */
namespace Welririx.Resources
{
    using System;
    using System.Web.UI;
    using Welririx.Core;
    using Welririx.UI.Web.Controls;

    public partial class CassRunTaskManager : System.Web.UI.UserControl
    {
        #region Page Methods

        protected void Page_Load( object sender, EventArgs e )
        {
        }

        #endregion
    }
}
