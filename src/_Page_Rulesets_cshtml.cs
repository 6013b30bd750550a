/*
 * Renders an HTML report of rulesets created within the last Days days, joined to the users who
 * created them, and shows it only when the requesting UserID belongs to a user whose Class is
 * Admin. Execute opens a MySQL connection and reads Days and UserID from the request. It then runs
 * the ruleset query and the class lookup, and streams the page markup in order. Both queries run
 * on every request; the class value decides only whether the table or a refusal message is
 * written. Values from the database and request go through Write, which HTML-encodes them, while
 * fixed markup goes through WriteLiteral unchanged.
 */
namespace ASP {
    using System;
    using System.Data.Common;
    using System.Runtime.CompilerServices;
    using System.Configuration;
    using System.Web;
    using System.Web.Helpers;
    using System.Web.Security;
    using System.Web.UI;
    using System.Web.WebPages;
    using System.Web.WebPages.Html;
    using WebMatrix.Data;
    
    
    [System.Runtime.CompilerServices.CompilerGlobalScopeAttribute()]
    public class _Page_Rulesets_cshtml : System.Web.WebPages.WebPage {
        public _Page_Rulesets_cshtml() {
        }
        /// <summary>
        /// Gives the page access to the HttpApplication object of the current request context.
        /// </summary>
        protected System.Web.HttpApplication ApplicationInstance {
            get {
                return this.Context.ApplicationInstance;
            }
        }
        /// <summary>
        /// Runs once per request and writes the whole response top to bottom, so markup order here
        /// is the order the browser receives.
        /// </summary>
        public override void Execute() {
            
            #line 5 "..\..\Rulesets.cshtml"

// Fills the configured connection string template with four environment values, passed in the
// order server, database, username, password. The result is opened with the MySqlConnector
// provider.
var db = Database.OpenConnectionString(string.Format(ConfigurationManager.ConnectionStrings["UCDialplansDB"].ConnectionString, Environment.GetEnvironmentVariable("DB_SERVER"), Environment.GetEnvironmentVariable("DB_DATABASE"),Environment.GetEnvironmentVariable("DB_USERNAME"),Environment.GetEnvironmentVariable("DB_PASSWORD")), "MySqlConnector");
// The HttpRequest indexer looks through the query string, form fields, cookies and server
// variables. Either a GET parameter or a POST field can therefore supply these values.
string Days = Request["Days"];
string UserID = Request["UserID"];
// Running row number shown in the first column. It starts at 1 and is incremented after each row
// is written.
int n = 1;
// Binds Days as a parameter into the interval, so Days=7 selects rulesets whose Date is within the
// last seven days. The rows are ordered oldest first.
var sql="SELECT Rulesets.Date,Rulesets.GWType, Rulesets.CountryID, Rulesets.City, Rulesets.StateProv, Rulesets.NPA, Rulesets.NXX, Rulesets.SimpleRules, Rulesets.CustomRule, Users.FirstName, Users.LastName, Users.EmailAddress, Users.UserID FROM Rulesets INNER JOIN Users ON Rulesets.UserID = Users.UserID WHERE Date >= Now() - INTERVAL @0 DAY ORDER BY DATE";
  var HistoryList = db.Query(sql, Days);
  sql="SELECT Class FROM Users WHERE UserID = @0";
  // Returns the single Class value for the given UserID. A missing user, or any value other than
  // the string Admin, fails the check further down.
  var UserClass = db.QueryValue(sql, UserID
  );


#line default
#line hidden
            
            #line 17 "..\..\Rulesets.cshtml"
  

            
            #line default
            #line hidden
// From here on, markup and values are written straight to the response in document order.
WriteLiteral("\r\n\r\n<!DOCTYPE html>\r\n\r\n<html");

WriteLiteral(" lang=\"en\"");

WriteLiteral(">\r\n<head>\r\n    <meta");

WriteLiteral(" http-equiv=\"Content-type\"");

WriteLiteral(" content=\"text/html;charset=utf-8\"");

WriteLiteral(">\r\n    <title>New Rulesets in Past ");

            
            #line 23 "..\..\Rulesets.cshtml"
               Write(Days);

            
            #line default
            #line hidden
WriteLiteral(" ");

            
            #line 23 "..\..\Rulesets.cshtml"
                   // Chooses singular or plural by exact string comparison. Days "1" gives "Past 1
                   // Day" and "30" gives "Past 30 Days", but "01" would still read "Days".
                   if (Days == "1") {

            
            #line default
            #line hidden
WriteLiteral(" Day");

            
            #line 23 "..\..\Rulesets.cshtml"
                                }
                                else
                                {

            
            #line default
            #line hidden
WriteLiteral(" Days");

            
            #line 24 "..\..\Rulesets.cshtml"
                                }

            
            #line default
            #line hidden
WriteLiteral("</title>\r\n    <link");

WriteLiteral(" rel=\"stylesheet\"");

WriteLiteral(" type=\"text/css\"");

WriteLiteral(" href=\"");

            
            #line 25 "..\..\Rulesets.cshtml"
                           // Href resolves the app-relative "~" path against the application root,
                           // so the link works wherever the site is mounted.
                           Write(Href("~/style/rulelist.css"));

            
            #line default
            #line hidden
WriteLiteral("\" />\r\n    <script");

WriteLiteral(" src=\"");

            
            #line 26 "..\..\Rulesets.cshtml"
                 Write(Href("~/js/common.js"));

            
            #line default
            #line hidden
WriteLiteral("\"");

// The browser hashes the downloaded script and runs it only if the hash matches this integrity
// value. Any change to common.js requires this value to change with it.
WriteLiteral(" integrity=\"sha384-wpl89Ro51Ny7Pwa8hQw+am+6RGACLjnJ+2qwaFptLN9xv8uSHPXuw/rIFro/cagM" +
"\"");

// Fetching with crossorigin anonymous sends no credentials and lets the browser read the response
// so it can check the integrity hash.
WriteLiteral(" crossorigin=\"anonymous\"");

WriteLiteral("></script>\r\n</head>\r\n<body>\r\n");

            
            #line 28 "..\..\Rulesets.cshtml"
    // Admins get the header, table and form. Everyone else, including a UserID with no matching
    // row, gets only the message in the else branch.
    if (UserClass == "Admin")
    {

            
            #line default
            #line hidden
WriteLiteral("        <header>\r\n            <h1>\r\n                New Rulesets in Past ");

            
            #line 31 "..\..\Rulesets.cshtml"
                               Write(Days);

            
            #line default
            #line hidden
WriteLiteral(" ");

            
            #line 31 "..\..\Rulesets.cshtml"
                                       // Same singular/plural rule as in the title, repeated for
                                       // the visible heading.
                                       if (Days == "1") {

            
            #line default
            #line hidden
WriteLiteral(" Day");

            
            #line 31 "..\..\Rulesets.cshtml"
                                                    }
                                                    else
                                                    {

            
            #line default
            #line hidden
WriteLiteral(" Days");

            
            #line 32 "..\..\Rulesets.cshtml"
                                                    }

            
            #line default
            #line hidden
WriteLiteral("            </h1>\r\n        </header>\r\n");

WriteLiteral("        <div");

WriteLiteral(" id=\"rulelist\"");

// The header defines nine columns, and the row loop below writes exactly nine cells per row in the
// same order. Adding or removing a column means changing both places.
WriteLiteral(">\r\n            <table>\r\n                <thead>\r\n                    <tr>\r\n   " +
"                     <th>#</th>\r\n                        <th");

WriteLiteral(" style=\"min-width: 11em;\"");

WriteLiteral(">Create Date</th>\r\n                        <th>GWType</th>\r\n                 " +
"       <th>Location</th>\r\n                        <th");

WriteLiteral(" style=\"min-width: 4em;\"");

WriteLiteral(">Prefix</th>\r\n                        <th>Simple Rules</th>\r\n                   " +
"     <th>Custom Rule</th>\r\n                        <th>Name</th>\r\n                        <t" +
"h>Email</th>\r\n\r\n                    </tr>\r\n                </thead>\r\n                <" +
"tbody>\r\n");

            
            #line 52 "..\..\Rulesets.cshtml"
                    // An empty result still produces the header and an empty tbody, not a message.
                    foreach (var row in HistoryList)
                    {

            
            #line default
            #line hidden
WriteLiteral("                        <tr");

// Sets each row's id attribute to the creating user's UserID. Every ruleset by the same user
// therefore carries the same id value.
WriteAttribute("id", Tuple.Create(" id=\"", 2768), Tuple.Create("\"", 2784)
            
            #line 54 "..\..\Rulesets.cshtml"
, Tuple.Create(Tuple.Create("", 2773), Tuple.Create<System.Object, System.Int32>(row
            
            #line default
            #line hidden
            
            #line 54 "..\..\Rulesets.cshtml"
                    .UserID, 2773), false)
);

WriteLiteral(">\r\n                            <td>");

            
            #line 55 "..\..\Rulesets.cshtml"
                           // Writes the counter before it is incremented, so the first row shows 1
                           // and the last shows the row count.
                           Write(n);

            
            #line default
            #line hidden
WriteLiteral("</td>\r\n                            <td>");

            
            #line 56 "..\..\Rulesets.cshtml"
                           Write(row.Date);

            
            #line default
            #line hidden
WriteLiteral("</td>\r\n                            <td>");

            
            #line 57 "..\..\Rulesets.cshtml"
                           Write(row.GWType);

            
            #line default
            #line hidden
WriteLiteral("</td>\r\n                            <td>\r\n");

WriteLiteral("                                ");

            
            #line 59 "..\..\Rulesets.cshtml"
                           Write(row.City);

            
            #line default
            #line hidden
WriteLiteral(", ");

            
            #line 59 "..\..\Rulesets.cshtml"
                                       // For Canadian and US rows the location reads city plus
                                       // state or province, for example "City, StateProv". Any
                                       // other country shows the city followed by its CountryID.
                                       if (row.CountryID == "CA" || row.CountryID == "US")
                                        {

            
            #line default
            #line hidden
            
            #line 61 "..\..\Rulesets.cshtml"
                               Write(row.StateProv);

            
            #line default
            #line hidden
            
            #line 62 "..\..\Rulesets.cshtml"
                                        }
                                        else
                                        {

            
            #line default
            #line hidden
            
            #line 67 "..\..\Rulesets.cshtml"
                               Write(row.CountryID);

            
            #line default
            #line hidden
            
            #line 68 "..\..\Rulesets.cshtml"
                                        }

            
            #line default
            #line hidden
WriteLiteral("                            </td>\r\n                            <td>\r\n");

WriteLiteral("                                ");

            
            #line 71 "..\..\Rulesets.cshtml"
                           Write(row.NPA);

            
            #line default
            #line hidden
            
            #line 71 "..\..\Rulesets.cshtml"
                                     // A positive NXX is appended after a dash, so NPA 416 with
                                     // NXX 555 shows "416-555". An NXX of 0 or less leaves only
                                     // the NPA.
                                     if (row.NXX > 0)
                                    {

            
            #line default
            #line hidden
WriteLiteral("-");

            
            #line 73 "..\..\Rulesets.cshtml"
                           Write(row.NXX);

            
            #line default
            #line hidden
            
            #line 73 "..\..\Rulesets.cshtml"
                                    }

            
            #line default
            #line hidden
WriteLiteral("                            </td>\r\n                            <td>\r\n");

            
            #line 76 "..\..\Rulesets.cshtml"
                                 // Only a value of exactly 1 prints Yes; any other value leaves
                                 // the cell empty.
                                 if (row.SimpleRules == 1) {

            
            #line default
            #line hidden
WriteLiteral("Yes");

            
            #line 76 "..\..\Rulesets.cshtml"
                                                                }

            
            #line default
            #line hidden
WriteLiteral("                        </td>\r\n                        <td>");

            
            #line 78 "..\..\Rulesets.cshtml"
                       Write(row.CustomRule);

            
            #line default
            #line hidden
WriteLiteral("</td>\r\n                        <td>");

            
            #line 79 "..\..\Rulesets.cshtml"
                       // First and last name are joined by one space into a single Name column.
                       Write(row.FirstName);

            
            #line default
            #line hidden
WriteLiteral(" ");

            
            #line 79 "..\..\Rulesets.cshtml"
                                      Write(row.LastName);

            
            #line default
            #line hidden
WriteLiteral("</td>\r\n                        <td>");

            
            #line 80 "..\..\Rulesets.cshtml"
                       Write(row.EmailAddress);

            
            #line default
            #line hidden
WriteLiteral("</td>\r\n                    </tr>\r\n");

            
            #line 82 "..\..\Rulesets.cshtml"
                        // Advancing the counter at the end of the loop body keeps numbering
                        // contiguous across rows.
                        n++;

                    }

            
            #line default
            #line hidden
WriteLiteral("                </tbody>\r\n            </table>\r\n        </div>\r\n");

// This form posts to GetHistory.cshtml with one hidden text field, UserID3. The page writes no
// value into that field, so whatever is submitted must be set on the client.
WriteLiteral("        <form");

WriteLiteral(" name=\"HistoryList\"");

WriteLiteral(" method=\"POST\"");

WriteLiteral(" action=\"GetHistory.cshtml\"");

WriteLiteral(">\r\n            <input");

WriteLiteral(" type=\"text\"");

WriteLiteral(" name=\"UserID3\"");

WriteLiteral(" id=\"UserID3\"");

WriteLiteral(" style=\"display: none;\"");

WriteLiteral(">\r\n        </form>\r\n");

            
            #line 89 "..\..\Rulesets.cshtml"
    }
    else
    {

            
            #line default
            #line hidden
// Non-admins see only this sentence inside the body, with no table or form.
WriteLiteral("        ");

WriteLiteral("You must be an administrator to view this page");

WriteLiteral("\r\n");

            
            #line 93 "..\..\Rulesets.cshtml"
                                                               
    }

            
            #line default
            #line hidden
// The closing body and html tags are written in both branches, so every response is a complete
// document.
WriteLiteral("</body>\r\n</html>\r\n");

        }
    }
}
#pragma warning restore 1591
