// A stand-in for the host's web controls (Welririx.UI.Web.Controls), which are not to be had:
// plain System.Web controls with only the members that the applets and the example call.
namespace Welririx.UI.Web.Controls
{
    using System.Collections.Generic;
    using System.Data;
    using Welririx.Core;

    public class Page : System.Web.UI.Page
    {
        public string HeaderTitle { get; set; }
    }

    public class Button : System.Web.UI.WebControls.Button
    {
    }

    public class Label : System.Web.UI.WebControls.Label
    {
    }

    public class GroupArea : System.Web.UI.WebControls.Panel
    {
    }

    public class NavigationBar : System.Web.UI.WebControls.Panel
    {
    }

    public class DropDownItem
    {
        public DropDownItem( string text, string value, string extra )
        {
            Text = text;
            Value = value;
        }

        public string Text { get; private set; }
        public string Value { get; private set; }
    }

    public class DropDownBox : System.Web.UI.WebControls.WebControl
    {
        private readonly List<DropDownItem> _items = new List<DropDownItem>();

        public List<DropDownItem> Items
        {
            get { return _items; }
        }

        private string _value;

        /// <summary>
        /// The value chosen, as a post sets it. As in a list control, only an item's value can be
        /// chosen: any other value chooses nothing.
        /// </summary>
        public string Value
        {
            get { return _value; }
            set { _value = _items.Exists( item => item.Value == value ) ? value : null; }
        }
    }

    public class Grid : System.Web.UI.WebControls.WebControl
    {
        private readonly GridState _gridState = new GridState();

        public GridState GridState
        {
            get { return _gridState; }
        }

        public Result AddData( DataTable dt )
        {
            return _gridState.AddData( dt );
        }
    }

    /// <summary>
    /// The rows that a grid shows.
    /// </summary>
    public class GridState
    {
        public GridState()
        {
            Data = new DataTable();
        }

        public DataTable Data { get; private set; }

        public Result ClearData()
        {
            Data = new DataTable();
            return Result.Success;
        }

        public Result AddData( DataTable dt )
        {
            Data.Merge( dt );
            return Result.Success;
        }

        /// <summary>
        /// The stand-in draws nothing.
        /// </summary>
        public Result Refresh( bool redraw )
        {
            return Result.Success;
        }
    }
}
