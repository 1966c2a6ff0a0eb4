<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="CallFromQuadetro.aspx.cs" Inherits="ConsolidatedBillingSystem.Tiers.CallFromQuadetro" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Registration</title></head>
<body>
    <form id="form1" runat="server">
    </form>
</body>
</html>
