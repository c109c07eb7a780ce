<%@ WebHandler Language="C#" Class="EvriRen.Modules.LanraVexNews.Documents.DocumentDownloadHandler" %>
