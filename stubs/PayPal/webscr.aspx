<%@ Page Language="C#" %>
<%-- Stand-in for PayPal's payment page (an outside service), served by the site under /paypal/ (web.config appSetting
     PayPalUrl). It takes no payment: it answers "not paid" and marks nothing paid. --%>
<!DOCTYPE html>
<html><head><title>PayPal stand-in</title></head>
<body><p>PayPal stand-in: <%= HttpUtility.HtmlEncode(Request["amount"]) %> <%= HttpUtility.HtmlEncode(Request["currency_code"]) %> for "<%= HttpUtility.HtmlEncode(Request["item_name"]) %>" (registration <%= HttpUtility.HtmlEncode(Request["custom"]) %>): not paid.</p></body></html>
