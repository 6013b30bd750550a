/*
 * Fetches the pages from the site that the shared fixture serves on its seeded database and checks
 * the HTML with substring, regex and count assertions. Each expected number follows from the
 * users, donations, dates and rulesets that SiteFixture inserts, so a change to those rows changes
 * these expectations.
 */
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using Xunit;

[Collection("site")]
public class PageTests {
    private readonly SiteFixture _site;

    public PageTests(SiteFixture site) {
        _site = site;
    }

    private static int Count(string html, string text) {
        // Regex.Escape makes the text match literally, so characters such as $ or ( in it carry no
        // regex meaning.
        return Regex.Matches(html, Regex.Escape(text)).Count;
    }

    [Fact]
    public void ReportsGetShowsOnlyTheDonationHeader() {
        var html = _site.Get("Reports.cshtml?UserID2=1");
        // Only users 1 (25.00) and 2 (10.50) gave more than 0, so there are 2 donations, their sum
        // 35.50 shows as $36, and the average is 35.50 / 2 = 17.75.
        Assert.Contains("Count: 2&nbsp", html);
        Assert.Contains("Total: $36&nbsp", html);
        Assert.Contains("Average: $17.75&nbsp", html);
        Assert.DoesNotContain("Top 200 Users", html);
        Assert.DoesNotContain("Total Users", html);

        // With every donation negated none is above 0, so the sum and average are NULL; negating again restores them.
        _site.Execute("UPDATE dialplans_test.Users SET Donation = -Donation");
        // The finally puts the donations back even if the request throws, since every class in the
        // site collection shares this one database.
        try {
            html = _site.Get("Reports.cshtml?UserID2=1");
        } finally {
            _site.Execute("UPDATE dialplans_test.Users SET Donation = -Donation");
        }
        Assert.Contains("Count: 0&nbsp", html);
        Assert.Contains("Total: $0&nbsp", html);
        Assert.Contains("Average: $0.00&nbsp", html);
    }

    [Fact]
    public void ReportsPostAddsCountsChangesAndTables() {
        var html = _site.Post("Reports.cshtml", "UserID2", "1");
        // From the seed: 5 users, of whom 2 are under a day old (1 and 5 hours), 3 under two days
        // (plus 36 hours), 3 under a week and 4 under two weeks (plus 10 days); 5 plus 11 rulesets
        // make 16.
        Assert.Contains("Total Users: 5<", html);
        Assert.Contains("New Users in past 1 day: 2<", html);
        Assert.Contains("New Users in past 2 days: 3<", html);
        Assert.Contains("New Users in past 7 days: 3<", html);
        Assert.Contains("New Users in past 14 days: 4<", html);
        Assert.Contains("Total Rulesets: 16<", html);
        Assert.Contains("New Rulesets in past 1 day: 1<", html);
        Assert.Contains("New Rulesets in past 2 days: 3<", html);
        Assert.Contains("New Rulesets in past 7 days: 4<", html);
        Assert.Contains("New Rulesets in past 14 days: 5<", html);
        // These fit the seeded times: users 2 in the past day against 1 the day before (100%) and
        // 3 in the past week against 1 the week before (200%); rulesets 1 against 2 (-50%) and 4
        // against 1 (300%).
        Assert.Equal(new[] { "100.00", "200.00", "-50.00", "300.00" },
            Regex.Matches(html, @"Change over previous \w+: (-?[\d.]+)%").Select(m => m.Groups[1].Value));
        // Users 4, 2 and 3 own 11, 3 and 2 rulesets; Bob's row ends with his seeded 2 and 10.50
        // and his count of 3.
        Assert.Matches(@"<tr id=""4""><td>Dee</td>.*\s*<tr id=""2""><td>Bob</td><td>Builder</td><td>bob@example.com</td><td>2</td><td>10.50</td><td>3</td>"
            + @".*\s*<tr id=""3""><td>Cy</td>", html);
        // User 5 owns no ruleset in the seed.
        Assert.DoesNotContain(@"<tr id=""5"">", html);
        Assert.Matches(@"<tr id=""US"" , data-countryName=""United States""><td>1</td><td>United States</td><td>3</td>", html);
        // Each of the 14 seeded countries has at least one ruleset: US 3, CA and GB 1 each, and
        // one each for the other 11.
        Assert.Equal(14, Count(html, "data-countryName="));
    }

    [Theory]
    [InlineData("Reports.cshtml?UserID2=2")]
    [InlineData("Reports.cshtml?UserID2=99")]
    [InlineData("Rulesets.cshtml?Days=7&UserID=3")]
    public void PagesRefuseAnyoneButAnAdministrator(string path) {
        var html = _site.Get(path);
        Assert.Contains("You must be an administrator to view this page", html);
        Assert.DoesNotContain("<table", html);
    }

