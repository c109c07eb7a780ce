/* Article voting: a click on a [data-rate] link of the voting box (lvnJs.articleVoting, written by the view) posts the
   vote to ArticleVoting.ashx and shows the rating it answers. */
jQuery(function ($) {
    var voting = window.lvnJs && lvnJs.articleVoting;
    if (!voting) {
        return;
    }
    var box = $(voting.selector), s = voting.settings;
    box.on('click', '[data-rate]', function (e) {
        e.preventDefault();
        $.post(s.moduleUrl + 'ArticleVoting.ashx', { portalID: s.portalID, moduleID: s.moduleID, tabID: s.tabID, articleID: s.articleID, rate: $(this).data('rate') }, function (r) {
            box.find('.edn_rating').text(r.rating);
            box.find('.edn_votes').text(r.votes);
        }, 'json');
    });
});
