using Welririx.Core;
using Welririx.Resources;
using Welririx.UI.Web.Controls;
using Xunit;

public class CassRunTaskManagerTests
{
    /// <summary>
    /// A saved condition choosing CertifyAddresses, the second of the three options.
    /// </summary>
    const string Saved = "<CassTaskCondition><CassValidationRunOption>CertifyAddresses</CassValidationRunOption></CassTaskCondition>";

    static CassRunTaskManagerApplet NewApplet()
    {
        return new CassRunTaskManagerApplet { PagePath = System.AppDomain.CurrentDomain.BaseDirectory };
    }

    static DropDownBox DropDown( CassRunTaskManagerApplet applet )
    {
        return ( DropDownBox )applet.FindControl( "ddCassValidationRunOption" );
    }

    [Fact]
    public void OpensWithSavedConfigurationThroughBothOverloads()
    {
        // Both InitViewEx overloads, with and without a task key, must load the saved choice the
        // same way.
        CassRunTaskManagerApplet byConfig = NewApplet(), byTaskKey = NewApplet();
        Assert.True( byConfig.InitViewEx( null, "task", Saved ).IsSuccess );
        Assert.True( byTaskKey.InitViewEx( null, "task", Saved, 7 ).IsSuccess );
        foreach( CassRunTaskManagerApplet applet in new[] { byConfig, byTaskKey } )
        {
            Assert.True( DropDown( applet ).Visible );
            Assert.False( applet.FindControl( "lblMessage" ).Visible );
            // The options are listed in this fixed order.
            Assert.Equal( new[] { "CertifyContacts", "CertifyAddresses", "MoveUpdates" }, DropDown( applet ).Items.ConvertAll( i => i.Value ) );
            Assert.Equal( "CertifyAddresses", DropDown( applet ).Value );
        }
    }

    [Fact]
    public void ValidateSavesTheChoiceAndTaskConfigRoundTrips()
    {
        CassRunTaskManagerApplet applet = NewApplet();
        applet.InitViewEx( null, "task", Saved );
        DropDown( applet ).Value = "MoveUpdates";
        // Success must be the shared Result.Success instance, not merely a successful result.
        Assert.Same( Result.Success, applet.OnValidate() );
        string config = applet.TaskConfig;
        Assert.Contains( "<CassValidationRunOption>MoveUpdates</CassValidationRunOption>", config );

        // Reopening with the produced TaskConfig proves the choice survives a save and reload.
        CassRunTaskManagerApplet reopened = NewApplet();
        reopened.InitViewEx( null, "task", config );
        Assert.Equal( "MoveUpdates", DropDown( reopened ).Value );
    }

    [Fact]
    public void EmptyChoiceIsInvalidDataAndKeepsTheCondition()
    {
        CassRunTaskManagerApplet applet = NewApplet();
        applet.InitViewEx( null, "task", Saved );
        // An empty choice is rejected with error 101, and the earlier condition stays in
        // TaskConfig.
        DropDown( applet ).Value = "";
        Result r = applet.OnValidate();
        Assert.Equal( ResultSeverity.Error, r.Severity );
        Assert.Equal( 101, r.Code );
        Assert.Contains( "<CassValidationRunOption>CertifyAddresses</CassValidationRunOption>", applet.TaskConfig );
    }

    [Fact]
    public void NewTaskByType()
    {
        CassRunTaskManagerApplet type2 = NewApplet();
        // Type2 has no run options, so the message shows and the drop-down stays hidden and empty.
        Assert.True( type2.InitViewEx( null, "task", "", "Type2" ).IsSuccess );
        Assert.True( type2.FindControl( "lblMessage" ).Visible );
        Assert.False( DropDown( type2 ).Visible );
        Assert.Empty( DropDown( type2 ).Items );

        CassRunTaskManagerApplet other = NewApplet();
        Assert.True( other.InitViewEx( null, "task", "", "Type1" ).IsSuccess );
        Assert.False( other.FindControl( "lblMessage" ).Visible );
        Assert.Equal( 3, DropDown( other ).Items.Count );
        DropDown( other ).Value = "CertifyContacts";
        Assert.True( other.OnValidate().IsSuccess );
        Assert.Contains( "<CassValidationRunOption>CertifyContacts</CassValidationRunOption>", other.TaskConfig );
    }

    [Fact]
    public void DisposeCleansTheConditionAndTaskTypeOutOfState()
    {
        CassRunTaskManagerApplet applet = NewApplet();
        applet.InitViewEx( null, "task", Saved );
        applet.CassTaskType = "Type1";
        applet.Dispose();
        // Dispose leaves TaskConfig empty rather than null, but CassTaskType null.
        Assert.Equal( "", applet.TaskConfig );
        Assert.Null( applet.CassTaskType );
    }
}
