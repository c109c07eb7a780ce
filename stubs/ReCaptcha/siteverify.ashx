<%@ WebHandler Language="C#" Class="SiteVerify" %>
// Stand-in for Google reCAPTCHA's siteverify service, served by the site itself (start.sh copies it to
// recaptcha/api/siteverify.ashx; web.config's ReCaptchaVerifyUrl points at it): success only for a non-empty response.
using System.Web;

public class SiteVerify : IHttpHandler
{
    public bool IsReusable
    {
        get { return true; }
    }

    public void ProcessRequest(HttpContext context)
    {
        context.Response.ContentType = "application/json";
        context.Response.Write("{\"success\": " + (string.IsNullOrEmpty(context.Request["response"]) ? "false" : "true") + "}");
    }
}
