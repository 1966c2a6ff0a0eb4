<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="UploadAssessments.aspx.cs" Inherits="ConsolidatedBillingSystem.Tiers.UploadAssessments" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Upload assessments</title></head>
<body>
    <form id="form1" runat="server">
        <asp:Label ID="lbl_InstitutionCode" runat="server" Visible="false" />
        <asp:Label ID="LblMinID" runat="server" Visible="false" />
        <asp:Label ID="LlbMaxApprovedCount" runat="server" Visible="false" />
        <asp:Label ID="LblMsg" runat="server" Visible="false" />
        <asp:FileUpload ID="FileUpload" runat="server" />
        <asp:Button ID="btnsave" runat="server" Text="Upload" OnClick="btnsave_OnClick" />
        <asp:Button ID="btnupload" runat="server" Text="Save" OnClick="btnupload_OnClick" />
        <asp:Button ID="Btnreset" runat="server" Text="Reset" OnClick="Btnreset_OnClick" />
        <asp:GridView ID="GrdViewExcel" runat="server" />
        <div id="divContent" runat="server">
            <asp:Repeater ID="Repeater1" runat="server">
                <ItemTemplate>
                    <%# Eval("AgentUTIN") %> <%# Eval("AgentName") %> <%# Eval("RevenueName") %> <%# Eval("RevenueRefNo") %> <%# Eval("Amount") %> <%# Eval("TaxYear") %><br />
                </ItemTemplate>
            </asp:Repeater>
        </div>
    </form>
</body>
</html>
