/*
 * Builds an administrator report page for a database of users and rulesets. It opens a MySQL
 * connection from a configured connection string that is filled in with environment values, runs a
 * fixed series of count and aggregate queries, and then writes the HTML response piece by piece.
 * Execute does all the work and keeps all its state in locals: every query runs first, the
 * percentage changes are derived from those counts, and only then does output begin. What is
 * rendered depends on two checks, in order: the requesting user's Class must equal "Admin", and
 * the detailed panels appear only on a POST request. The UserID read from the request is echoed
 * into links and hidden form fields so the pages they lead to receive it too.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Configuration;

namespace ASP
{
    /// <summary>
    /// Page class whose Execute method produces the whole response. The class keeps no fields, so
    /// each request's data exists only inside one Execute call.
    /// </summary>
    public class _Page_Reports_cshtml : System.Web.WebPages.WebPage
    {
        /// <summary>
        /// Empty constructor with no setup; everything the page needs is created inside Execute.
        /// </summary>
        public _Page_Reports_cshtml()
        {
        }

        /// <summary>
        /// Returns the HttpApplication handling the current request, read straight from the page's
        /// Context each time it is accessed.
        /// </summary>
        protected System.Web.HttpApplication ApplicationInstance
        {
            get
            {
                return this.Context.ApplicationInstance;
            }
        }

        /// <summary>
        /// Runs once per request. It first gathers every figure from the database and then writes
        /// the page. The admin check comes only after all queries have run, so a non-admin request
        /// still issues every query before it receives the refusal text. Any database or conversion
        /// error in the query phase throws before any HTML is written.
        /// </summary>
        public override void Execute()
        {
            // The stored connection string is a format template read by the name UCDialplansDB. If
            // no entry has that name, the indexer returns null and reading ConnectionString throws
            // before anything else happens.
            string connectionString = System.Configuration.ConfigurationManager.ConnectionStrings["UCDialplansDB"].ConnectionString;
            // These four environment values fill the template's placeholders by position, in the
            // order server, database, user, password. Their order in the Format call must match
            // the slot order in the configured string.
            string dbServer = Environment.GetEnvironmentVariable("DB_SERVER");
            string dbDatabase = Environment.GetEnvironmentVariable("DB_DATABASE");
            string dbUser = Environment.GetEnvironmentVariable("DB_USERNAME");
            string dbPassword = Environment.GetEnvironmentVariable("DB_PASSWORD");

            // string.Format substitutes by position. An unset variable comes back as null and
            // formats as an empty string, so a missing value gives an incomplete connection string
            // rather than an exception here. For example, if DB_PASSWORD is not set, slot {3}
            // becomes empty.
            connectionString = string.Format(connectionString, dbServer, dbDatabase, dbUser, dbPassword);
            // HttpRequest's indexer looks the key up across the query string, form fields, cookies
            // and server variables, so UserID2 may arrive by any of them; it is null when absent.
            // The value is later written back into links and into hidden inputs, one of which also
            // uses the name UserID2.
            string UserID = Request["UserID2"];

            // Opens the database from a connection string plus a provider name rather than from a
            // named configured database. This single connection serves every query below.
            var db = WebMatrix.Data.Database.OpenConnectionString(connectionString, "MySqlConnector");

            // Running row number for the countries table. It starts at 1 and rises by one per
            // country row, so the first country, the one with the most rulesets, is numbered 1.
            int Count = 1;

            // User figures: the total, the counts of users created in the last 1, 2, 7 and 14
            // days, and the two percentage changes derived from those counts.
            dynamic Usercount;
            decimal OneDayCount;
            decimal TwoDayCount;
            decimal SevenDayCount;
            decimal FourteenDayCount;
            decimal UserChange;
            decimal WeekChange;

            // Ruleset figures, arranged the same way as the user figures above, with an R prefix
            // on the windowed counts.
            dynamic Rulecount;
            decimal ROneDayCount;
            decimal RTwoDayCount;
            decimal RSevenDayCount;
            decimal RFourteenDayCount;
            decimal RuleChange;
            decimal RuleWeekChange;

            // Row sets returned by db.Query. Countries feeds the numbered countries table and
            // TopUsers feeds the top-200 table; both are enumerated only inside the POST branch.
            dynamic Countries;
            dynamic TopUsers;

            // Holds the Class column of the requesting user's row. The page compares it to "Admin"
            // before rendering anything beyond the head.
            dynamic UserClass;   //Check Admin
            string query = "SELECT Class FROM Users WHERE UserID = @0";
            // UserID is passed as parameter @0 rather than spliced into the SQL text. When no row
            // matches, QueryValue yields null, which never equals "Admin", so the page falls
            // through to the refusal message.
            UserClass = db.QueryValue(query, UserID);

            // User calcs
            query = "SELECT COUNT(*) AS Total FROM Users";
            // Kept as dynamic and written out as-is, unlike the windowed counts, which are
            // converted to decimal for the percentage arithmetic.
            Usercount = db.QueryValue(query);

            // Each window is a rolling span that ends at the database server's current time, not a
            // calendar day. INTERVAL 1 DAY counts users whose CreateDate falls within the last 24
            // hours. The windows nest, so the 2-day count includes every user in the 1-day count.
            query = "SELECT COUNT(*) AS Total FROM Users WHERE CreateDate >= Now() - INTERVAL 1 DAY";
            // Assigning the dynamic COUNT result to decimal converts the database's integer count
            // at run time. That conversion is what allows the decimal division further down.
            OneDayCount = db.QueryValue(query);

            query = "SELECT COUNT(*) AS Total FROM Users WHERE CreateDate >= Now() - INTERVAL 2 DAY";
            TwoDayCount = db.QueryValue(query);

            query = "SELECT COUNT(*) AS Total FROM Users WHERE CreateDate >= Now() - INTERVAL 7 DAY";
            SevenDayCount = db.QueryValue(query);

            query = "SELECT COUNT(*) AS Total FROM Users WHERE CreateDate >= Now() - INTERVAL 14 DAY";
            FourteenDayCount = db.QueryValue(query);

            // UserChange compares the last 24 hours with the 24 hours before that; the previous
            // day is the 2-day count minus the 1-day count. Example: OneDayCount 5 and TwoDayCount
            // 8 give a previous day of 3, so (5 - 3) / 3 * 100 = 66.666..., shown later as 66.67.
            UserChange = 0;
            // The guard prevents division by zero. When the previous day had no new users, the
            // change stays 0 even if the last day had some, so a rise from 0 to 4 shows as 0.00%.
            if (TwoDayCount - OneDayCount != 0)
            {
                UserChange = ((OneDayCount - (TwoDayCount - OneDayCount)) / (TwoDayCount - OneDayCount)) * 100;
            }

            // WeekChange applies the same method to 7-day periods. Example: SevenDayCount 10 and
            // FourteenDayCount 14 give a previous week of 4, so (10 - 4) / 4 * 100 = 150. A drop
            // from 6 users to 3 gives (3 - 6) / 6 * 100 = -50.
            WeekChange = 0;
            if (FourteenDayCount - SevenDayCount != 0)
            {
                // The previous week here means days 8 to 14 back. When that span is empty, the
                // guard above leaves WeekChange at 0.
                WeekChange = ((SevenDayCount - (FourteenDayCount - SevenDayCount)) / (FourteenDayCount - SevenDayCount)) * 100;
            }

            // Rules calcs
            query = "SELECT COUNT(*) AS Total FROM Rulesets;";
            // Ruleset counts mirror the user counts but filter on the Rulesets.Date column instead
            // of CreateDate.
            Rulecount = db.QueryValue(query);

            // Counts rulesets whose Date is within the last 24 hours, measured from the database's
            // clock at the moment this query runs.
            query = "SELECT COUNT(*) AS Total FROM Rulesets WHERE Date >= Now() - INTERVAL 1 DAY";
            ROneDayCount = db.QueryValue(query);

            query = "SELECT COUNT(*) AS Total FROM Rulesets WHERE Date >= Now() - INTERVAL 2 DAY";
            RTwoDayCount = db.QueryValue(query);

            query = "SELECT COUNT(*) AS Total FROM Rulesets WHERE Date >= Now() - INTERVAL 7 DAY";
            RSevenDayCount = db.QueryValue(query);

            query = "SELECT COUNT(*) AS Total FROM Rulesets WHERE Date >= Now() - INTERVAL 14 DAY";
            RFourteenDayCount = db.QueryValue(query);

            // Same formula as UserChange, applied to ruleset counts. Example: ROneDayCount 12 and
            // RTwoDayCount 20 give a previous day of 8, so (12 - 8) / 8 * 100 = 50.
            RuleChange = 0;
            if (RTwoDayCount - ROneDayCount != 0)
            {
                RuleChange = ((ROneDayCount - (RTwoDayCount - ROneDayCount)) / (RTwoDayCount - ROneDayCount)) * 100;
            }

            // Weekly ruleset change, guarded the same way: when no rulesets fall in days 8 to 14
            // back, the result stays 0.
            RuleWeekChange = 0;
            if (RFourteenDayCount - RSevenDayCount != 0)
            {
                RuleWeekChange = ((RSevenDayCount - (RFourteenDayCount - RSevenDayCount)) / (RFourteenDayCount - RSevenDayCount)) * 100;
            }

            //rulesets by country
            query = "SELECT DialRules.CountryName as Country, DialRules.CountryID, count(*) as Rulesets, MAX(Rulesets.Date) AS LastUsed FROM Rulesets INNER JOIN DialRules ON DialRules.CountryID = Rulesets.CountryID GROUP BY DialRules.CountryName, DialRules.CountryID ORDER BY Count(*) DESC ";
            // Groups rulesets by country through an inner join with DialRules. Countries without
            // any ruleset, and rulesets whose CountryID has no DialRules row, are left out. Rows
            // come back with the most rulesets first, and LastUsed is the latest ruleset date for
            // each country.
            Countries = db.Query(query);

            //top 200 users
            query = "SELECT Users.UserID, Users.FirstName, Users.LastName, Users.EmailAddress, Users.DonationCount, Users.Donation, Count(*) AS Frequency, MAX(Rulesets.Date) AS LastSeen FROM Rulesets INNER JOIN Users ON Rulesets.UserID = Users.UserID GROUP BY Users.UserID, Users.FirstName, Users.LastName, Users.EmailAddress, Users.DonationCount, Users.Donation ORDER BY Frequency DESC LIMIT 200";
            // Ranks users by how many rulesets they have and keeps the first 200; the inner join
            // drops users with no rulesets. Frequency is each user's ruleset count and LastSeen
            // the date of their newest ruleset.
            TopUsers = db.Query(query);

            //Donation Stats
            query = "SELECT COUNT(Donation) AS 'Count', AVG(Donation) AS 'Average', SUM(Donation) AS 'Total' FROM Users WHERE Donation > 0";
            // Only users with a positive Donation are aggregated. When there are none, COUNT gives
            // 0 while AVG and SUM give NULL, which is why the output below falls back to 0 for
            // Total and Average.
            dynamic DonationStats = db.QuerySingle(query);

            // Output starts here. Everything before this point only runs SELECT queries and
            // arithmetic, so a failed query ends the request before any markup is sent.
            this.Output.Write("\r\n\r\n");
            this.Output.Write("<!DOCTYPE html>\r\n");
            this.Output.Write("\r\n");
            this.Output.Write("<html");
            this.WriteLiteral(" lang=\"en\"");
            this.WriteLiteral(">\r\n");
            this.WriteLiteral("<head>\r\n");
            this.WriteLiteral("    <meta");
            this.WriteLiteral(" charset=\"utf-8\"");
            this.WriteLiteral(" />\r\n    <title>Usage Reports</title>\r\n");
            this.WriteLiteral("    <link");
            this.WriteLiteral(" rel=\"stylesheet\"");
            this.WriteLiteral(" type=\"text/css\"");
            // The stylesheet path is resolved with Href, which turns the app-relative ~/ path into
            // a URL under the application's root.
            this.WriteAttribute("href", new System.Web.WebPages.Instrumentation.PositionTagged<string>(" href=\"", 4412), new System.Web.WebPages.Instrumentation.PositionTagged<string>("\"", 4439), new System.Web.WebPages.AttributeValue(new System.Web.WebPages.Instrumentation.PositionTagged<string>("", 4419), new System.Web.WebPages.Instrumentation.PositionTagged<object>(
this.Href("~/style/rulelist.css")
, 4419), false));
            this.WriteLiteral(" />\r\n");
            this.WriteLiteral("</head>\r\n");
            this.WriteLiteral("<body>\r\n");
            // Admin gate. UserClass is dynamic, so this is a run-time string comparison that is
            // exact and case-sensitive: a Class of "admin" does not pass.
            if (UserClass == "Admin")
            {
                // The header with the donation summary shows for admins on any request method; the
                // detailed panels further down also require a POST.
                this.WriteLiteral("        <header>\r\n");
                this.WriteLiteral("            <div");
                this.WriteLiteral(" style=\"overflow:hidden; position: relative; text-align:right; float:right; margin-top: 0em; width:10em;\"");
                this.WriteLiteral(">\r\n");
                this.WriteLiteral("                <INPUT");
                this.WriteLiteral(" id=\"RefreshButton\"");
                this.WriteLiteral(" TYPE=\"button\"");
                this.WriteLiteral(" VALUE=\"Refresh\"");
                this.WriteLiteral(">\r\n");
                this.WriteLiteral("            </div>\r\n");
                this.WriteLiteral("            <h1>Reports</h1>\r\n");
                this.WriteLiteral("            <strong>Database Size:</strong> PutAnAtSymbolHeredbSize.database_size&nbsp&nbsp&nbsp&nbsp&nbsp&nbsp&nbsp&nbsp&nbsp&nbsp&nbsp&nbsp&nbsp&nbsp&nbsp&nbsp&nbsp&nbsp&nbsp&nbsp&nbsp&nbsp&nbsp&nbsp&nbsp\r\n");
                this.WriteLiteral("            <strong>Donations:</strong> Count: ");
                // Write HTML-encodes the value before writing it, whereas WriteLiteral writes its
                // text unchanged.
                this.Write(DonationStats.Count);
                this.WriteLiteral("&nbsp&nbsp&nbsp&nbsp&nbsp\r\n");
                this.WriteLiteral("            Total: ");
                // The ?? fallback covers the NULL SUM when no donations exist. The "$0" custom
                // format prints a literal dollar sign and rounds to a whole number, so 1234.6
                // becomes $1235.
                this.Write((DonationStats.Total ?? 0).ToString("$0"));
                this.WriteLiteral("&nbsp&nbsp&nbsp&nbsp&nbsp\r\n");
                this.WriteLiteral("            Average: ");
                // "$0.00" keeps two decimals, so an average of 12.346 prints as $12.35; with no
                // donations it prints $0.00.
                this.Write((DonationStats.Average ?? 0).ToString("$0.00"));
                this.WriteLiteral("&nbsp&nbsp&nbsp&nbsp&nbsp\r\n");
                this.WriteLiteral("        </header>\r\n");

                // IsPost is true only for a POST request. An admin who opens the page with a plain
                // GET sees the header and the script include but none of the figures, tables or
                // forms.
                if (IsPost)
                {
                    this.WriteLiteral("            <div");
                    this.WriteLiteral(" style=\"overflow:hidden; position: relative; text-align:left; float:left; margin-top: 0em; margin-bottom: 1em; width:46em;\"");
                    this.WriteLiteral(">\r\n");

                    this.WriteLiteral("                <div");
                    this.WriteLiteral(" style=\"overflow:hidden; position: relative; text-align:left; float:left; margin-top: 0em; width:20em;\"");
                    this.WriteLiteral(">\r\n");
                    this.WriteLiteral("                    <a");
                    // Each count links to a detail page with a Days value matching its query
                    // window (9999 for the total, 1, 2, 7 or 14 for the others) and the current
                    // UserID after UserID=. The fixed prefix is marked literal and written as is,
                    // while UserID is not marked literal and so is HTML-encoded.
                    this.WriteAttribute("href", new System.Web.WebPages.Instrumentation.PositionTagged<string>(" href=\"", 5573), new System.Web.WebPages.Instrumentation.PositionTagged<string>("\"", 5645), new System.Web.WebPages.AttributeValue(new System.Web.WebPages.Instrumentation.PositionTagged<string>("", 5580), new System.Web.WebPages.Instrumentation.PositionTagged<object>("https://www.statshost.example/Users.cshtml?Days=9999&UserID=", 5580), true), new System.Web.WebPages.AttributeValue(new System.Web.WebPages.Instrumentation.PositionTagged<string>("", 5638), new System.Web.WebPages.Instrumentation.PositionTagged<object>(
UserID
, 5638), false));
                    this.WriteLiteral(">Total Users: ");
                    // Written as the raw dynamic COUNT(*) value, with no formatting applied.
                    this.Write(Usercount);
                    this.WriteLiteral("</a><BR>\r\n");
                    this.WriteLiteral("                    <a");
                    this.WriteAttribute("href", new System.Web.WebPages.Instrumentation.PositionTagged<string>(" href=\"", 5703), new System.Web.WebPages.Instrumentation.PositionTagged<string>("\"", 5772), new System.Web.WebPages.AttributeValue(new System.Web.WebPages.Instrumentation.PositionTagged<string>("", 5710), new System.Web.WebPages.Instrumentation.PositionTagged<object>("https://www.statshost.example/Users.cshtml?Days=1&UserID=", 5710), true), new System.Web.WebPages.AttributeValue(new System.Web.WebPages.Instrumentation.PositionTagged<string>("", 5765), new System.Web.WebPages.Instrumentation.PositionTagged<object>(
UserID
, 5765), false));
                    this.WriteLiteral(">New Users in past 1 day: ");
                    // The windowed counts are decimals here, but COUNT results have no fractional
                    // part, so they print as whole numbers such as 5.
                    this.Write(OneDayCount);
                    this.WriteLiteral("</a><BR>\r\n");
                    this.WriteLiteral("                    <a");
                    this.WriteAttribute("href", new System.Web.WebPages.Instrumentation.PositionTagged<string>(" href=\"", 5846), new System.Web.WebPages.Instrumentation.PositionTagged<string>("\"", 5915), new System.Web.WebPages.AttributeValue(new System.Web.WebPages.Instrumentation.PositionTagged<string>("", 5853), new System.Web.WebPages.Instrumentation.PositionTagged<object>("https://www.statshost.example/Users.cshtml?Days=2&UserID=", 5853), true), new System.Web.WebPages.AttributeValue(new System.Web.WebPages.Instrumentation.PositionTagged<string>("", 5908), new System.Web.WebPages.Instrumentation.PositionTagged<object>(
UserID
, 5908), false));
                    this.WriteLiteral(">New Users in past 2 days: ");
                    this.Write(TwoDayCount);
                    this.WriteLiteral("</a><BR>\r\n");
                    // Shows UserChange with two decimals and a percent sign, so 66.666... prints
                    // as 66.67%.
                    this.WriteLiteral("                    Change over previous day: ");
                    this.Write(UserChange.ToString("0.00"));
                    this.WriteLiteral("%<BR>\r\n");
                    this.WriteLiteral("                </div>\r\n");
                    this.WriteLiteral("                <div");
                    this.WriteLiteral(" style=\"overflow:hidden; position: relative; text-align:left; float:left; margin-top: 0em; width:20em;\"");
                    this.WriteLiteral(">\r\n");
                    this.WriteLiteral("                    <a");
                    this.WriteAttribute("href", new System.Web.WebPages.Instrumentation.PositionTagged<string>(" href=\"", 6225), new System.Web.WebPages.Instrumentation.PositionTagged<string>("\"", 6294), new System.Web.WebPages.AttributeValue(new System.Web.WebPages.Instrumentation.PositionTagged<string>("", 6232), new System.Web.WebPages.Instrumentation.PositionTagged<object>("https://www.statshost.example/Users.cshtml?Days=7&UserID=", 6232), true), new System.Web.WebPages.AttributeValue(new System.Web.WebPages.Instrumentation.PositionTagged<string>("", 6287), new System.Web.WebPages.Instrumentation.PositionTagged<object>(
UserID
, 6287), false));
                    this.WriteLiteral(">New Users in past 7 days: ");
                    this.Write(SevenDayCount);
                    this.WriteLiteral("</a><BR>\r\n");
                    this.WriteLiteral("                    <a");
                    this.WriteAttribute("href", new System.Web.WebPages.Instrumentation.PositionTagged<string>(" href=\"", 6369), new System.Web.WebPages.Instrumentation.PositionTagged<string>("\"", 6439), new System.Web.WebPages.AttributeValue(new System.Web.WebPages.Instrumentation.PositionTagged<string>("", 6376), new System.Web.WebPages.Instrumentation.PositionTagged<object>("https://www.statshost.example/Users.cshtml?Days=14&UserID=", 6376), true), new System.Web.WebPages.AttributeValue(new System.Web.WebPages.Instrumentation.PositionTagged<string>("", 6432), new System.Web.WebPages.Instrumentation.PositionTagged<object>(
UserID
, 6432), false));
                    this.WriteLiteral(">New Users in past 14 days: ");
                    this.Write(FourteenDayCount);
                    this.WriteLiteral("</a><BR>\r\n");

                    // Fixed relative link to a monthly breakdown page; unlike the count links, it
                    // carries no UserID.
                    this.WriteLiteral("                    <a");
                    this.WriteLiteral(" href=\"NewUsersByMonth.cshtml\"");
                    this.WriteLiteral(">New Users By Month</a><BR>\r\n");

                    this.WriteLiteral("                    Change over previous week: ");
                    // Weekly change, formatted like the daily one; a negative value prints with a
                    // leading minus, such as -50.00%.
                    this.Write(WeekChange.ToString("0.00"));
                    this.WriteLiteral("%<BR>\r\n");
                    this.WriteLiteral("                </div>\r\n");
                    this.WriteLiteral("            </div>\r\n");

                    this.WriteLiteral("            <div");
                    this.WriteLiteral(" style=\"overflow: hidden; position: relative; text-align: left; float: left; margin-top: 0em; width: 46em;\"");
                    this.WriteLiteral(">\r\n");

                    this.WriteLiteral("                <div");
                    this.WriteLiteral(" style=\"overflow:hidden; position: relative; text-align:left; float:left; margin-top: 0em; width:20em;\"");
                    this.WriteLiteral(">\r\n");
                    this.WriteLiteral("                    <a");
                    // Ruleset links follow the same Days scheme as the user links above but point
                    // at the ruleset detail page.
                    this.WriteAttribute("href", new System.Web.WebPages.Instrumentation.PositionTagged<string>(" href=\"", 6980), new System.Web.WebPages.Instrumentation.PositionTagged<string>("\"", 7055), new System.Web.WebPages.AttributeValue(new System.Web.WebPages.Instrumentation.PositionTagged<string>("", 6987), new System.Web.WebPages.Instrumentation.PositionTagged<object>("https://www.statshost.example/Rulesets.cshtml?Days=9999&UserID=", 6987), true), new System.Web.WebPages.AttributeValue(new System.Web.WebPages.Instrumentation.PositionTagged<string>("", 7048), new System.Web.WebPages.Instrumentation.PositionTagged<object>(
UserID
, 7048), false));
                    this.WriteLiteral(">Total Rulesets: ");
                    this.Write(Rulecount);
                    this.WriteLiteral("</a><BR>\r\n");
                    this.WriteLiteral("                    <a");
                    this.WriteAttribute("href", new System.Web.WebPages.Instrumentation.PositionTagged<string>(" href=\"", 7116), new System.Web.WebPages.Instrumentation.PositionTagged<string>("\"", 7188), new System.Web.WebPages.AttributeValue(new System.Web.WebPages.Instrumentation.PositionTagged<string>("", 7123), new System.Web.WebPages.Instrumentation.PositionTagged<object>("https://www.statshost.example/Rulesets.cshtml?Days=1&UserID=", 7123), true), new System.Web.WebPages.AttributeValue(new System.Web.WebPages.Instrumentation.PositionTagged<string>("", 7181), new System.Web.WebPages.Instrumentation.PositionTagged<object>(
UserID
, 7181), false));
                    this.WriteLiteral(">New Rulesets in past 1 day: ");
                    this.Write(ROneDayCount);
                    this.WriteLiteral("</a><BR>\r\n");
                    this.WriteLiteral("                    <a");
                    this.WriteAttribute("href", new System.Web.WebPages.Instrumentation.PositionTagged<string>(" href=\"", 7265), new System.Web.WebPages.Instrumentation.PositionTagged<string>("\"", 7337), new System.Web.WebPages.AttributeValue(new System.Web.WebPages.Instrumentation.PositionTagged<string>("", 7272), new System.Web.WebPages.Instrumentation.PositionTagged<object>("https://www.statshost.example/Rulesets.cshtml?Days=2&UserID=", 7272), true), new System.Web.WebPages.AttributeValue(new System.Web.WebPages.Instrumentation.PositionTagged<string>("", 7330), new System.Web.WebPages.Instrumentation.PositionTagged<object>(
UserID
, 7330), false));
                    this.WriteLiteral(">New Rulesets in past 2 days: ");
                    this.Write(RTwoDayCount);
                    this.WriteLiteral("</a><BR>\r\n");
                    this.WriteLiteral("                    Change over previous day: ");
                    // Ruleset daily change, shown as 0.00% whenever the previous day had no
                    // rulesets.
                    this.Write(RuleChange.ToString("0.00"));
                    this.WriteLiteral("%<BR>\r\n");
                    this.WriteLiteral("                </div>\r\n");
                    this.WriteLiteral("                <div");
                    this.WriteLiteral(" style=\"overflow:hidden; position: relative; text-align:left; float:left; margin-top: 0em; width:20em;\"");
                    this.WriteLiteral(">\r\n");
                    this.WriteLiteral("                    <a");
                    this.WriteAttribute("href", new System.Web.WebPages.Instrumentation.PositionTagged<string>(" href=\"", 7650), new System.Web.WebPages.Instrumentation.PositionTagged<string>("\"", 7722), new System.Web.WebPages.AttributeValue(new System.Web.WebPages.Instrumentation.PositionTagged<string>("", 7657), new System.Web.WebPages.Instrumentation.PositionTagged<object>("https://www.statshost.example/Rulesets.cshtml?Days=7&UserID=", 7657), true), new System.Web.WebPages.AttributeValue(new System.Web.WebPages.Instrumentation.PositionTagged<string>("", 7715), new System.Web.WebPages.Instrumentation.PositionTagged<object>(
UserID
, 7715), false));
                    this.WriteLiteral(">New Rulesets in past 7 days: ");
                    this.Write(RSevenDayCount);
                    this.WriteLiteral("</a><BR>\r\n");
                    this.WriteLiteral("                    <a");
                    this.WriteAttribute("href", new System.Web.WebPages.Instrumentation.PositionTagged<string>(" href=\"", 7800), new System.Web.WebPages.Instrumentation.PositionTagged<string>("\"", 7873), new System.Web.WebPages.AttributeValue(new System.Web.WebPages.Instrumentation.PositionTagged<string>("", 7807), new System.Web.WebPages.Instrumentation.PositionTagged<object>("https://www.statshost.example/Rulesets.cshtml?Days=14&UserID=", 7807), true), new System.Web.WebPages.AttributeValue(new System.Web.WebPages.Instrumentation.PositionTagged<string>("", 7866), new System.Web.WebPages.Instrumentation.PositionTagged<object>(
UserID
, 7866), false));
                    this.WriteLiteral(">New Rulesets in past 14 days: ");
                    this.Write(RFourteenDayCount);
                    this.WriteLiteral("</a><BR>\r\n");

                    // Monthly ruleset breakdown link, again without the UserID.
                    this.WriteLiteral("                    <a");
                    this.WriteLiteral(" href=\"NewRulesetsByMonth.cshtml\"");
                    this.WriteLiteral(">Total Rulesets By Month</a><BR>\r\n");

                    this.WriteLiteral("                    Change over previous week: ");
                    this.Write(RuleWeekChange.ToString("0.00"));
                    this.WriteLiteral("%<BR>\r\n");
                    this.WriteLiteral("                </div>\r\n");
                    this.WriteLiteral("                <div");
                    this.WriteLiteral(" style=\"overflow:hidden; position: relative; text-align:left; float:right; margin-top: 1.5em; width:46em;\"");
                    this.WriteLiteral(">\r\n");

                    // Top-users panel: a titled, fixed-width block that wraps the UsersTable, with
                    // one row per TopUsers record.
                    this.WriteLiteral("                    <DIV");
                    this.WriteLiteral(" class=\"coltitle\"");
                    this.WriteLiteral(" style=\"overflow:hidden; position: relative; text-align:left; float:left; margin-top: 0em; width:15em;\"");
                    this.WriteLiteral(">Top 200 Users</DIV>\r\n");
                    this.WriteLiteral("                    <div");
                    this.WriteLiteral(" id=\"rulelist\"");
                    this.WriteLiteral(">\r\n");
                    this.WriteLiteral("                        <table");
                    this.WriteLiteral(" id=\"UsersTable\"");
                    this.WriteLiteral(">\r\n");
                    this.WriteLiteral("                            <thead>\r\n");
                    this.WriteLiteral("                                <tr>\r\n");
                    this.WriteLiteral("                                    <th>First Name</th>\r\n");
                    this.WriteLiteral("                                    <th>Last Name</th>\r\n");
                    this.WriteLiteral("                                    <th>Email</th>\r\n");
                    // The abbreviated headers line up with the cell order in the loop below: D# is
                    // DonationCount, D$ is Donation and R# is Frequency, the user's ruleset count.
                    this.WriteLiteral("                                    <th>D#</th>\r\n");
                    this.WriteLiteral("                                    <th>D$</th>\r\n");
                    this.WriteLiteral("                                    <th>R#</th>\r\n");
                    this.WriteLiteral("                                    <th>Last Seen</th>\r\n");
                    this.WriteLiteral("                                </tr>\r\n");
                    this.WriteLiteral("                            </thead>\r\n");
                    this.WriteLiteral("                            <tbody>\r\n");

                    // Rows arrive already ordered by Frequency, most rulesets first, so no sorting
                    // happens here. An empty result leaves the tbody empty.
                    foreach (var row in TopUsers)
                    {
                        this.WriteLiteral("                                    <tr");
                        // Each row's id is the user's UserID, which ties every table row back to
                        // its user record.
                        this.WriteAttribute("id", new System.Web.WebPages.Instrumentation.PositionTagged<string>(" id=\"", 9213), new System.Web.WebPages.Instrumentation.PositionTagged<string>("\"", 9229), new System.Web.WebPages.AttributeValue(new System.Web.WebPages.Instrumentation.PositionTagged<string>("", 9218), new System.Web.WebPages.Instrumentation.PositionTagged<object>(row.UserID, 9218), false));
                        this.WriteLiteral("><td>");
                        this.Write(row.FirstName);
                        this.WriteLiteral("</td><td>");
                        this.Write(row.LastName);
                        this.WriteLiteral("</td><td>");
                        this.Write(row.EmailAddress);
                        this.WriteLiteral("</td><td>");
                        this.Write(row.DonationCount );
                        this.WriteLiteral("</td><td>");

                        this.Write(row.Donation);
                        this.WriteLiteral("</td><td>");
                        this.Write(row.Frequency);
                        this.WriteLiteral("</td><td>");
                        this.Write(row.LastSeen);
                        this.WriteLiteral("</td></tr>\r\n");
                    }
                    this.WriteLiteral("                            </tbody>\r\n");
                    this.WriteLiteral("                        </table>\r\n");
                    this.WriteLiteral("                    </div>\r\n");
                    this.WriteLiteral("                </div>\r\n");
                    this.WriteLiteral("            </div>\r\n");

                    // Countries table, placed after and outside the panel that holds the users
                    // table.
                    this.WriteLiteral("            <div");
                    this.WriteLiteral(" id=\"rulelist\"");
                    this.WriteLiteral(">\r\n");
                    this.WriteLiteral("                <table");
                    this.WriteLiteral(" id=\"CountriesTable\"");
                    this.WriteLiteral(">\r\n");
                    this.WriteLiteral("                    <thead>\r\n");
                    this.WriteLiteral("                        <tr>\r\n");
                    this.WriteLiteral("                            <th>#</th>\r\n");
                    this.WriteLiteral("                            <th>Country</th>\r\n");
                    this.WriteLiteral("                            <th>Rule Count</th>\r\n");
                    this.WriteLiteral("                            <th>Last Used</th>\r\n");
                    this.WriteLiteral("                        </tr>\r\n");
                    this.WriteLiteral("                    </thead>\r\n");
                    this.WriteLiteral("                    <tbody>\r\n");
                    // Count is the display rank, not a database value: with three countries the
                    // rows read 1, 2 and 3, in descending order of ruleset count.
                    foreach (var row in Countries)
                    {
                        this.WriteLiteral("                            <tr");
                        // The row id is the CountryID and data-countryName carries the country
                        // name. These are the same two values the hidden HistoryList form further
                        // down has fields for.
                        this.WriteAttribute("id", new System.Web.WebPages.Instrumentation.PositionTagged<string>(" id=\"", 10111), new System.Web.WebPages.Instrumentation.PositionTagged<string>("\"", 10130), new System.Web.WebPages.AttributeValue(new System.Web.WebPages.Instrumentation.PositionTagged<string>("", 10116), new System.Web.WebPages.Instrumentation.PositionTagged<object>(row.CountryID, 10116), false));
                        this.WriteLiteral(" ,");
                        this.WriteLiteral(" data-countryName=\"");
                        // The country name is HTML-encoded by Write even though it sits inside a
                        // hand-built attribute.
                        this.Write(row.Country);
                        this.WriteLiteral("\"");
                        this.WriteLiteral("><td>");
                        this.Write(Count);
                        this.WriteLiteral("</td><td>");
                        this.Write(row.Country);
                        this.WriteLiteral("</td><td>");
                        this.Write(row.Rulesets);
                        this.WriteLiteral("</td><td>");
                        this.Write(row.LastUsed);
                        this.WriteLiteral("</td></tr>\r\n");
                        // Incremented after the row is written, so the first row shows 1.
                        Count = Count + 1;
                    }
                    this.WriteLiteral("                    </tbody>\r\n");
                    this.WriteLiteral("                </table>\r\n");
                    this.WriteLiteral("            </div>\r\n");

                    // Email tools. Every form in this block posts into the iframe named StatusArea
                    // through its target attribute, so the response replaces the iframe's content
                    // and the report page itself stays loaded.
                    this.WriteLiteral("            <div");
                    this.WriteLiteral(" class=\"output\"");
                    this.WriteLiteral(">\r\n");
                    this.WriteLiteral("                <DIV");
                    this.WriteLiteral(" class=\"coltitle\"");
                    this.WriteLiteral(" style=\"overflow:hidden; position: relative; text-align:left; float:left; margin-top: 0em; width:15em;\"");
                    this.WriteLiteral(">Email Updates</DIV>\r\n");
                    this.WriteLiteral("                <div");
                    this.WriteLiteral(" style=\"overflow:hidden; position: relative; text-align:left; float:right; margin-top: 0em; width:9em;\"");
                    this.WriteLiteral(">\r\n");
                    // Posts a single fixed field, ViewAll set to True, and no UserID.
                    this.WriteLiteral("                    <form");
                    this.WriteLiteral(" name=\"ViewAllForm\"");
                    this.WriteLiteral(" method=\"POST\"");
                    this.WriteLiteral(" action=\"EmailUpdates.cshtml\"");
                    this.WriteLiteral(" target=\"StatusArea\"");
                    this.WriteLiteral(">\r\n");
                    this.WriteLiteral("                        <input");
                    this.WriteLiteral(" type=\"submit\"");
                    this.WriteLiteral(" name=\"ViewAllButton\"");
                    this.WriteLiteral(" id=\"ViewAllButton\"");
                    this.WriteLiteral(" value=\"View All\"");
                    this.WriteLiteral(" style=\"margin-left: 1em;\"");
                    this.WriteLiteral(" title=\"Click to view all email entries\"");
                    this.WriteLiteral(">\r\n");
                    // ViewAll is hidden with CSS rather than being a hidden-type input. It is
                    // still submitted with the form, so the post carries ViewAll=True.
                    this.WriteLiteral("                        <input");
                    this.WriteLiteral(" type=\"text\"");
                    this.WriteLiteral(" name=\"ViewAll\"");
                    this.WriteLiteral(" id=\"ViewAll\"");
                    this.WriteLiteral(" style=\"display: none;\"");
                    this.WriteLiteral(" value=\"True\"");
                    this.WriteLiteral(">\r\n");
                    this.WriteLiteral("                    </form>\r\n");
                    this.WriteLiteral("                </div>\r\n");
                    this.WriteLiteral("                <div");
                    this.WriteLiteral(" style=\"overflow:hidden; position: relative; text-align:left; float:right; margin-top: 0em; width:9em;\"");
                    this.WriteLiteral(">\r\n");
                    // Posts the current UserID under the field name UserID3.
                    this.WriteLiteral("                    <form");
                    this.WriteLiteral(" name=\"EmailUpdatesForm\"");
                    this.WriteLiteral(" method=\"POST\"");
                    this.WriteLiteral(" action=\"EmailUpdates.cshtml\"");
                    this.WriteLiteral(" target=\"StatusArea\"");
                    this.WriteLiteral(">\r\n");
                    this.WriteLiteral("                        <input");
                    this.WriteLiteral(" type=\"submit\"");
                    this.WriteLiteral(" name=\"ViewUpdatesButton\"");
                    this.WriteLiteral(" id=\"ViewUpdatesButton\"");
                    this.WriteLiteral(" value=\"View Updates\"");
                    this.WriteLiteral(" style=\"margin-left: 1em;\"");
                    this.WriteLiteral(" title=\"Click to show entries that require updating\"");
                    this.WriteLiteral(">\r\n");
                    // Hidden by CSS only; the value set below is still posted, which is how the
                    // target page receives the UserID.
                    this.WriteLiteral("                        <input");
                    this.WriteLiteral(" type=\"text\"");
                    this.WriteLiteral(" name=\"UserID3\"");
                    this.WriteLiteral(" id=\"UserID3\"");
                    this.WriteLiteral(" style=\"display: none;\"");
                    this.WriteAttribute("value", new System.Web.WebPages.Instrumentation.PositionTagged<string>(" value=\"", 11681), new System.Web.WebPages.Instrumentation.PositionTagged<string>("\"", 11696), new System.Web.WebPages.AttributeValue(new System.Web.WebPages.Instrumentation.PositionTagged<string>("", 11689), new System.Web.WebPages.Instrumentation.PositionTagged<object>(
UserID
, 11689), false));
                    this.WriteLiteral(">\r\n");
                    this.WriteLiteral("                    </form>\r\n");
                    this.WriteLiteral("                </div>\r\n");
                    this.WriteLiteral("                <div");
                    this.WriteLiteral(" style=\"overflow:hidden; position: relative; text-align:left; float:right; margin-top: 0em; width:9em;\"");
                    this.WriteLiteral(">\r\n");
                    // Shares its form name with the previous form, but it posts to an .aspx page
                    // and sends the UserID under the name UserID2, the same key this page reads
                    // from the request.
                    this.WriteLiteral("                    <form");
                    this.WriteLiteral(" name=\"EmailUpdatesForm\"");
                    this.WriteLiteral(" method=\"POST\"");
                    this.WriteLiteral(" action=\"EmailUpdates.aspx\"");
                    this.WriteLiteral(" target=\"StatusArea\"");
                    this.WriteLiteral(">\r\n");
                    this.WriteLiteral("                        <input");
                    this.WriteLiteral(" type=\"submit\"");
                    this.WriteLiteral(" name=\"EmailUpdatesButton\"");
                    this.WriteLiteral(" id=\"EmailUpdatesButton\"");
                    this.WriteLiteral(" value=\"Email Updates\"");
                    this.WriteLiteral(" style=\"margin-left: 1em;\"");
                    this.WriteLiteral(" title=\"Click to send email updates to listed users\"");
                    this.WriteLiteral(">\r\n");
                    this.WriteLiteral("                        <input");
                    this.WriteLiteral(" type=\"text\"");
                    this.WriteLiteral(" name=\"UserID2\"");
                    this.WriteLiteral(" id=\"UserID2\"");
                    this.WriteLiteral(" style=\"display: none;\"");
                    this.WriteAttribute("value", new System.Web.WebPages.Instrumentation.PositionTagged<string>(" value=\"", 12282), new System.Web.WebPages.Instrumentation.PositionTagged<string>("\"", 12297), new System.Web.WebPages.AttributeValue(new System.Web.WebPages.Instrumentation.PositionTagged<string>("", 12290), new System.Web.WebPages.Instrumentation.PositionTagged<object>(
UserID
, 12290), false));
                    this.WriteLiteral(">\r\n");
                    this.WriteLiteral("                    </form>\r\n");
                    this.WriteLiteral("                </div>\r\n");
                    this.WriteLiteral("                <div");
                    this.WriteLiteral(" style=\"overflow:hidden; position: relative; text-align:left; float:right; margin-top: 0em; width:11em;\"");
                    this.WriteLiteral(">\r\n");
                    // Sends the UserID as UserID1 to RemoveDupes.cshtml; its response also lands
                    // in StatusArea.
                    this.WriteLiteral("                    <form");
                    this.WriteLiteral(" name=\"RemoveDupes\"");
                    this.WriteLiteral(" method=\"POST\"");
                    this.WriteLiteral(" action=\"RemoveDupes.cshtml\"");
                    this.WriteLiteral(" target=\"StatusArea\"");
                    this.WriteLiteral(">\r\n");
                    this.WriteLiteral("                        <input");
                    this.WriteLiteral(" type=\"submit\"");
                    this.WriteLiteral(" name=\"RemoveDupesButton\"");
                    this.WriteLiteral(" id=\"RemoveDupesButton\"");
                    this.WriteLiteral(" value=\"Remove Duplicates\"");
                    this.WriteLiteral(" style=\"margin-left: 1em;\"");
                    this.WriteLiteral(" title=\"Remove duplicate records for emailing\"");
                    this.WriteLiteral(">\r\n");
                    this.WriteLiteral("                        <input");
                    this.WriteLiteral(" type=\"text\"");
                    this.WriteLiteral(" name=\"UserID1\"");
                    this.WriteLiteral(" id=\"UserID1\"");
                    this.WriteLiteral(" style=\"display: none;\"");
                    this.WriteAttribute("value", new System.Web.WebPages.Instrumentation.PositionTagged<string>(" value=\"", 12876), new System.Web.WebPages.Instrumentation.PositionTagged<string>("\"", 12891), new System.Web.WebPages.AttributeValue(new System.Web.WebPages.Instrumentation.PositionTagged<string>("", 12884), new System.Web.WebPages.Instrumentation.PositionTagged<object>(
UserID
, 12884), false));
                    this.WriteLiteral(">\r\n");
                    this.WriteLiteral("                    </form>\r\n");
                    this.WriteLiteral("                </div>\r\n\r\n");
                    // StatusArea starts out loaded with EmailUpdates.cshtml and then shows
                    // whatever the forms above return.
                    this.WriteLiteral("                <iframe");
                    this.WriteLiteral(" name=\"StatusArea\"");
                    this.WriteLiteral(" marginwidth=\"0\"");
                    this.WriteLiteral(" marginheight=\"0\"");
                    this.WriteLiteral(" frameborder=\"0\"");
                    this.WriteLiteral(" scrolling=\"auto\"");
                    this.WriteLiteral(" src=\"EmailUpdates.cshtml\"");
                    this.WriteLiteral(">\r\n                    Your browser does not support inline frames or is currently configured not to display inline frames.\r\n                </iframe>\r\n\r\n");
                    this.WriteLiteral("            </div>\r\n");
                    // The remaining forms have only CSS-hidden inputs with no value and no submit
                    // button. UserDayRange and RuleDayRange each carry a Days field, and
                    // HistoryList and UserHistoryList carry a country or user identifier for their
                    // target pages.
                    this.WriteLiteral("            <form");
                    this.WriteLiteral(" name=\"UserDayRange\"");
                    this.WriteLiteral(" method=\"POST\"");
                    this.WriteLiteral(" action=\"Users.cshtml\"");
                    this.WriteLiteral(">\r\n                <input");
                    this.WriteLiteral(" type=\"text\"");
                    this.WriteLiteral(" name=\"Days\"");
                    this.WriteLiteral(" id=\"Days\"");
                    this.WriteLiteral(" style=\"display: none;\"");
                    this.WriteLiteral(">\r\n");
                    this.WriteLiteral("            </form>\r\n");
                    this.WriteLiteral("            <form");
                    this.WriteLiteral(" name=\"RuleDayRange\"");
                    this.WriteLiteral(" method=\"POST\"");
                    this.WriteLiteral(" action=\"Rulesets.cshtml\"");
                    this.WriteLiteral(">\r\n                <input");
                    this.WriteLiteral(" type=\"text\"");
                    this.WriteLiteral(" name=\"Days\"");
                    this.WriteLiteral(" id=\"Days\"");
                    this.WriteLiteral(" style=\"display: none;\"");
                    this.WriteLiteral(">\r\n            </form>\r\n");
                    // CountryID and CountryName match the row id and data-countryName written on
                    // each row of the countries table.
                    this.WriteLiteral("            <form");
                    this.WriteLiteral(" name=\"HistoryList\"");
                    this.WriteLiteral(" method=\"POST\"");
                    this.WriteLiteral(" action=\"GetCountryHistory.cshtml\"");
                    this.WriteLiteral(">\r\n                <input");
                    this.WriteLiteral(" type=\"text\"");
                    this.WriteLiteral(" name=\"CountryID\"");
                    this.WriteLiteral(" id=\"CountryID\"");
                    this.WriteLiteral(" style=\"display: none;\"");
                    this.WriteLiteral(">\r\n                <input");
                    this.WriteLiteral(" type=\"text\"");
                    this.WriteLiteral(" name=\"CountryName\"");
                    this.WriteLiteral(" id=\"CountryName\"");
                    this.WriteLiteral(" style=\"display: none;\"");
                    this.WriteLiteral(">\r\n            </form>\r\n");
                    // Posts a UserID3 field to GetHistory.cshtml; unlike the email forms, its
                    // value starts empty.
                    this.WriteLiteral("            <form");
                    this.WriteLiteral(" name=\"UserHistoryList\"");
                    this.WriteLiteral(" method=\"POST\"");
                    this.WriteLiteral(" action=\"GetHistory.cshtml\"");
                    this.WriteLiteral(">\r\n                <input");
                    this.WriteLiteral(" type=\"text\"");
                    this.WriteLiteral(" name=\"UserID3\"");
                    this.WriteLiteral(" id=\"UserID3\"");
                    this.WriteLiteral(" style=\"display: none;\"");
                    this.WriteLiteral(">\r\n            </form>\r\n");
                }
                // reports.js is included for every admin request, GET or POST, after whatever
                // panels were rendered, so it loads whether or not the tables exist.
                this.WriteLiteral("        <script");
                this.WriteAttribute("src", new System.Web.WebPages.Instrumentation.PositionTagged<string>(" src=\"", 14133), new System.Web.WebPages.Instrumentation.PositionTagged<string>("\"", 14154), new System.Web.WebPages.AttributeValue(new System.Web.WebPages.Instrumentation.PositionTagged<string>("", 14139), new System.Web.WebPages.Instrumentation.PositionTagged<object>(
this.Href("~/js/reports.js")
, 14139), false));
                this.WriteLiteral("></script>\r\n");
            }
            else
            {
                // Non-admin path: the body holds only this sentence and no figures, even though
                // the queries above have already run.
                this.WriteLiteral("        ");
                this.WriteLiteral("You must be an administrator to view this page");
                this.WriteLiteral("\r\n");
            }
            // The closing tags are written on both paths, so the document is complete whether or
            // not access was granted.
            this.WriteLiteral("</body>\r\n");
            this.WriteLiteral("</html>\r\n");
        }
    }
}
