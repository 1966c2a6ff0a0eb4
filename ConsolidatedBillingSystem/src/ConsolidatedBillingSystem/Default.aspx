<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Default.aspx.cs" Inherits="ConsolidatedBillingSystem.Default" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>CMBS</title></head>
<body>
    <form id="form1" runat="server"></form>
</body>
</html>
