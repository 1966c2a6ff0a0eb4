<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="SelectRegUrl.aspx.cs" Inherits="ConsolidatedBillingSystem.Tiers.SelectRegUrl" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Registration</title></head>
<body>
    <form id="form1" runat="server">
        <asp:Label ID="LblStateRegUrl" runat="server" />
    </form>
</body>
</html>
