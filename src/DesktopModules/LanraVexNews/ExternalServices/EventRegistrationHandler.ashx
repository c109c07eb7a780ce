<%@ WebHandler Language="C#" Class="EvriRen.Modules.LanraVexNews.Events.EventRegistrationHandler, EvriRen.Modules.LanraVexNews" %>
