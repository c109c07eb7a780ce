/* LanraVexNews: "load more" button and infinite scrolling of an article list. The view writes each list's settings
   into lvnJs.lm<module id>; the service (moduleUrl + ajaxPath) answers {html, more} for the page's parameters (with
   its bare flags, such as &SRC) and a start: the list from that start. Its items are appended to the list, and the
   button takes the answer's button text (what remains), or is hidden after the last one. With infiniteScroll the next
   items load whenever the button is in view. */
jQuery(function ($) {
    $.each(window.lvnJs || {}, function (name, list) {
        if (list.type !== 'articleListing') { return; }
        var settings = list.settings, box = $('#' + settings.loadMoreId), start = settings.nextStartIndex;
        function load() {
            if (box.attr('data-loading') === 'true' || !box.is(':visible')) { return; }
            box.attr('data-loading', 'true');
            var data = $.extend({}, settings.params, { start: start });
            if (settings.params.localeCode) { data.language = settings.params.localeCode; }
            $.each(location.search.substring(1).split('&'), function (i, flag) { if (flag && flag.indexOf('=') < 0) { data[decodeURIComponent(flag)] = ''; } });
            $.getJSON(settings.moduleUrl + settings.ajaxPath, data).done(function (answer) {
                var items = $('#NewsItemIndex' + settings.moduleID), list = $('<div>').html(answer.html);
                if (items.length) { items.append(list.find('#NewsItemIndex' + settings.moduleID).contents()); } else { box.before(list.contents()); }
                start += settings.numberOfItemsPerPage;
                box.find('.lvn-more-text').replaceWith($(answer.button).find('.lvn-more-text'));
                if (!answer.more) { box.hide(); }
            }).always(function () {
                box.attr('data-loading', 'false');
            }).done(scrolled);
        }
        function scrolled() {
            if (settings.infiniteScroll && box.offset().top < $(window).scrollTop() + $(window).height()) { load(); }
        }
        box.on('click', '.lvn-load-more-button', function (e) {
            e.preventDefault();
            load();
        });
        $(window).on('scroll', scrolled);
        scrolled();
    });
});
