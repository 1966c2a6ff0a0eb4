<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="RegStatusMsg.aspx.cs" Inherits="ConsolidatedBillingSystem.Tiers.RegStatusMsg" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Registration status</title></head>
<body>
    <script>
        function ShowPopup() { alert(document.getElementById('lblMessage').innerText); }
    </script>
    <form id="form1" runat="server">
        <asp:Label ID="LblState" runat="server" />
        <asp:Label ID="TxtSTIN" runat="server" />
        <asp:Label ID="lblMessage" runat="server" />
        <asp:Button ID="BtnRtnWebsite" runat="server" Text="Return to website" OnClick="BtnRtnWebsite_OnClick" />
    </form>
</body>
</html>
