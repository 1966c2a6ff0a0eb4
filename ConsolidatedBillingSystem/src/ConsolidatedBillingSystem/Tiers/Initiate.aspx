<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Initiate.aspx.cs" Inherits="ConsolidatedBillingSystem.Tiers.Initiate" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Loading</title></head>
<body>
    <form id="form1" runat="server"></form>
</body>
</html>
