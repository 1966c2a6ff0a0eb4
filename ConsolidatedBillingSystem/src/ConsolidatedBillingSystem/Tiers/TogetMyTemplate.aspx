<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="PayerProfile.aspx.cs" Inherits="ConsolidatedBillingSystem.Tiers.PayerProfile" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Payer profile</title></head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:Label ID="Lblpayaname" runat="server" />
        <asp:Label ID="LblpayaAka" runat="server" />
        <asp:Label ID="LblpayaUtins" runat="server" />
        <asp:Label ID="lblGudStatus" runat="server" />
        <asp:Label ID="lblFailStatus" runat="server" />
        <asp:Label ID="Lblpayatype" runat="server" />
        <asp:PlaceHolder ID="PlaceHodaEditBar1" runat="server">
            <asp:Label ID="LblPayaemail" runat="server" />
            <asp:Label ID="Lblpayamobile" runat="server" />
            <asp:Label ID="Lblpayaaddrs" runat="server" />
        </asp:PlaceHolder>
        <asp:PlaceHolder ID="PlaceHodaEditBar" runat="server">
            <asp:Label ID="Lblutinedit" runat="server" />
        </asp:PlaceHolder>
        <asp:UpdatePanel ID="UpdatePanel6" runat="server"><ContentTemplate><asp:Label ID="LblMsg" runat="server" /></ContentTemplate></asp:UpdatePanel>
        <asp:Panel ID="PanelRevLocSetup" runat="server">
            <asp:TextBox ID="TxtBusName" runat="server" />
            <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate><asp:TextBox ID="TxtFName" runat="server" /></ContentTemplate></asp:UpdatePanel>
            <asp:UpdateProgress ID="UpdWaitImage" runat="server"><ProgressTemplate>Please wait...</ProgressTemplate></asp:UpdateProgress>
            <asp:TextBox ID="TxtLName" runat="server" />
            <asp:UpdatePanel ID="UpdatePanel2" runat="server"><ContentTemplate><asp:TextBox ID="TxtOName" runat="server" /></ContentTemplate></asp:UpdatePanel>
            <asp:UpdateProgress ID="UpdateProgress1" runat="server"><ProgressTemplate>Please wait...</ProgressTemplate></asp:UpdateProgress>
            <asp:UpdatePanel ID="UpdatePanel3" runat="server"><ContentTemplate><asp:TextBox ID="TxtPhNo" runat="server" /></ContentTemplate></asp:UpdatePanel>
            <asp:UpdateProgress ID="UpdateProgress2" runat="server"><ProgressTemplate>Please wait...</ProgressTemplate></asp:UpdateProgress>
            <asp:TextBox ID="TextBox1" runat="server" />
            <asp:UpdatePanel ID="UpdatePanel5" runat="server"><ContentTemplate><asp:Button ID="BtnReset" runat="server" Text="Reset" /></ContentTemplate></asp:UpdatePanel>
            <asp:PlaceHolder ID="PlcHodacatonly" runat="server" />
            <asp:Button ID="BtnSave" runat="server" Text="Save" />
            <asp:Label ID="Label1" runat="server" Text="E-mail" />
            <asp:TextBox ID="Txtmail" runat="server" />
            <asp:UpdatePanel ID="UpdatePanel4" runat="server"><ContentTemplate><asp:DropDownList ID="DdlGender" runat="server" /></ContentTemplate></asp:UpdatePanel>
            <asp:UpdatePanel ID="UpdatePanel7" runat="server"><ContentTemplate><asp:DropDownList ID="DdlMStatus" runat="server" /></ContentTemplate></asp:UpdatePanel>
            <asp:UpdatePanel ID="UpdatePanel8" runat="server"><ContentTemplate><asp:DropDownList ID="DropDownList1" runat="server" /></ContentTemplate></asp:UpdatePanel>
            <asp:TextBox ID="TxtJtbUtin" runat="server" />
        </asp:Panel>
    </form>
</body>
</html>
