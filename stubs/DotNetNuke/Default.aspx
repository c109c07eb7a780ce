<%-- Stand-in for DNN's Default.aspx: the page that hosts the modules of a tab (code in DotNetNuke.Framework.DefaultPage). --%>
<%@ Page Language="C#" AutoEventWireup="false" Inherits="DotNetNuke.Framework.DefaultPage" %>
<!DOCTYPE html>
<html lang="en">
<head id="Head" runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body id="Body">
    <form id="Form" runat="server" enctype="multipart/form-data">
        <asp:ScriptManager ID="ScriptManager" runat="server" />
        <asp:PlaceHolder ID="SkinPlaceHolder" runat="server" />
    </form>
</body>
</html>
