<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Button_Roll.aspx.cs" Inherits="ConsolidatedBillingSystem.Boss.ButtonRoll" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Button Roll</title></head>
<body>
    <form id="form1" runat="server"></form>
</body>
</html>
