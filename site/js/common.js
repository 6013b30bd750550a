// Rulesets: a click on a row (id = UserID) opens the history of the user who made that ruleset.
document.addEventListener('DOMContentLoaded', function () {
    document.querySelectorAll('#rulelist tbody tr').forEach(function (row) {
        row.addEventListener('click', function () {
            var form = document.forms.HistoryList;
            form.elements.UserID3.value = row.id;
            form.submit();
        });
    });
});
