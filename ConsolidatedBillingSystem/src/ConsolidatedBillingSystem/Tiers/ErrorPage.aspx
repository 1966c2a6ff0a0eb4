<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ErrorPage.aspx.cs" Inherits="ConsolidatedBillingSystem.Tiers.ErrorPage" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Error</title></head>
<body>
    <form id="form1" runat="server">
        <p>An error occurred; it has been logged. Please try again.</p>
        <a href="<%= ResolveUrl("~/Loginn") %>">Sign in</a>
    </form>
</body>
</html>
