/* LanraVexNews: the price of an event registration. Per-attendee prices (EventPayment's markup): #btnAddAttendee<mid>
   adds an attendee of the price type chosen beside it, a remove icon takes one away (within the button's limits); the
   price, discount, tax and total cells and the form's hfSelectedPayment ('costs': the attendees of each type) follow. */
function lanravexnewsMoney(value) {
    var parts = value.toFixed(CurrencyDecimalDigits).split('.');
    var text = parts[0].replace(/\B(?=(\d{3})+(?!\d))/g, CurrencyGroupSeparator) + (parts[1] ? CurrencyDecimalSeparator + parts[1] : '');
    return CurrencyPosition === 'prefix' ? CurrencySymbol + text : text + ' ' + CurrencySymbol;
}

function lanravexnewsRound(value) {
    return Math.round(value * 100) / 100;
}

/* A date-restricted price chosen (Article.DateRestrictionPaymentData.ViewHtml): kept in hfSelectedPayment, its sums shown. */
function lanravexnewsDatePrice(radio, selectedPaymentId) {
    var box = lanravexnewsJQ(radio).closest('div[id^=dateprices]');
    document.getElementById(selectedPaymentId).value = radio.value;
    box.contents().filter(function () { return !lanravexnewsJQ(this).hasClass('registrationdateprice'); }).remove();
    box.append(lanravexnewsJQ(radio).attr('data-sum'));
}

lanravexnewsJQ(function ($) {
    $('button[id^=btnAddAttendee]').each(function () {
        var button = $(this), costs = button.data('costs'), limits = button.data('limits'), mid = this.id.substring(14);
        if (!costs) {
            return;
        }
        var amounts = $(costs.inputs).find('input').map(function () { return parseFloat(this.value); }).get();
        var discounts = $(costs.discounts).find('.registrationtranscriptstart').map(function () {
            var value = $(this).next().text();
            return { from: parseInt($(this).text(), 10), amount: parseFloat(value.replace(/[^\d.]/g, '')) || 0, percent: value.indexOf('%') >= 0 };
        }).get();
        var counts = $.map(amounts, function (amount, i) { return i === 0 ? 1 : 0; });
        var type = $('<select></select>').insertBefore(button);
        var selectedPayment = $('#registrationcostattendee' + mid).siblings('input[id$=hfSelectedPayment]');
        $('#registrationtranscript' + mid).html(costs.discounts);

        function attendees() {
            var sum = 0;
            $.each(counts, function (i, count) { sum += count; });
            return sum;
        }

        function update() {
            var price = 0, discount = 0;
            $.each(counts, function (i, count) {
                price += count * amounts[i];
                $('#attendeecostnumbercontainer' + mid + '-' + i).attr('data-amount', count).toggle(count > 0).children('.attendeecostcount').text(count + ' x');
            });
            $.each(discounts, function (i, d) {
                if (attendees() >= d.from) {
                    discount = d.percent ? lanravexnewsRound(price * d.amount / 100) : d.amount;
                }
            });
            var tax = lanravexnewsRound((price - discount) * window['attendeeTaxValue' + mid]);
            $('#priceData' + mid).text(lanravexnewsMoney(price));
            $('#initialPaymentData' + mid).text(lanravexnewsMoney(discount));
            $('#totalTaxData' + mid).text(lanravexnewsMoney(tax));
            $('#totalCost' + mid).text(lanravexnewsMoney(price - discount + tax));
            selectedPayment.val("{'initialPayment':" + price + ",'discount':" + discount + ",'totalTax':" + tax + ",'initialPaymentAndTax':" + lanravexnewsRound(price - discount + tax) + ",'costs':[" + counts.join(',') + "]}");
        }

        $.each(amounts, function (i) {
            type.append($('<option></option>').val(i).text($('#attendeecostname' + mid + '-' + i).text()));
            $('#attendeecostnumbercontainer' + mid + '-' + i).prepend('<span class="attendeecostcount"></span>');
            $('#attendeecostremove' + mid + '-' + i).click(function () {
                if (attendees() > limits[0]) {
                    counts[i]--;
                    update();
                }
            });
        });
        button.show().click(function () {
            if (attendees() < limits[1]) {
                counts[type.val()]++;
                update();
            }
        });
        update();
    });
});
