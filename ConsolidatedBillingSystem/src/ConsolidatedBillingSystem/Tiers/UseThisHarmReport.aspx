<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="UseThisHarmReport.aspx.cs" Inherits="ConsolidatedBillingSystem.Tiers.UseThisHarmReport" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Demand notice</title></head>
<body>
    <form id="form1" runat="server">
        <asp:Label ID="LblStateName" runat="server" />
        <asp:Label ID="LblMinName" runat="server" />
    </form>
</body>
</html>
