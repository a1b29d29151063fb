using System;
using System.Data;
using System.IO;
using System.Linq;
using Welririx.Core;
using Welririx.Core.BatchProcessing;
using Welririx.Resources;
using Welririx.UI.Web.Controls;
using Xunit;

public class CassSetupMenuTests
{
    /// <summary>
    /// Three Contact rows, one Seasonal and one Address; the expected counts below depend on this
    /// exact set.
    /// </summary>
    const string Addresses =
        "<Address><Kind>Contact</Kind><Street>123 north main street.</Street><City>springfield</City><State>il</State><Zip>62701</Zip></Address>" +
        "<Address><Kind>Contact</Kind><Street>9 ELM AVE</Street><City>DENVER</City><State>CO</State><Zip>80202</Zip></Address>" +
        "<Address><Kind>Contact</Kind><Street>1 Nowhere Rd</Street><City>Somewhere</City><State>Texas</State><Zip>7500</Zip></Address>" +
        "<Address><Kind>Seasonal</Kind><Street>44  ocean boulevard, apt 2</Street><City>miami</City><State>FL</State><Zip>33101-1234</Zip></Address>" +
        "<Address><Kind>Address</Kind><Street>500 west lake drive</Street><City>austin</City><State>tx</State><Zip>73301</Zip></Address>";
    /// <summary>
    /// Matches the second Contact row by Street and Zip; its presence alone makes btnMoveUpdates
    /// shown.
    /// </summary>
    const string Move =
        "<Move><Street>9 ELM AVE</Street><Zip>80202</Zip><NewStreet>77 PINE ST</NewStreet><NewCity>BOULDER</NewCity><NewState>CO</NewState><NewZip>80301</NewZip></Move>";

    static readonly string Views = AppDomain.CurrentDomain.BaseDirectory;
    /// <summary>
    /// Set by Open; Saved reads the file of the most recent Open.
    /// </summary>
    string _dataFile;

    /// <summary>
    /// Opens the menu as the host does, on a Cass.xml of its own holding the rows given.
    /// </summary>
    CASSSetupMenuApplet Open( string user, string rows )
    {
        // A fresh folder per Open keeps each menu's Cass.xml apart.
        string folder = Path.Combine( Path.GetTempPath(), Guid.NewGuid().ToString( "N" ) );
        Directory.CreateDirectory( folder );
        _dataFile = Path.Combine( folder, "Cass.xml" );
        // The rows are inserted just before the closing </Cass> tag of the shipped file.
        File.WriteAllText( _dataFile, File.ReadAllText( Path.Combine( Views, "App_Data", "Cass.xml" ) ).Replace( "</Cass>", rows + "</Cass>" ) );
        // DataDirectory is process-wide, so the applet opened next reads this file.
        AppDomain.CurrentDomain.SetData( "DataDirectory", folder );
        CASSSetupMenuApplet applet = new CASSSetupMenuApplet { PagePath = Views, CurrentUser = user };
        Assert.True( applet.InitViewEx( null, "cass" ).IsSuccess );
        return applet;
    }

    /// <summary>
    /// The address row at the index, as Cass.xml holds it now.
    /// </summary>
    string Saved( int index )
    {
        DataSet ds = new DataSet();
        ds.ReadXml( _dataFile );
        // Fields come back as Kind|Street|City|State|Zip, and the index counts Address rows in
        // file order.
        return string.Join( "|", ds.Tables["Address"].Rows[index].ItemArray );
    }

    static DataRow[] Grid( CASSSetupMenuApplet applet )
    {
        return ( ( Grid )applet.FindControl( "gdTaskLog" ) ).GridState.Data.Rows.Cast<DataRow>().ToArray();
    }

    /// <summary>
    /// Clicks the button, runs the scheduled tasks as the host does, refreshes, and returns the
    /// task's log row.
    /// </summary>
    static DataRow ScheduleAndRun( CASSSetupMenuApplet applet, Func<Result> click )
    {
        Assert.Same( Result.Success, click() );
        Assert.Contains( "scheduled", applet.MessageBoxText );
        Assert.Equal( "Scheduled", Grid( applet ).Single()["Status"] );
        // The grid does not update itself after the run, so it shows Completed only after a
        // refresh.
        BatchProcessor.RunScheduled();
        Assert.True( applet.OnRefreshClicked().IsSuccess );
        DataRow row = Grid( applet ).Single();
        Assert.Equal( "Completed", row["Status"] );
        return row;
    }

