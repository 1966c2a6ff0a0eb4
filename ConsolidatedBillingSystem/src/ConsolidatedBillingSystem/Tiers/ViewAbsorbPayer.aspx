<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ViewAbsorbPayer.aspx.cs" Inherits="ConsolidatedBillingSystem.Tiers.ViewAbsorbPayer" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Mapped payers</title></head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="MainScriptManager" runat="server" />
        <asp:Label ID="LblMsg" runat="server" />
        <asp:Label ID="LblGudMsg" runat="server" />
        <asp:Label ID="lblBadMessage" runat="server" />
        <asp:Button ID="BtnTriggerMsg" runat="server" Text="OK" />
        <asp:Button ID="BtnReload" runat="server" Text="Reload" OnClick="BtnReload_OnClick" />
        <asp:Label ID="LblUserName" runat="server" Visible="false" />
        <asp:Label ID="LlbModuleID" runat="server" Text="3" Visible="false" />
        <asp:HiddenField ID="HfAgentForDelist" runat="server" />
        <asp:PlaceHolder ID="DetermineMinistry" runat="server">
            <asp:Label ID="Label1" runat="server" Text="Agency" />
            <asp:DropDownList ID="DdlHarministry" runat="server" AutoPostBack="true" OnSelectedIndexChanged="DdlHarministry_OnTextChanged" />
            <asp:Label ID="Label2" runat="server" Text="All agencies" />
            <asp:CheckBox ID="ChbAllMinis" runat="server" AutoPostBack="true" OnCheckedChanged="ChbAllMinis_OnCheckedChanged" />
        </asp:PlaceHolder>
        <asp:Panel ID="Panel2" runat="server">
            <input type="text" id="txtAgentids" runat="server" />
            <input type="text" id="txtAgentIdToUpdate" runat="server" />
            <asp:HiddenField ID="hfSelectedPayerLgaId" runat="server" />
            <input type="text" id="txtTitles" runat="server" />
            <input type="text" id="TxtAgentNames" runat="server" />
            <input type="text" id="txtAddrss" runat="server" />
            <input type="text" id="txtPhonenos" runat="server" />
            <input type="text" id="txtmails" runat="server" />
            <select id="lgaList"></select>
            <asp:TextBox ID="txtreasonForRequest" runat="server" />
            <asp:PlaceHolder ID="editpasshide" runat="server">
                <input type="password" id="Txtpwds" runat="server" />
                <input type="password" id="txtConfirmPasswords" runat="server" />
            </asp:PlaceHolder>
            <input type="button" value="Save payer" onclick="savePayer();" />
        </asp:Panel>
        <asp:PlaceHolder ID="PhSearchForHarmonized" runat="server">
            <input type="text" id="LblSeacrhString" runat="server" />
            <asp:LinkButton ID="searchinputs" runat="server" Text="Search" OnClick="searchinput_OnClick" />
            <asp:Button ID="BtnSearch" runat="server" OnClick="BtnSearch_OnClick" />
        </asp:PlaceHolder>
        <asp:UpdatePanel ID="pnlHelloWorld" runat="server">
            <ContentTemplate>
                <table>
                    <asp:Repeater ID="rptResult" runat="server" OnItemCommand="rptResult_OnItemCommand" OnItemDataBound="rptResult_ItemDataBound">
                        <ItemTemplate>
                            <tr>
                                <td><%# Eval("AgentName") %></td>
                                <td><%# Eval("AgentUTIN") %></td>
                                <td><%# Eval("PresentAddress") %></td>
                                <td><%# Eval("PhoneNO") %></td>
                                <td><%# Eval("Email") %></td>
                                <asp:PlaceHolder ID="PhMinName" runat="server"><td><%# Eval("MinName") %></td></asp:PlaceHolder>
                                <asp:PlaceHolder ID="HolderActionContol" runat="server">
                                    <td>
                                        <input type="button" value="Edit" onclick="fetchPayer('<%# Eval("MappedPayaID") %>');" />
                                        <input type="button" value="From registry" onclick="callPage('GetPayerDetailsFromRegistrationUpdateLocal', { agentUtin: '<%# Eval("AgentUTIN") %>' });" />
                                        <input type="button" value="Delist" onclick="callPage('GetPayerDetailsLocallyProcess', { agentUtin: '<%# Eval("AgentID") %>' });" />
                                        <asp:LinkButton ID="lnkDelist" runat="server" Text="Check" CommandName="delete" CommandArgument='<%# Eval("AgentUTIN") %>' />
                                    </td>
                                </asp:PlaceHolder>
                            </tr>
                        </ItemTemplate>
                    </asp:Repeater>
                </table>
                <asp:PlaceHolder ID="PlaceHolderPageEngine" runat="server">
                    <asp:LinkButton ID="lbFirst" runat="server" Text="First" OnClick="lbFirst_Click" />
                    <asp:LinkButton ID="lbPrevious" runat="server" Text="Previous" OnClick="lbPrevious_Click" />
                    <asp:DataList ID="rptPaging" runat="server" RepeatDirection="Horizontal" OnItemCommand="rptPaging_ItemCommand" OnItemDataBound="rptPaging_ItemDataBound">
                        <ItemTemplate>
                            <asp:LinkButton ID="lbPaging" runat="server" CommandName="newPage" CommandArgument='<%# Eval("PageIndex") %>' Text='<%# Eval("PageText") %>' />
                        </ItemTemplate>
                    </asp:DataList>
                    <asp:LinkButton ID="lbNext" runat="server" Text="Next" OnClick="lbNext_Click" />
                    <asp:LinkButton ID="lbLast" runat="server" Text="Last" OnClick="lbLast_Click" />
                    <asp:Label ID="lblpage" runat="server" />
                </asp:PlaceHolder>
            </ContentTemplate>
        </asp:UpdatePanel>
        <table>
            <asp:Repeater ID="RptMappedPayer" runat="server" OnItemCommand="RptMappedPayer_OnItemCommand" OnItemDataBound="RptMappedPayer_OnItemDataBound">
                <ItemTemplate>
                    <tr>
                        <td><asp:Label ID="LblSalutation" runat="server" Text='<%# Eval("Salutation") %>' /><asp:TextBox ID="TxtSalutation" runat="server" Text='<%# Eval("Salutation") %>' Visible="false" /></td>
                        <td><asp:Label ID="lblAgentName" runat="server" Text='<%# Eval("AgentName") %>' /><asp:TextBox ID="txtAgentName" runat="server" Text='<%# Eval("AgentName") %>' Visible="false" /></td>
                        <td><%# Eval("AgentUTIN") %></td>
                        <td><asp:Label ID="lbladdress" runat="server" Text='<%# Eval("PresentAddress") %>' /><asp:TextBox ID="txtaddress" runat="server" Text='<%# Eval("PresentAddress") %>' Visible="false" /></td>
                        <td><asp:Label ID="lblphoneno" runat="server" Text='<%# Eval("PhoneNO") %>' /><asp:TextBox ID="txtPhone" runat="server" Text='<%# Eval("PhoneNO") %>' Visible="false" /></td>
                        <td><asp:Label ID="Lblmail" runat="server" Text='<%# Eval("Email") %>' /><asp:TextBox ID="txtmail" runat="server" Text='<%# Eval("Email") %>' Visible="false" /></td>
                        <td><%# Eval("MinName") %></td>
                        <td>
                            <asp:HiddenField ID="hfMappedID" runat="server" Value='<%# Eval("MappedPayaID") %>' />
                            <asp:HiddenField ID="hfUtin" runat="server" Value='<%# Eval("AgentUTIN") %>' />
                            <asp:LinkButton ID="lnkEdit" runat="server" Text="Edit" CommandName="edit" />
                            <asp:LinkButton ID="lnkUpdate" runat="server" Text="Update" CommandName="update" Visible="false" />
                            <asp:LinkButton ID="lnkCancel" runat="server" Text="Cancel" CommandName="cancel" Visible="false" />
                            <asp:LinkButton ID="lnkDelete" runat="server" Text="Check" CommandName="delete" CommandArgument='<%# Eval("AgentUTIN") %>' />
                        </td>
                    </tr>
                </ItemTemplate>
            </asp:Repeater>
            <asp:Repeater ID="RptHarmMappedPayer" runat="server" />
        </table>
    </form>
    <script>
        function ShowPopupGud() { alert(document.getElementById('LblGudMsg').innerText); }
        function ShowPopupBad() { alert(document.getElementById('lblBadMessage').innerText); }
        // The page methods, posted as JSON; their answers in "d".
        function callPage(method, data) {
            return fetch('<%= ResolveUrl("~/Tiers/ViewAbsorbPayer.aspx") %>/' + method, {
                method: 'POST', headers: { 'Content-Type': 'application/json; charset=utf-8' }, body: JSON.stringify(data || {})
            }).then(function (r) { return r.json(); }).then(function (r) {
                if (r.d && r.d.StatusMessage) alert(r.d.StatusMessage);
                return r.d;
            });
        }
        function value(id, v) { var e = document.getElementById(id); if (v !== undefined) e.value = v == null ? '' : v; return e.value; }
        function fetchPayer(mappedPayaId) {
            callPage('FetchUserInfo', { MappedPayaID: String(mappedPayaId) }).then(function (p) {
                value('txtAgentIdToUpdate', p.AgentID); value('txtAgentids', p.AgentUtin); value('txtTitles', p.Salutation);
                value('TxtAgentNames', p.AgentName); value('txtAddrss', p.PresentAddress); value('txtPhonenos', p.PhoneNo);
                value('txtmails', p.Email); value('hfSelectedPayerLgaId', p.LgaId); value('lgaList', p.LgaId);
            });
        }
        function savePayer() {
            callPage('UpadtetUserData', { cMappedInformation: {
                AgentID: value('txtAgentIdToUpdate'), AgentUtin: value('txtAgentids'), Salutation: value('txtTitles'),
                AgentName: value('TxtAgentNames'), PresentAddress: value('txtAddrss'), PhoneNo: value('txtPhonenos'),
                Email: value('txtmails'), LgaId: value('lgaList') || value('hfSelectedPayerLgaId') || 0,
                ReasonForRequest: value('txtreasonForRequest') } });
        }
        callPage('GetLocalGovtList').then(function (lgas) {
            (lgas || []).forEach(function (l) { document.getElementById('lgaList').add(new Option(l.LgaName, l.LgaId)); });
        });
    </script>
</body>
</html>
