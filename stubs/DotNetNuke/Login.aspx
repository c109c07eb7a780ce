<%-- Stand-in for DNN's sign-in page (code in DotNetNuke.Framework.LoginPage). --%>
<%@ Page Language="C#" AutoEventWireup="false" Inherits="DotNetNuke.Framework.LoginPage" %>
<!DOCTYPE html>
<html lang="en">
<head id="Head" runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="Form" runat="server">
        <div class="dnnForm dnnLoginService">
            <div class="dnnFormItem">
                <asp:Label ID="lblUsername" runat="server" AssociatedControlID="txtUsername" Text="Username:" />
                <asp:TextBox ID="txtUsername" runat="server" />
            </div>
            <div class="dnnFormItem">
                <asp:Label ID="lblPassword" runat="server" AssociatedControlID="txtPassword" Text="Password:" />
                <asp:TextBox ID="txtPassword" runat="server" TextMode="Password" />
            </div>
            <div class="dnnFormItem">
                <asp:Button ID="cmdLogin" runat="server" Text="Login" />
            </div>
            <asp:Label ID="lblMessage" runat="server" CssClass="dnnFormMessage dnnFormValidationSummary" EnableViewState="false" />
        </div>
    </form>
</body>
</html>
