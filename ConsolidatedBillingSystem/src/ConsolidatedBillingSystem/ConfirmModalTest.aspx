<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ConfirmModalTest.aspx.cs" Inherits="ConsolidatedBillingSystem.ConfirmModalTest" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <title>Confirm</title>
    <script>
        function ShowPopup() { alert(document.getElementById("lblMessage").textContent); }
        function openModal() { alert("Confirmed"); }
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:Label ID="lblMessage" runat="server" />
        <asp:Button ID="Btnbulk" runat="server" Text="Register" OnClick="Btnbulk_OnClick" />
        <asp:Button ID="Button1" runat="server" Text="Open" OnClick="Button1_OnClick" />
    </form>
</body>
</html>
