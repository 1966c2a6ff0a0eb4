<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="RevisedPayerAssmt.aspx.cs" Inherits="ConsolidatedBillingSystem.Tiers.RevisedPayerAssmt" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Revise a payer's assessment</title></head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:Label ID="LblUserName" runat="server" />
        <asp:Label ID="LlbModuleID" runat="server" Text="4" Visible="false" />
        <asp:Label ID="lbl_InstitutionCode" runat="server" Visible="false" />
        <asp:Label ID="LblAssReposID" runat="server" Visible="false" />
        <asp:Label ID="LblAsstRefNos" runat="server" Visible="false" />
        <asp:Label ID="lblSelectedAmount" runat="server" Visible="false" />
        <asp:UpdatePanel ID="UpdatePanel4" runat="server">
            <ContentTemplate>
                <asp:Label ID="Lblbusi" runat="server" />
                <asp:Label ID="LblMsg" runat="server" />
                <asp:Label ID="LblGudMsg" runat="server" />
                <asp:Label ID="lblBadMessage" runat="server" />
                <asp:Button ID="BtnTriggerMsg" runat="server" Text="OK" />
            </ContentTemplate>
        </asp:UpdatePanel>
        <asp:Panel ID="reservaldisabled" runat="server">
            <asp:UpdatePanel ID="UpdatePanel" runat="server">
                <ContentTemplate>
                    <asp:DropDownList ID="DdlTaxYear" runat="server" AutoPostBack="true" OnSelectedIndexChanged="DdlTaxYear_SelectedIndexChanged" />
                    <asp:UpdateProgress ID="UpdWaitImage" runat="server" AssociatedUpdatePanelID="UpdatePanel"><ProgressTemplate>Please wait...</ProgressTemplate></asp:UpdateProgress>
                </ContentTemplate>
            </asp:UpdatePanel>
            <asp:UpdatePanel ID="UpdatePanel1" runat="server">
                <ContentTemplate>
                    <asp:DropDownList ID="DdlTaxAgent" runat="server" AutoPostBack="true" OnSelectedIndexChanged="DdlTaxAgent_SelectedIndexChanged" />
                    <asp:UpdateProgress ID="UpdateProgress1" runat="server" AssociatedUpdatePanelID="UpdatePanel1"><ProgressTemplate>Please wait...</ProgressTemplate></asp:UpdateProgress>
                    <asp:GridView ID="PayerAssReversal" runat="server" AutoGenerateColumns="false">
                        <Columns>
                            <asp:TemplateField HeaderText="Assessment">
                                <ItemTemplate>
                                    <asp:Label ID="Lbl_AssReposID" runat="server" Text='<%# Eval("AssReposID") %>' />
                                    <%# Eval("AssReposRefNo") %>
                                </ItemTemplate>
                            </asp:TemplateField>
                            <asp:TemplateField HeaderText="Item">
                                <ItemTemplate><asp:Label ID="LblRevenueRefNo" runat="server" Text='<%# Eval("RevenueRefNo") %>' /></ItemTemplate>
                            </asp:TemplateField>
                            <asp:TemplateField HeaderText="Paid">
                                <ItemTemplate><asp:Label ID="lblSelectedAmt" runat="server" Text='<%# Eval("AmountPaid") %>' /></ItemTemplate>
                            </asp:TemplateField>
                        </Columns>
                    </asp:GridView>
                    <asp:Repeater ID="RptPayerAssReversal" runat="server">
                        <ItemTemplate>
                            <div><%# Eval("RevenueRefNo") %> <%# Eval("RevenueName") %> <%# Eval("CategoryName") %> <%# Eval("LocationName") %> <%# Eval("OutStandingLiabilities", "{0:N2}") %></div>
                        </ItemTemplate>
                        <FooterTemplate><asp:Label ID="lblunpaid" runat="server" /></FooterTemplate>
                    </asp:Repeater>
                    <div id="ReversalPanel" runat="server">
                        <select id="RequestType" runat="server">
                            <option value="">-- Select request type --</option>
                            <option value="1">Reverse all previous assessments</option>
                            <option value="2">Reverse the selected assessment</option>
                        </select>
                        <asp:TextBox ID="TxtReason" runat="server" TextMode="MultiLine" />
                    </div>
                    <asp:Button ID="BtnSave" runat="server" Text="Save" OnClick="BtnSave_Click" />
                    <asp:Button ID="Btnreset" runat="server" Text="Reset" OnClick="Btnreset_OnClick" />
                </ContentTemplate>
            </asp:UpdatePanel>
        </asp:Panel>
    </form>
    <script>
        function ShowPopupGud() { alert(document.getElementById('LblGudMsg').innerText); }
        function ShowPopupBad() { alert(document.getElementById('lblBadMessage').innerText); }
    </script>
</body>
</html>
