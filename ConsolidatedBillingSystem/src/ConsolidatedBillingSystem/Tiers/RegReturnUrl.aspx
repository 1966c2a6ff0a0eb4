<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="RegReturnUrl.aspx.cs" Inherits="ConsolidatedBillingSystem.Tiers.RegReturnUrl" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Registration</title></head>
<body>
    <form id="form1" runat="server">
    </form>
</body>
</html>
