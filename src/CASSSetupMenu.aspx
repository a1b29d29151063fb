<%@ Page Language="C#" Inherits="Welririx.Resources.CASSSetupMenu" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx" %>
<html>
<body>
  <form runat="server">
    <wx:NavigationBar ID="NavigationBar1" runat="server" />
    <wx:Label ID="Label1" runat="server" Text="Certifies the addresses of the contacts and their seasonal addresses." />
    <wx:Button ID="Button1" runat="server" Text="Certify Contacts" CommandName="CertifyContacts" />
    <wx:Label ID="Label2" runat="server" Text="Certifies all other addresses." />
    <wx:Button ID="Button2" runat="server" Text="Certify Addresses" CommandName="CertifyAddresses" />
    <wx:Label ID="Label3" runat="server" Text="Moves contacts to their change-of-address records." />
    <wx:Button ID="btnMoveUpdates" runat="server" Text="Move Updates" CommandName="MoveUpdates" />
    <wx:Button ID="btnRefresh" runat="server" Text="Refresh" CommandName="Refresh" />
    <wx:Grid ID="gdTaskLog" runat="server" />
  </form>
</body>
</html>
