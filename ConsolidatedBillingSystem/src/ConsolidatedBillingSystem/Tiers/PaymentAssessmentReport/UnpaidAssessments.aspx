<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="UnpaidAssessments.aspx.cs" Inherits="ConsolidatedBillingSystem.Tiers.PaymentAssessmentReport.UnpaidAssessments" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Unpaid assessments</title></head>
<body>
    <form id="form1" runat="server">
        <asp:Label ID="LblUserName" runat="server" Visible="false" />
        <asp:Label ID="LlbModuleID" runat="server" Visible="false" />
        <asp:Label ID="lbl_InstitutionCode" runat="server" Visible="false" />
        <asp:Label ID="lbl_MerchantCode" runat="server" Visible="false" />
        <asp:Label ID="LblMinID" runat="server" Visible="false" />
        <asp:Label ID="LblMsg" runat="server" Text="Select a valid tax year." Visible="false" />
        <asp:PlaceHolder ID="PlaceHodaMDANo" runat="server">
            Tax year: <asp:DropDownList ID="DdlTaxYear" runat="server" AutoPostBack="true" OnSelectedIndexChanged="DdlTaxYear_OnSelectedIndexChanged" />
        </asp:PlaceHolder>
        <asp:PlaceHolder ID="PlaceHodaHarmsum" runat="server" Visible="false">
            Agencies: <asp:Label ID="LblAgencycount" runat="server" />
            Payers: <asp:Label ID="Lblpayercount" runat="server" />
            Assessed: <asp:Label ID="LblAssAmt" runat="server" /> (<asp:Label ID="LblAssItem" runat="server" /> assessments)
            Paid: <asp:Label ID="LblPayAmt" runat="server" /> (<asp:Label ID="LblPayItems" runat="server" /> paid)
            Outstanding: <asp:Label ID="Lblbalances" runat="server" /> (<asp:Label ID="Lblbalancount" runat="server" /> unpaid)
        </asp:PlaceHolder>
        <asp:Repeater ID="VwSumHarmonizedRepeater" runat="server" OnItemCommand="VwSumHarmonizedRepeater_OnItemCommand">
            <ItemTemplate>
                <div>
                    <%# Eval("MinCode") %> <%# Eval("MinName") %>
                    Assessed: <asp:Label ID="lbltotalAssAmt" runat="server" Text='<%# Eval("TotalLiabilities") %>' />
                    (<asp:Label ID="LblTAssPercent" runat="server" />%)
                    Paid: <%# Eval("AmountPaid", "{0:N}") %>
                    Outstanding: <%# Eval("OutStandingLiabilities", "{0:N}") %>
                    Assessments: <%# Eval("RecordCount") %>
                    <asp:LinkButton ID="LnkViewDetails" runat="server" CommandName="ViewDetails" CommandArgument='<%# Eval("MinCode") %>' Text="Details" />
                </div>
            </ItemTemplate>
        </asp:Repeater>
    </form>
</body>
</html>
