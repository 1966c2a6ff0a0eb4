<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="RaveSample.aspx.cs" Inherits="ConsolidatedBillingSystem.RaveSample" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Rave sample</title></head>
<body>
    <form id="form1" runat="server">
    </form>
</body>
</html>
