<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="UnAthorizedAccess.aspx.cs" Inherits="ConsolidatedBillingSystem.Tiers.UnAthorizedAccess" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Unauthorized</title></head>
<body>
    <form id="form1" runat="server">
        <p>You are not authorized to use this page.</p>
        <a href="<%= ResolveUrl("~/Loginn") %>">Sign in</a>
    </form>
</body>
</html>
