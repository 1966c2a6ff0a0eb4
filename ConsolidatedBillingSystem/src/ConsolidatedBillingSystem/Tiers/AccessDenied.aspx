<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="AccessDenied.aspx.cs" Inherits="ConsolidatedBillingSystem.Tiers.AccessDenied" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Access denied</title></head>
<body>
    <form id="form1" runat="server">
        <p>You have no access to this page.</p>
        <a href="<%= ResolveUrl("~/Loginn") %>">Sign in</a>
    </form>
</body>
</html>
