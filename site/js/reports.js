// Reports: a click on a Top 200 Users row (id = UserID) opens that user's history; Refresh reloads the report.
document.querySelectorAll('#UsersTable tbody tr').forEach(function (row) {
    row.addEventListener('click', function () {
        var form = document.forms.UserHistoryList;
        form.elements.UserID3.value = row.id;
        form.submit();
    });
});
document.getElementById('RefreshButton').addEventListener('click', function () {
    location.reload();
});
