<%@ Control Language="C#" Inherits="Welririx.Resources.CassRunTaskManager" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx" %>
<wx:GroupArea ID="gaBlank" runat="server">
  <wx:Label ID="lblMessage" runat="server" Text="This task has no run options." />
  <wx:DropDownBox ID="ddCassValidationRunOption" runat="server" Visible="false" />
</wx:GroupArea>
