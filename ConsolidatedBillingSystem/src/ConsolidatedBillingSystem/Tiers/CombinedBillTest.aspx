<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="CombinedBillTest.aspx.cs" Inherits="CS" EnableEventValidation="false" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Combined bill</title></head>
<body>
    <form id="form1" runat="server">
        <h3>Combined bill</h3>
        <asp:Button ID="btnExport" runat="server" Text="Export to PDF" OnClick="btnExport_Click" />
    </form>
</body>
</html>
