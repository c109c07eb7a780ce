<%-- Stand-in for DNN's sign-out (code in DotNetNuke.Framework.LogoffPage). --%>
<%@ Page Language="C#" AutoEventWireup="false" Inherits="DotNetNuke.Framework.LogoffPage" %>
