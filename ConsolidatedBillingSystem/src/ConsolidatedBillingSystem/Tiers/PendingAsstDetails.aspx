<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="PendingAsstDetails.aspx.cs" Inherits="ConsolidatedBillingSystem.Tiers.PendingAsstDetails" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Pending assessment details</title></head>
<body>
    <form id="form1" runat="server">
        <asp:Label ID="LblgeturlInstcode" runat="server" Visible="false" />
        <asp:Label ID="lbl_InstitutionCode" runat="server" Visible="false" />
        <asp:Label ID="lbl_AssReposID" runat="server" Visible="false" />
        <asp:Label ID="LblAgentID" runat="server" />
        <asp:Label ID="LblAgentName" runat="server" />
        <asp:Label ID="LblAgentAddress" runat="server" />
        <asp:Label ID="LblMinName" runat="server" />
        <asp:Label ID="Lblast" runat="server" />
        <asp:Label ID="Label1" runat="server" />
        <asp:Label ID="LblMsg" runat="server" />
        <asp:Label ID="LblGudInformation" runat="server" />
        <asp:Label ID="LblBadInformation" runat="server" />
        <asp:Label ID="LblGudMsg" runat="server" />
        <asp:Button ID="BtnTriggerMsg" runat="server" Text="OK" />
        <asp:PlaceHolder ID="PhlkGoBack" runat="server">
            <a id="lkGoBack" runat="server" onserverclick="lkGoBack_ServerClick">Back</a>
        </asp:PlaceHolder>
        <asp:Repeater ID="RptViewAssReposCom" runat="server">
            <ItemTemplate>
                <div>
                    <asp:CheckBox ID="cbSelect" runat="server" />
                    <asp:HiddenField ID="HfRevenueRefNo" runat="server" Value='<%# Eval("RevenueRefNo") %>' />
                    <%# Eval("MinName") %> <%# Eval("AssReposRefNo") %> <%# Eval("RevenueRefNo") %> <%# Eval("RevenueName") %> <%# Eval("CategoryName") %> <%# Eval("LocationName") %> <%# Eval("OutStandingLiabilities", "{0:N2}") %> <%# (bool)Eval("IsApproved") ? "Approved" : "Awaiting approval" %>
                </div>
            </ItemTemplate>
            <FooterTemplate><asp:Label ID="lblunpaid" runat="server" /></FooterTemplate>
        </asp:Repeater>
        <asp:Button ID="Btnapprd" runat="server" Text="Roll back selected" OnClick="Btnapprd_Click" />
    </form>
    <script>
        function ShowPopupGud() { alert(document.getElementById('LblGudMsg').innerText); }
    </script>
</body>
</html>
