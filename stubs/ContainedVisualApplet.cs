// A stand-in for the host's applet base class (Welririx.UI.Web.ContainedVisualApplet), which is
// not to be had: it loads the view's markup itself and keeps state, values and the message box
// text in the applet, with only the members that the applets and the example call.
namespace Welririx.UI.Web
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.IO;
    using System.Text.RegularExpressions;
    using System.Web.UI;
    using Welririx.Core;
    using Welririx.UI.Web.Controls;

    public class ContainedVisualApplet : Control, INamingContainer
    {
        private static readonly Regex _directive = new Regex( @"<%@\s*(?:Page|Control)\b[^%]*\bInherits=""([^""]+)""" );
        private static readonly Regex _tag = new Regex( @"<\w+:(\w+)\b([^>]*)>" );
        private static readonly Regex _attribute = new Regex( @"(\w+)=""([^""]*)""" );

        private readonly Dictionary<string, object> _state = new Dictionary<string, object>();
        private string _viewPage;

        /// <summary>
        /// The folder of the views, set by the host.
        /// </summary>
        public string PagePath { get; set; }

        /// <summary>
        /// The signed-in user's name, set by the host.
        /// </summary>
        public string CurrentUser { get; set; }

        /// <summary>
        /// The object that the view's directive Inherits, made by InitialLoad.
        /// </summary>
        public Control View { get; private set; }

        /// <summary>
        /// The text of the last message box, for the host to show.
        /// </summary>
        public string MessageBoxText { get; set; }

        protected virtual string PageUrl
        {
            get { return _viewPage; }
        }

        public Result InitViewEx( object key, string id )
        {
            ID = id;
            Result r = InitView();
            r += InitialLoad();
            return r;
        }

        public virtual Result InitView()
        {
            return SetViewPage( PageUrl );
        }

        public virtual Result OnValidate()
        {
            return Result.Success;
        }

        public override void Dispose()
        {
            CleanUpStateSettings();
            base.Dispose();
        }

        /// <summary>
        /// Finds a control of the view by its ID.
        /// </summary>
        public override Control FindControl( string id )
        {
            foreach( Control c in Controls )
                if( c.ID == id )
                    return c;
            return null;
        }

        protected Result SetViewPage( string page )
        {
            _viewPage = page;
            return Result.Success;
        }

        /// <summary>
        /// Loads the view: the class its directive Inherits, and one control per server tag with
        /// the attributes of the tag set.
        /// </summary>
        protected virtual Result InitialLoad()
        {
            string markup = File.ReadAllText( PageUrl );
            View = ( Control )Activator.CreateInstance( GetType().Assembly.GetType( _directive.Match( markup ).Groups[1].Value, true ) );
            foreach( Match tag in _tag.Matches( markup ) )
            {
                Type type = typeof( Grid ).Assembly.GetType( typeof( Grid ).Namespace + "." + tag.Groups[1].Value, true );
                Control control = ( Control )Activator.CreateInstance( type );
                foreach( Match attribute in _attribute.Matches( tag.Groups[2].Value ) )
                    if( attribute.Groups[1].Value != "runat" )
                        SetProperty( control, attribute.Groups[1].Value, attribute.Groups[2].Value );
                Controls.Add( control );
            }
            return Result.Success;
        }

        protected virtual void CleanUpStateSettings()
        {
        }

        protected string GetDecoratedName( string id )
        {
            return ID + "_" + id;
        }

        protected object GetControlValue( string decoratedName )
        {
            Control control = FindDecorated( decoratedName );
            if( control is DropDownBox )
                return ( ( DropDownBox )control ).Value;
            if( control is Grid )
                return ( ( Grid )control ).GridState;
            return null;
        }

        protected void SetControlValue( string decoratedName, object value )
        {
            DropDownBox box = FindDecorated( decoratedName ) as DropDownBox;
            if( box != null )
                box.Value = ( string )value;
        }

        protected Result SetControlAttribute( string id, string name, object value )
        {
            Control control = FindControl( id );
            if( control == null )
                return new Result( this, 0, ResultSeverity.Warning, "Control " + id + " NOT FOUND." );
            SetProperty( control, name, value );
            return Result.Success;
        }

        protected void SaveStateValue( string key, object value )
        {
            _state[key] = value;
        }

        protected object GetStateValue( string key )
        {
            object value;
            _state.TryGetValue( key, out value );
            return value;
        }

        protected void ClearStateValue( string key )
        {
            _state.Remove( key );
        }

        protected void OpenMessageBox( string text )
        {
            MessageBoxText = text;
        }

        /// <summary>
        /// False when a shown drop-down holds a value that is not one of its items.
        /// </summary>
        protected bool ValidatePageControls()
        {
            foreach( Control c in Controls )
            {
                DropDownBox box = c as DropDownBox;
                if( box != null && box.Visible && !box.Items.Exists( item => item.Value == box.Value ) )
                    return false;
            }
            return true;
        }

        /// <summary>
        /// The stand-in has no child applets.
        /// </summary>
        protected Result ValidateChildApplets()
        {
            return Result.Success;
        }

        private Control FindDecorated( string decoratedName )
        {
            return FindControl( decoratedName.Substring( GetDecoratedName( "" ).Length ) );
        }

        private static void SetProperty( Control control, string name, object value )
        {
            PropertyDescriptor property = TypeDescriptor.GetProperties( control )[name];
            if( value is string && property.PropertyType != typeof( string ) )
                value = property.Converter.ConvertFromInvariantString( ( string )value );
            property.SetValue( control, value );
        }
    }
}
