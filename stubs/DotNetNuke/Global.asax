<%-- Stand-in for DNN's Global.asax (code in DotNetNuke.Web.Common.Internal.DotNetNukeHttpApplication). --%>
<%@ Application Inherits="DotNetNuke.Web.Common.Internal.DotNetNukeHttpApplication" Language="C#" %>
