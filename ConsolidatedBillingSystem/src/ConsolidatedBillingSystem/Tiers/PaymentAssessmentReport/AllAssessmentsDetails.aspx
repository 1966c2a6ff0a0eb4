<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="AllAssessmentsDetails.aspx.cs" Inherits="ConsolidatedBillingSystem.Tiers.PaymentAssessmentReport.AllAssessmentsDetails" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Assessments of an agency</title></head>
<body>
    <form id="form1" runat="server">
        <asp:Label ID="LblUserName" runat="server" Visible="false" />
        <asp:Label ID="LlbModuleID" runat="server" Visible="false" />
        <asp:Label ID="lbl_InstitutionCode" runat="server" Visible="false" />
        <asp:Label ID="lbl_MerchantCode" runat="server" Visible="false" />
        <asp:Label ID="LblMsg" runat="server" />
        <asp:PlaceHolder ID="PlaceHodaMDANo" runat="server" />
        <asp:Label ID="lblAsstAmtName" runat="server" />, <asp:Label ID="Label1" runat="server" Text="tax year" /> <asp:Label ID="LblshowAsstyear" runat="server" />
        Assessed: <asp:Label ID="LblAssAmt" runat="server" /> (<asp:Label ID="LblAssItem" runat="server" /> assessments)
        Paid: <asp:Label ID="LblPayAmt" runat="server" /> (<asp:Label ID="LblPayItem" runat="server" /> paid)
        Outstanding: <asp:Label ID="Lblbalances" runat="server" /> (<asp:Label ID="Lblbalancount" runat="server" /> unpaid)
        <asp:Repeater ID="VwSumHarmDetailsRepeat" runat="server" />
        <table id="assessments"></table>
    </form>
    <script>
        fetch('<%= CmbsMdaServicePath %>')
            .then(function (r) { return r.json(); })
            .then(function (answer) {
                var table = document.getElementById('assessments');
                answer.data.forEach(function (row) {
                    var tr = table.insertRow();
                    [row.AssReposRefNo, row.AgentUtin, row.AgentName, row.TotalLiabilities, row.AmountPaid, row.OutStandingLiabilities, row.PaymentStatus]
                        .forEach(function (value) { tr.insertCell().textContent = value; });
                });
            });
    </script>
</body>
</html>
