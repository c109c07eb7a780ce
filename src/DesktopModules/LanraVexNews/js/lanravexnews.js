/* LanraVexNews: the module's client-side namespace, shared by the scripts the module writes into the page. */
var lanraVexnewsVar = lanraVexnewsVar || {};
lanraVexnewsVar.contactform = lanraVexnewsVar.contactform || {};
lanraVexnewsVar.eventregistrationForm = lanraVexnewsVar.eventregistrationForm || {};
lanraVexnewsVar.recaptcha = lanraVexnewsVar.recaptcha || {};

/* Renders a reCAPTCHA widget into each box matching container (a selector or an element); the widget's answer is
   written into the hidden field matching responseField (looked up in the box first, then in the page). */
lanraVexnewsVar.recaptcha.show = function (container, responseField, siteKey, options) {
    var boxes = typeof container === 'string' ? document.querySelectorAll(container) : [container];
    for (var i = 0; i < boxes.length; i++) {
        (function (box) {
            var field = box.querySelector(responseField) || document.querySelector(responseField);
            var target = box.querySelector('.lanravexnews-recaptcha') || box;
            var settings = {
                sitekey: siteKey,
                callback: function (response) { if (field) { field.value = response; } },
                'expired-callback': function () { if (field) { field.value = ''; } }
            };
            for (var name in options) {
                if (options.hasOwnProperty(name)) { settings[name] = options[name]; }
            }
            grecaptcha.render(target, settings);
        })(boxes[i]);
    }
};

/* Shows what an author link of the article opens: for [author:contact] (encrypted address, subject, form panel, title,
   width) the contact form, with the address in its hfContactFormID; for [author:fullinfo] (module id, user id, title,
   width) the author's full profile. */
lanraVexnewsVar.openAuthorBox = function (a, b, c) {
    var box = c;
    if (typeof c === 'string') {
        box = document.getElementById('edn_authorFullInfo_' + a + '_' + b);
    } else {
        box.querySelector('[id$=hfContactFormID]').value = a;
    }
    box.style.display = 'block';
    box.scrollIntoView();
};

/* Event sign-up radios ([BODY] of an event): the chosen answer is posted to the radio's data-serviceurl with the query
   string of its data-permalink; the radios then show the state the handler answers. */
document.addEventListener('change', function (e) {
    var radio = e.target;
    if (!radio.getAttribute || !radio.getAttribute('data-serviceurl')) { return; }
    var request = new XMLHttpRequest();
    request.open('POST', radio.getAttribute('data-serviceurl') + radio.getAttribute('data-permalink').split('#')[0]);
    request.setRequestHeader('Content-Type', 'application/x-www-form-urlencoded');
    request.onload = function () {
        var state = request.status === 200 ? JSON.parse(request.responseText).status : -1;
        var radios = document.getElementsByName(radio.name);
        for (var i = 0; i < radios.length; i++) { radios[i].checked = radios[i].value == state; }
    };
    request.send('status=' + radio.value);
});

/* The comment form's check, started by the control's window.onload, which names the fields (fname: the name, when the
   visitor is not signed in; txtNewComment: the comment): an empty field shows its error label instead of posting. */
var fname, txtNewComment;
function validateform() {
    var comment = document.getElementById(txtNewComment);
    var button = document.getElementById(txtNewComment.replace('tbAddComment', 'lbAddComment'));
    if (!comment || !button) { return; }
    button.addEventListener('click', function (e) {
        var blank = false;
        [[comment, 'lblAddCommentError'], [fname && document.getElementById(fname), 'lblAddCommentNameError']].forEach(function (field) {
            var label = field[0] && document.getElementById(txtNewComment.replace('tbAddComment', field[1]));
            if (label) {
                label.style.display = field[0].value.trim() ? 'none' : 'inline';
                blank = blank || !field[0].value.trim();
            }
        });
        if (blank) { e.preventDefault(); }
    });
}
