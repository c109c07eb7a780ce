<%@ WebHandler Language="C#" Class="EvriRen.Modules.LanraVexNews.ExternalServices.GetArticles" %>
