<%@ WebHandler Language="C#" Class="EvriRen.Modules.LanraVexNews.Voting.ArticleVotingHandler" %>