    [Fact]
    public void OpensTheMenuWithMoveUpdatesOnlyWhereSupported()
    {
        // Each test uses its own user because the task log outlives an Open and is filtered by
        // user.
        CASSSetupMenuApplet applet = Open( "open", Addresses );
        Assert.Equal( "CASS Setup", ( ( Page )applet.View ).HeaderTitle );
        Assert.True( applet.FindControl( "Button1" ).Visible );
        Assert.True( applet.FindControl( "Button2" ).Visible );
        Assert.False( applet.FindControl( "btnMoveUpdates" ).Visible );
        Assert.Empty( Grid( applet ) );

        Assert.True( Open( "open", Addresses + Move ).FindControl( "btnMoveUpdates" ).Visible );
    }

    [Fact]
    public void CertifiesContactsAsABatchTask()
    {
        CASSSetupMenuApplet applet = Open( "contacts", Addresses );
        DataRow row = ScheduleAndRun( applet, () =>
        {
            Result first = applet.OnCertifyContactsClicked();
            // While the first task waits, a second click is an error and schedules nothing.
            Result again = applet.OnCertifyContactsClicked();
            Assert.Equal( ResultSeverity.Error, again.Severity );
            Assert.Contains( "already scheduled", again.Description );
            return first;
        } );
        Assert.Equal( "Certify Contacts", row["Task"] );
        // Certifying contacts also covers Seasonal rows, but not rows of kind Address.
        Assert.Equal( "Contact addresses: 3 validated, 1 certified. Seasonal addresses: 1 validated, 1 certified.", row["Description"] );
        Assert.Equal( "Contact|123 N MAIN ST|SPRINGFIELD|IL|62701", Saved( 0 ) );
        // The row with state "Texas" and a four-digit zip is left as it was.
        Assert.Equal( "Contact|1 Nowhere Rd|Somewhere|Texas|7500", Saved( 2 ) );
        Assert.Equal( "Seasonal|44 OCEAN BLVD APT 2|MIAMI|FL|33101-1234", Saved( 3 ) );
        Assert.Equal( "Address|500 west lake drive|austin|tx|73301", Saved( 4 ) );
    }

    [Fact]
    public void CertifiesAddressesAsABatchTask()
    {
        CASSSetupMenuApplet applet = Open( "addresses", Addresses );
        DataRow row = ScheduleAndRun( applet, applet.OnCertifyAddressesClicked );
        Assert.Equal( "Addresses: 1 validated, 1 certified.", row["Description"] );
        Assert.Equal( "Address|500 W LAKE DR|AUSTIN|TX|73301", Saved( 4 ) );
        // Certifying addresses leaves Contact rows untouched.
        Assert.Equal( "Contact|123 north main street.|springfield|il|62701", Saved( 0 ) );
    }

    [Fact]
    public void MovesContactsAsABatchTask()
    {
        CASSSetupMenuApplet applet = Open( "moves", Addresses + Move );
        DataRow row = ScheduleAndRun( applet, applet.OnMoveUpdatesClicked );
        // All three contacts are checked, and only the one matching the Move row is rewritten.
        Assert.Equal( "Contact addresses: 3 checked, 1 moved.", row["Description"] );
        Assert.Equal( "Contact|77 PINE ST|BOULDER|CO|80301", Saved( 1 ) );
        Assert.Equal( "Contact|123 north main street.|springfield|il|62701", Saved( 0 ) );
    }

    [Fact]
    public void RefreshShowsOnlyTheUsersTasksAndMoveUpdatesWhereSupported()
    {
        CASSSetupMenuApplet applet = Open( "refresh", Addresses + Move );
        applet.OnMoveUpdatesClicked();
        applet.OnCertifyAddressesClicked();
        Assert.Equal( 2, Grid( applet ).Length );

        // Same user on a file without Move rows: the earlier MoveUpdates task is hidden, while
        // Certify Addresses still shows.
        CASSSetupMenuApplet withoutMoves = Open( "refresh", Addresses );
        withoutMoves.OnRefreshClicked();
        Assert.Equal( "Certify Addresses", Grid( withoutMoves ).Single()["Task"] );

        // Tasks of another user never show in the grid.
        CASSSetupMenuApplet otherUser = Open( "someone else", Addresses + Move );
        otherUser.OnRefreshClicked();
        Assert.Empty( Grid( otherUser ) );
    }
}
