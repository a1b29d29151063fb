// The host's part: opens the CASS applets as the application framework would, and prints what they did.
using System;
using System.Data;
using System.Linq;
using Welririx.Core;
using Welririx.Core.BatchProcessing;
using Welririx.Resources;
using Welririx.UI.Web.Controls;

/// <summary>
/// Console host for the CASS applets; the exit code is 0 after a run and 2 after a usage error.
/// </summary>
static class Program
{
    static readonly string Views = AppDomain.CurrentDomain.BaseDirectory;

    static int Main( string[] args )
    {
        // "config" and "tasktype" need a second argument, while the third, the run option, is
        // optional.
        if( args.Length > 0 && args[0] == "menu" )
            Menu( args.Skip( 1 ) );
        else if( args.Length > 1 && ( args[0] == "config" || args[0] == "tasktype" ) )
            Config( args[0], args[1], args.Length > 2 ? args[2] : null );
        else
        {
            Console.WriteLine( "usage: Example.exe menu WORD... | config XML [OPTION] | tasktype TYPE [OPTION]" );
            return 2;
        }
        return 0;
    }

    static void Menu( System.Collections.Generic.IEnumerable<string> words )
    {
        CASSSetupMenuApplet applet = new CASSSetupMenuApplet { PagePath = Views, CurrentUser = Environment.UserName };
        Print( "InitViewEx", applet.InitViewEx( null, "cass" ) );
        Console.WriteLine( "Header: " + ( ( Page )applet.View ).HeaderTitle );
        // Buttons are read once after InitViewEx, so a button shown or hidden by a later click is
        // still judged by its first state.
        Button[] buttons = applet.Controls.OfType<Button>().ToArray();
        foreach( Button b in buttons )
            Console.WriteLine( "Button: " + b.Text + ( b.Visible ? " (shown)" : " (hidden)" ) );
        foreach( string word in words )
        {
            // RunTasks is not a button; it runs the scheduled batch tasks, as the framework would
            // between clicks.
            if( word == "RunTasks" )
            {
                BatchProcessor.RunScheduled();
                Console.WriteLine( "RunTasks: the scheduled tasks ran" );
                continue;
            }
            // Only a shown button whose CommandName matches the word may be clicked, so hidden
            // commands are refused.
            if( !buttons.Any( b => b.Visible && b.CommandName == word ) )
            {
                Console.WriteLine( word + ": no such button is shown" );
                continue;
            }
            // The word must also name a parameterless On{word}Clicked method that returns a
            // Result.
            Print( word, ( Result )applet.GetType().GetMethod( "On" + word + "Clicked" ).Invoke( applet, null ) );
            Console.WriteLine( "  message: " + applet.MessageBoxText );
            // Cleared so the next word does not print this click's message again.
            applet.MessageBoxText = null;
            foreach( DataRow row in ( ( Grid )applet.FindControl( "gdTaskLog" ) ).GridState.Data.Rows )
                Console.WriteLine( "  grid: " + string.Join( " | ", row.ItemArray ) );
        }
        applet.Dispose();
    }

    static void Config( string how, string text, string option )
    {
        CassRunTaskManagerApplet applet = new CassRunTaskManagerApplet { PagePath = Views, CurrentUser = Environment.UserName };
        // For "tasktype" the saved configuration is empty and the text is the task type.
        Print( "InitViewEx", how == "config" ? applet.InitViewEx( null, "task", text ) : applet.InitViewEx( null, "task", "", text ) );
        DropDownBox box = ( DropDownBox )applet.FindControl( "ddCassValidationRunOption" );
        Console.WriteLine( "lblMessage: " + ( applet.FindControl( "lblMessage" ).Visible ? "shown" : "hidden" ) );
        Console.WriteLine( "drop-down: " + ( box.Visible ? "shown" : "hidden" ) + ", items [" +
            string.Join( ", ", box.Items.Select( i => i.Value ) ) + "], value '" + box.Value + "'" );
        // Without an option the drop-down is only shown, never validated or saved.
        if( option != null )
        {
            box.Value = option;
            Print( "OnValidate", applet.OnValidate() );
            Console.WriteLine( "TaskConfig: " + applet.TaskConfig );
        }
        applet.Dispose();
    }

    static void Print( string what, Result r )
    {
        Console.WriteLine( what + ": " + r.Severity + " " + r.Code + " " + r.Description );
    }
}
