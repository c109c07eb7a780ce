using System.Collections.Generic;

namespace EvriRen.Modules.LanraVexNews
{
    internal static partial class StringTable
    {
        internal static partial class StringLookup
        {
            // Strings of the page (Page_Load, OnPreRender, comments, gallery).
            private static readonly Dictionary<int, string> pageStrings = new Dictionary<int, string>
            {
                { 448, "ViewLanraVexNewsMainText.resx" },
                { 510, "ViewLanraVexNewsText.resx" },
                { 564, "SharedResources.resx" },
                { 608, "EventRegistration.resx" },
                { 656, "Comments.resx" },
                { 686, "" },  // image suffixes start empty
                { 1922, "Leave a comment" },  // default text
                { 2752, ":" },
                { 3248, "," },
                { 3394, ");" },
                { 3412, "|" },
                { 3418, ";" },
                { 3538, "&nbsp;" },
                { 3552, "Add comment" },  // default text
                { 3702, "Load more comments" },  // default text
                { 4008, "" },  // default text
                { 4016, "</span>" },
                { 4180, "Reply" },  // default text
                { 4214, "Delete comment" },  // default text
                { 4270, "Edit comment" },  // default text
                { 4322, "Update" },  // default text
                { 4398, "Cancel" },  // default text
                { 4456, "Are you sure you want to delete this comment?" },  // default text
                { 4612, "-->" },
                { 5426, "enUSenGBdeDEfrFResESitITnlNLplPLptBRruRUjaJPzhCN" },
                { 5526, "Street" },  // profile property key
                { 5596, "City" },  // profile property key
                { 5668, "Region" },  // profile property key
                { 5744, "Country" },  // profile property key
                { 5830, "PostalCode" },  // profile property key
                { 5886, "Telephone" },  // profile property key
                { 6368, "<div id=\"fb-root\"></div>" },
                { 6420, "<script type=\"text/javascript\">(function(d, s, id) {" },
                { 6528, " var js, fjs = d.getElementsByTagName(s)[0];" },
                { 6620, " if (d.getElementById(id)) return;" },
                { 6692, " js = d.createElement(s); js.id = id;" },
                { 6770, " js.src = \"//connect.facebook.net/" },
                { 6842, "/sdk.js#xfbml=1&appId=" },
                { 6890, "\";" },
                { 6898, " fjs.parentNode.insertBefore(js, fjs);" },
                { 6978, "}(document, 'script', 'facebook-jssdk'));" },
                { 7064, "window.fbAsyncInit = function () {" },
                { 7136, "FB.init({" },
                { 7158, "appId: '" },
                { 7178, "', status: 1, cookie: 1, xfbml: 1, version: 'v2.11' });" },
                { 7292, "\n};\n" },
                { 7304, "</script>" },
                { 7326, "<div class=\"fb-comments\" data-href=\"" },
                { 7402, "\" data-num-posts=\"" },
                { 7442, "5" },  // default number of posts
                { 7448, "\" data-colorscheme=\"" },
                { 7492, "\"></div>" },
                { 7512, "<div class=\"fbComments\">" },
                { 7564, "</div><!--fbComments-->" },
                { 7614, "}(document, 'script', 'facebook-jssdk'));</script>" },
                { 7718, "<div id=\"disqus_thread\"></div>" },
                { 7782, "<script type=\"text/javascript\">" },
                { 7848, "var disqus_shortname = '" },
                { 7900, "';" },
                { 7908, "var disqus_identifier = '" },
                { 7962, "var disqus_url = '" },
                { 8002, "var disqus_developer = " },
                { 8052, "(function() {" },
                { 8082, "var dsq = document.createElement('script'); dsq.type = 'text/javascript'; dsq.async = true;" },
                { 8268, "dsq.src = '//' + disqus_shortname + '.disqus.com/embed.js';" },
                { 8390, "(document.getElementsByTagName('head')[0] || document.getElementsByTagName('body')[0]).appendChild(dsq);" },
                { 8602, "})();" },
                { 8616, "<noscript>Please enable JavaScript to view <a href=\"http://disqus.com/?ref_noscript\">comments powered by Disqus</a></noscript>" },
                { 8872, "<a href=\"http://disqus.com\" class=\"dsq-brlink\">comments powered by <span class=\"logo-disqus\">Disqus</span></a>" },
                { 9096, "(function () {" },
                { 9128, "var s = document.createElement('script'); s.async = true;" },
                { 9246, "s.type = 'text/javascript';" },
                { 9304, "s.src = '//' + disqus_shortname + '.disqus.com/count.js';" },
                { 9422, "(document.getElementsByTagName('HEAD')[0] || document.getElementsByTagName('BODY')[0]).appendChild(s);" },
                { 9630, "}());" },
                { 9644, "<a href=\"" },
                { 9666, "\" class=\"lvnSocialLink\" target=\"_blank\">" },
                { 9750, "</a> | " },
                { 9768, "limit" },  // PastEventsLimit value
                { 9782, "&eld=" },
                { 9796, "&sc=2&eld=" },
                { 9820, "&sc=2" },
                { 9834, "&sc=1" },
                { 9848, "pm" },  // query-string key
                { 9856, "printpreview" },  // query-string value
                { 9884, "sc" },
                { 9892, "eld" },
                { 9902, "vm" },  // query-string key
                { 17352, "HtmlMeta" },
                { 17372, "eds__GmapsInitData" },
                { 17412, "EvriRenSolutions1_1_instance" },
                { 17472, "geometry" },
                { 17492, "places" },
                { 17508, "{" },
                { 17514, "portalid" },
                { 17534, "tabid" },
                { 17548, "language" },
                { 17568, "portalId:" },
                { 17590, "tabId:" },
                { 17606, "moduleId:" },
                { 17628, "pageTitle:'" },
                { 17654, "'" },
                { 17660, "\\'" },
                { 17668, "'," },
                { 17676, "localeCode:'" },
                { 17704, "numberOfItemsPerPage:" },
                { 17750, "}" },
                { 17756, "js/lanravexnews.loadmorearticles.infinitescrolling-1.0.js" },  // script path
                { 17874, "var lvnJs = lvnJs || {};" },
                { 17926, "lvnJs.lm" },
                { 17946, " = {\n  type: 'articleListing',\n  settings: {\n    " },
                { 18048, "nextStartIndex: " },
                { 18084, "params:" },
                { 18102, "moduleUrl:'" },
                { 18128, "',\n    ajaxPath: '" },
                { 18168, "ExternalServices/GetArticles.ashx',loadMoreId:'lvnMore_" },
                { 18282, "infiniteScroll: " },
                { 18318, "false" },
                { 18332, "true" },
                { 18344, ",addThis: " },
                { 18368, " addThisProfileId: '" },
                { 18412, " useCaptcha: " },
                { 18442, "moduleID:" },
                { 18464, "\n}\n" },
                { 18474, "LoadMoreArticlesText.Text" },  // resx key
                { 18528, "Load {1} more ({0} articles remain)" },
                { 18602, "LoadAllRemainingArticlesText.Text" },  // resx key
                { 18672, "Load remaining {0} items" },
                { 18724, "LoadMoreArticlesLoadingLabel.Text" },  // resx key
                { 18794, "Loading..." },
                { 18818, "<div class=\"lvn-load-more\" id=\"lvnMore_" },
                { 18900, "\" data-loading=\"false\" style=\"text-align:center;clear:both;\">\n        " },
                { 19044, "<a href=\"#\" class=\"lvn-load-more-button\" role=\"button\">\n     " },
                { 19170, "<span class=\"lvn-more-text\"><span>" },
                { 19242, "</a><div class=\"lvn-loading\"><span>" },
                { 19316, "</span>\n</div>" },
                { 19348, "\n</div>\n " },
                { 19370, "<div class=\"lvn-clearboth\"></div>" },
                { 19440, "ViewLanraVexNews.Page_Load" },
                { 20042, "').css('display', 'block');\n        jQuery('#" },
                { 20136, "').css('display', 'none'); },\n    onHideContactControlMessage: function () { jQuery('[id$=pnlContactFormMessageSent]').css('display', 'none'); jQuery('[id$=pnlContactInputForm]').css('display', ''); }\n};\n" },
                { 20710, "';\n lanraVexnewsVar.recaptcha.hasForms = true;\n var lvnCaptchaResponseField = document.getElementById('" },
                { 20920, "');\n                            if (lvnCaptchaResponseField) { lvnCaptchaResponseField.value = ''; }\n" },
                { 21556, "LanraVexNews-reCaptcha-SiteKey#1" },  // pass phrase
                { 21624, "LanraVexNewsSalt" },  // salt
                { 21660, "SHA1" },
                { 21708, "\nwindow.lanraVexnewsRecaptchaOnload = function () {\n  var lvnRc = lanraVexnewsVar.recaptcha;\n  lvnRc.loaded = 1;\n" },
                { 21938, "  if (lvnRc.eventRegistration === true) {\n    var lvnEvtField = '#' + lanraVexnewsVar.eventregistrationForm.captchaResponseHiddenFieldClientId;\n    lvnRc.show('[id$=divEventRegistrationCaptcha]', lvnEvtField, '" },
                { 22362, "', { 'theme': 'light', 'size': 'compact', 'tabindex': 0 });\n    jQuery(lvnEvtField).val('');\n    lanraVexnewsVar.eventregistrationForm.captchaOk = false;\n  }\n" },
                { 22682, "  if (lvnRc.contactForm === true) {\n    lvnRc.show('[id$=divContactFormCaptcha]', '[id$=hfContactFormCaptchaResponse]', '" },
                { 22928, "', {theme:'light', size:'normal', tabindex: 0});\n  }\n" },
                { 23038, "  if (lvnRc.commentsOn !== false) {\n    lvnRc.show('[id$=pnlCommentsCaptcha]', '[id$=hfCommentsFormCaptchaResponse]', '" },
                { 23280, "  if (lvnRc.commentsOn !== false) {\n    lvnRc.renderComments = function (c) {\n      jQuery(c || document).find('[id$=pnlCommentsCaptcha]').each(function (i, box) {\n        lvnRc.show(box, '[id$=hfCommentsFormCaptchaResponse]', lvnRc.commentsKey);\n      });\n    };\n    lvnRc.commentsKey = '" },
                { 23862, "';\n    lvnRc.renderComments(document);\n    jQuery(document).on('lanraVexnewsCommentsFormShown', function (e, form) { lvnRc.renderComments(form); });\n  }\n" },
                { 24172, "};\n(function () {\n  var sc = document.createElement('script');\n  sc.src = 'https://www.google.com/recaptcha/api.js?onload=lanraVexnewsRecaptchaOnload&render=explicit';\n  sc.async = 'async';\n  document.getElementsByTagName('head')[0].appendChild(sc);\n})();\n" },
                { 24688, "window.lanravexnewsJQ = window.jQuery;" },  // the jQuery alias the payment scripts call
                { 24906, "css/lanravexnews.common.css" },  // style sheet path
                { 25340, "\nlvnJs.articleVoting = {\n  selector: '#lvnVotingBox_" },
                { 25448, "',\n  settings: {\n    " },
                { 25494, "',\n    type: 'vote',\n    " },
                { 25548, "portalID:" },
                { 25570, "tabID:" },
                { 25586, "articleID:" },
                { 25872, "Video" },  // media type
                { 25886, "IE" },
                { 25894, "Internet Explorer" },
                { 25932, "/js/jquery.placeholder.min.js" },  // script path
                { 26252, "~/DesktopModules/LanraVexNews/Templates/" },
                { 26352, "DefaultThemeIndicator.txt" },  // marker file
                { 26406, ".css" },
                { 26856, " lanravexnews_container" },
                { 26906, " lvnTheme_" },
                { 26930, " lvnStyle_" },
                { 28150, "gallery/css/gallery_" },  // theme style folder
                { 28194, "js/gallery/jquery.lanravexnews.gallery.slider.js" },  // script path
                { 28294, "js/gallery/jquery.lanravexnews.gallery.thumb.js" },  // script path
                { 28392, "\nlvnJs.articleWrapper = jQuery('#" },
                { 28462, "');" },
                { 28472, "\nif (typeof lightbox === 'object' && lvnJs.articleWrapper.length !== 0) {" },
                { 28622, "\n  lightbox.option({\n  " },
                { 28672, "  wrapAround: true, resizeDuration: 500" },
                { 28754, "\n  });" },
                { 28770, "\n}\nvar lvnSlider = " },
                { 28812, "jQuery('.lvnSlider'" },
                { 28854, ").get(-1);" },
                { 28878, "\nif (lvnSlider) {\n" },
                { 28918, "  " },
                { 28926, "lvnJs.galleryInstance = new " },
                { 28986, "$JssorSlider$(lvnSlider," },
                { 29038, " {\n    $AutoPlay: true,\n   " },
                { 29096, " $ArrowKeyNavigation: 1,\n    $PauseOnHover: " },
                { 29188, "1\n  " },
                { 29200, ");\n  lvnSlider." },
                { 29234, "setAttribute('" },
                { 29266, "data-slider', 1" },
                { 29300, "\n  lvnSlider." },
                { 29330, "className += ' lvnJssorSliderActive';\n" },
                { 29410, "var lanraVexnewsPrintArticlePanelClientId = '" },
                { 29504, "';\nfunction lanraVexnewsPrintArticle() {\n  var pw = window.open('about:blank', 'lvnPrintWindow_" },
                { 29698, "', 'width=900');\n  var title = '" },
                { 29766, "';\n  var panel = document.getElementById(lanraVexnewsPrintArticlePanelClientId);\n  if (!panel || !pw) { return false; }\n  pw.document.write('<!DOCTYPE html><html><head><meta charset=\"utf-8\">');\n  pw.document.write('<title>' + title + '</title>');\n  pw.document.write('<style type=\"text/css\">body { margin: 20px; color: #000; }</style>');\n  pw.document.write('<meta name=\"title\" content=\"" },
                { 30544, "\" />');\n  pw.document.write('<link rel=\"stylesheet\" href=\"" },
                { 30664, "~" },
                { 30670, "\" type=\"text/css\">');\n  pw.document.write('</head><body><div class=\"" },
                { 30810, "\">' + panel.innerHTML + '</div></body></html>');\n  pw.document.close();\n  pw.focus();\n  setTimeout(function () { pw.print(); pw.close(); }, 500);\n  return false;\n}\n" },
                { 31836, "var addthis_config = addthis_config || {};\n(function (d) { var s = d.createElement('script'); s.async = true;" },
                { 32058, " s.src='//s7.addthis.com/js/300/addthis_widget.js'; d.body.appendChild(s); })(document);" },
                { 32238, "\n\nwindow.addthis_share = window.addthis_share || {};\naddthis_config.ui_508_compliant = true;\naddthis_config.ui_language = '" },
                { 32488, "';\naddthis_share.passthrough = { 'lang': '" },
                { 32576, "' };\naddthis_config.ui_click = false;\naddthis_config.data_track_addressbar = false;\n\naddthis_config.pubid = '" },
                { 32798, "';\n" },
                { 33212, "(function (id) { var f = document.getElementById(id); if (f) { f.value = ''; } })('" },
                { 34262, "');\nvar lvnComps = lanraVexnewsVar.components;\nlanraVexnewsVar.components.setUploadState = function (fieldId, state) {\n  if (!hfUploadFieldState) { return; }\n  var key = '|' + fieldId + ':', value = hfUploadFieldState.value || '|', at = value.lastIndexOf(key);\n  if (at !== -1) { value = value.substring(0, at) + value.substring(value.indexOf('|', at + 1)); }\n  hfUploadFieldState.value = value.replace(/\\|?$/, '') + key + state + '|';\n};\nif (document.getElementById('" },
                { 35202, "')) {\n  jQuery('[id^=lanravexnews_uploadAttachment_]').change(function () {\n    lvnComps.setUploadState(this.id.split('_').pop(), this.value ? '0' : '1');\n  });\n}\n" },
                { 35538, "','" },
                { 35548, "').value='';" },
                { 35576, "').click();" },
                { 35688, "$('#" },
                { 35700, "').datepicker({ format: '" },
                { 35754, "', autoclose: true });" },
                { 35954, "');\nlanraVexnewsVar.components.separator = '|';\n\n\nlanraVexnewsVar.components.readParentValues = function () {\n  var values = {};\n  var field = document.getElementById('" },
                { 36294, "');\n  var pairs = field ? field.value.split('|') : [];\n  for (var i = 0; i < pairs.length; i++) {\n    var pair = pairs[i].split(':');\n    if (pair.length === 2) { values[pair[0]] = pair[1]; }\n  }\n  return values;\n};\nlanraVexnewsVar.components.writeParentValues = function (values) {\n  var raw = '|';\n  for (var id in values) {\n    if (values.hasOwnProperty(id)) { raw += id + ':' + values[id] + '|'; }\n  }\n\n  document.getElementById('" },
                { 37166, "').value = raw;\n  return raw || '';\n};\nvar hfLastSelectedIndexChanged = document.getElementById('" },
                { 37364, "');\nvar lvnParentValueHiddenField = document.getElementById('" },
                { 37490, "');\nlanraVexnewsVar.components.lastChangedDropDownListField = document.getElementById('" },
                { 37668, "');\nlanraVexnewsVar.components.rememberParent = function (select, fieldId) {\n  var parentField = document.getElementById('" },
                { 37916, "');\n  if (!(parentField && select && fieldId)) { return; }\n  var values = lanraVexnewsVar.components.readParentValues();\n  values[fieldId] = select.value;\n  lanraVexnewsVar.components.writeParentValues(values);\n};\nlanraVexnewsVar.components.dropParent = function (id) {\n  var values = lanraVexnewsVar.components.readParentValues();\n  delete values[id];\n  lanraVexnewsVar.components.writeParentValues(values);\n  return document.getElementById('" },
                { 38806, "').value;\n};\nlanraVexnewsVar.components.scrollToLastChanged = function () {\n  if (!hfLastSelectedIndexChanged || !hfLastSelectedIndexChanged.value) {\n    return;\n  }\n  var select = jQuery('select[id*=\"_' + hfLastSelectedIndexChanged.value + '_\"]').first();\n  if (select[0]) {\n    jQuery('html, body').scrollTop(Math.max(select.offset().top - 120, 0));\n  }\n};\n\nlanraVexnewsVar.components.resetParents = function () {\n  document.getElementById('" },
                { 39696, "').value = '|';\n  lanraVexnewsVar.components.cached = {};\n  var last = document.getElementById('" },
                { 39892, "');\n  if (last) { last.value = ''; }\n  document.getElementById('" },
                { 40024, "').value = '|';\n};\n\nvar lanraVexnewsLastChangedHiddenField = document.getElementById('" },
                { 40200, "');\nvar lanraVexnewsCascadingParentValuesHiddenField = document.getElementById('" },
                { 40364, "');\nlanraVexnewsVar.ddlCFChanged = function (select, fieldId) {\n  if (!select) { return; }\n  if (hfLastSelectedIndexChanged) {\n    hfLastSelectedIndexChanged.value = fieldId;\n  }\n  lanraVexnewsVar.components.rememberParent(select, String(fieldId));\n};\nlanraVexnewsVar.components.hasParentValues = function () {\n  return lanraVexnewsCascadingParentValuesHiddenField.value !== '|';\n};\n\njQuery(function () {\n  if (!document.getElementById('" },
                { 41242, "')) {\n    return;\n  }\n  var lvnRegForm = jQuery('#" },
                { 41346, "').closest('form');\n  lvnRegForm.attr('data-lvn-cascading', 'true');\n  lanraVexnewsVar.components.scrollToLastChanged();\n});\n" },
                { 41958, "lanraVexnewsVar.edsComments" },
                { 42016, " = {\n  box: '.lvnComments',\n  tId:'" },
                { 42090, "',isArticleDetails:'" },
                { 42134, "',sortAsc:'" },
                { 45930, "RSS" },
                { 62774, ":px;image-height=" },
                { 62812, "Proportional" },
                { 62840, "Crop" },
                { 94050, "<!--LanraVexNewsGalleryLink itemid=" },
                { 94124, "ObjectID" },  // column name
                { 94144, "<!--/LanraVexNewsGalleryLink -->" },
                { 94212, "<!--LanraVexNewsImage pid=" },
                { 94268, ":width=" },
                { 94286, "resize=" },
                { 94304, "GalleryID" },
                { 94326, "FileName" },
                { 94346, "MediaType" },  // column name
                { 94368, "ViewLanraVexNews.ReplaceGalleryTokens" },
                { 119540, "OrderBy" },
            };
        }
    }
}
