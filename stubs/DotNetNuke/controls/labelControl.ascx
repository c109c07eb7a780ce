<%-- Stand-in for DNN's ~/controls/labelControl.ascx: the label renders itself (DotNetNuke.UI.UserControls.LabelControl). --%>
<%@ Control Language="C#" AutoEventWireup="false" Inherits="DotNetNuke.UI.UserControls.LabelControl" %>
