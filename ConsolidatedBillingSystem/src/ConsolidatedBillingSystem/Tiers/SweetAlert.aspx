<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="SweetAlert.aspx.cs" Inherits="ConsolidatedBillingSystem.Tiers.SweetAlert" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>User</title></head>
<body>
    <form id="form1" runat="server">
        <pre id="userInfo"></pre>
        <pre id="userInfos"></pre>
    </form>
    <script>
        function call(method, target) {
            fetch("SweetAlert.aspx/" + method, { method: "POST", headers: { "Content-Type": "application/json; charset=utf-8" }, body: "{}" })
                .then(function (r) { return r.text(); })
                .then(function (text) { document.getElementById(target).textContent = text; });
        }
        call("FetchAllUserInfo", "userInfo");
        call("FetchUserInfos", "userInfos");
    </script>
</body>
</html>