    [Fact]
    public void RulesetsListsThePastDaysWithTheirCreators() {
        var html = _site.Get("Rulesets.cshtml?Days=7&UserID=1");
        Assert.Contains("<title>New Rulesets in Past 7  Days</title>", html);
        // Each row is joined as the tr id (the creator's UserID), the row number, the gateway
        // type, the place, NPA with NXX, a flag cell, the custom rule, the name and the email.
        var rows = Regex.Matches(html, @"<tr id=""(\d)"">\s*<td>(\d)</td>\s*<td>[^<]+</td>\s*<td>(\w+)</td>\s*<td>\s*([^<]*?)\s*</td>\s*<td>\s*([^<]*?)\s*</td>\s*<td>\s*(\w*)\s*</td>\s*<td>(\w+)</td>\s*<td>([^<]+)</td>\s*<td>([^<]+)</td>")
            .Select(m => string.Join("|", m.Groups.Values.Skip(1)));
        // The four rulesets under a week old run from the oldest (3 days) to the newest (2 hours);
        // a ruleset with NXX 0 shows only its NPA.
        Assert.Equal(new[] {
            "2|1|PBX|Toronto, ON|416||r2|Bob Builder|bob@example.com",
            "3|2|SBC|London, GB|20||r5|Cy Clark|cy@example.com",
            "2|3|PBX|Boston, MA|617||r4|Bob Builder|bob@example.com",
            "2|4|SBC|Seattle, WA|206-555|Yes|r1|Bob Builder|bob@example.com" }, rows);
    }

    [Fact]
    public void RulesetsSaysDayForOneDay() {
        // Only ruleset 1, created 2 hours ago, falls within one day.
        var html = _site.Get("Rulesets.cshtml?Days=1&UserID=1");
        Assert.Contains("<title>New Rulesets in Past 1  Day</title>", html);
        Assert.Equal(1, Count(html, "<tr id="));
    }

    [Fact]
    public void GetHistoryShowsOneUsersRulesets() {
        var html = _site.Post("GetHistory.cshtml", "UserID3", "2");
        Assert.Contains("<title>Ruleset History for Bob Builder (bob@example.com)</title>", html);
        // The [^,]+ stands for the creation date, which moves with NOW() at seeding.
        Assert.Matches(@"<tr id=""1"" data-src=""1,US,,SBC,Seattle,WA,206,555,0,[^,]+,1,r1,0,1,0,0,0,0,,,,,,,,""", html);
        Assert.Matches(@"<tr id=""2"" data-src=""2,CA,,PBX,Toronto,ON,416,0,0,", html);
        Assert.Matches(@"<td>Toronto, ON</td>\s*<td>416</td>\s*<td>r2</td>\s*<td></td>", html);
        Assert.Matches(@"<td>Seattle, WA</td>\s*<td>206-555</td>\s*<td>r1</td>\s*<td>Yes</td>", html);
        // User 2 owns rulesets 1, 2 and 4.
        Assert.Equal(3, Count(html, "data-src="));
        Assert.Equal(1, Count(html, "value=\"View\""));
    }

    [Fact]
    public void GetHistoryShowsTheCountryOutsideCanadaAndTheUnitedStates() {
        var html = _site.Post("GetHistory.cshtml", "UserID3", "3");
        Assert.Matches(@"<td>GB</td>\s*<td>London</td>", html);
        Assert.Matches(@"<td>US</td>\s*<td>Portland, OR</td>", html);
    }

    [Fact]
    public void RulesetsByCountryDrawsAJpegChart() {
        var response = _site.Http.GetAsync("RulesetsbyCountry.cshtml").Result;
        Assert.Equal(HttpStatusCode.OK, response.StatusCode);
        Assert.Equal("image/jpeg", response.Content.Headers.ContentType.MediaType);
        var jpeg = response.Content.ReadAsByteArrayAsync().Result;
        // 0xFF 0xC0 is the JPEG baseline frame marker; after the 2-byte length and 1-byte
        // precision, bytes 5 to 6 hold the height and 7 to 8 the width, both big-endian, so this
        // is 400 high and 1200 wide. The range stops 9 short of the end so that frame + 8 stays in
        // bounds.
        var frame = Enumerable.Range(0, jpeg.Length - 9).First(i => jpeg[i] == 0xFF && jpeg[i + 1] == 0xC0);
        Assert.Equal(400, jpeg[frame + 5] << 8 | jpeg[frame + 6]);
        Assert.Equal(1200, jpeg[frame + 7] << 8 | jpeg[frame + 8]);
    }
}
