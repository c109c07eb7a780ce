/* LanraVexNews: the module's client-side namespace, shared by the scripts the module writes into the page. */
var lanraVexnewsVar = lanraVexnewsVar || {};
lanraVexnewsVar.recaptcha = lanraVexnewsVar.recaptcha || {};
lanraVexnewsVar.contactform = lanraVexnewsVar.contactform || {};
lanraVexnewsVar.eventregistrationForm = lanraVexnewsVar.eventregistrationForm || {};
