/*
 * Renders an HTML page listing the saved rulesets for one user, who is chosen by the UserID3
 * request value. Execute first builds a connection string from configuration and four environment
 * variables. It opens a database connection, then reads that user's Rulesets rows and their Users
 * record. It then writes markup to the response strictly in document order. The user's name and
 * email fill both the title and the heading. Each ruleset becomes one table row whose data-src
 * attribute holds a comma-joined copy of its fields, and the page ends by loading a script pinned
 * by an integrity hash.
 */
namespace ASP {
    using System;
    using System.Configuration;
    using System.Data;
    using System.IO;
    using System.Runtime.CompilerServices;
    using System.Web;
    using System.Web.Helpers;
    using System.Web.Profile;
    using System.Web.Security;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using System.Web.UI.WebControls.WebParts;
    using System.Web.WebPages;
    using WebMatrix.Data;
    using Microsoft.CSharp.RuntimeBinder;
    
    
    /// <summary>
    /// Page class with no fields of its own, so everything Execute needs lives in its local
    /// variables and is rebuilt on each call.
    /// </summary>
    public class _Page_GetHistory_cshtml : System.Web.WebPages.WebPage {
        
        public _Page_GetHistory_cshtml() {
        }
        
        /// <summary>
        /// Shortcut to the HttpApplication serving the current request, read through the page's
        /// Context.
        /// </summary>
        protected System.Web.HttpApplication ApplicationInstance {
            get {
                return this.Context.ApplicationInstance;
            }
        }
        
        /// <summary>
        /// The page runtime calls Execute to render the response. It runs top to bottom: first
        /// setup and the two queries, then header markup, then one table row per ruleset, then the
        /// closing markup and script tag.
        /// </summary>
        public override void Execute() {
            
            #line 854 "c:\dev\UCDialplans.com-github\app\GetHistory.cshtml"

// The stored connection string serves as a format template that String.Format fills in below. The
// named entry must exist, because the indexer returns null for an unknown name and reading
// ConnectionString from null throws.
string connString = ConfigurationManager.ConnectionStrings["UCDialplansDB"].ConnectionString;
string dbServer = Environment.GetEnvironmentVariable("DB_SERVER");
string dbName = Environment.GetEnvironmentVariable("DB_DATABASE");
string dbUsername = Environment.GetEnvironmentVariable("DB_USERNAME");
string dbPassword = Environment.GetEnvironmentVariable("DB_PASSWORD");
// Arguments match placeholders by position: server fills {0}, database {1}, username {2} and
// password {3}. An unset variable comes back from GetEnvironmentVariable as null, and
// String.Format writes null as an empty string. An argument with no matching placeholder is
// ignored.
connString = String.Format(connString, dbServer, dbName, dbUsername, dbPassword);    

// The second argument is the ADO.NET provider invariant name used to create the connection, so a
// provider with that name must be registered for the application.
var db = Database.OpenConnectionString(connString, "MySqlConnector");
// HttpRequestBase's indexer looks through the query string, form, cookies and server variables in
// turn, so UserID3 can arrive by GET or POST. The same value feeds both queries below.
var UserID = Request["UserID3"];
// @0 is a positional parameter. Query and QuerySingle bind their extra arguments to @0, @1 and so
// on in order, so the user value is sent as a parameter and not pasted into the SQL text.
var query = "SELECT * FROM Rulesets WHERE UserID=@0";
// Query returns the matching rows as dynamic records, and the loop below reads columns off them by
// name. Because the access is dynamic, renaming or dropping a column breaks the page at run time,
// not at build time. The SQL has no ORDER BY, so rows appear in whatever order the database
// returns them.
var Rulesets = db.Query(query, UserID);
// QuerySingle gives one Users record for the same value. The header writes reach its columns
// through ?., so a null result renders the header without throwing.
var user = db.QuerySingle("SELECT * FROM Users WHERE UserID=@0", UserID);
// Counter for the # column. It starts at 1 and is raised once at the end of each loop pass, so
// three rulesets show as 1, 2 and 3 whatever their ID values are.
int i = 1;

            
            #line default
            #line hidden
// From here on, WriteLiteral sends markup text unchanged, while Write HTML-encodes each value it
// is given before sending it.
WriteLiteral("\r\n\r\n<!DOCTYPE html>\r\n<html");

WriteLiteral(" lang=\"en\"");

WriteLiteral(">\r\n<head>\r\n    <meta");

WriteLiteral(" charset=\"utf-8\"");

WriteLiteral(" />\r\n    <title>Ruleset History for ");

            
            #line 869 "c:\dev\UCDialplans.com-github\app\GetHistory.cshtml"
                         // The title is built from three writes, FirstName, a space and LastName,
                         // then the email in parentheses.
                         Write(user?.FirstName);

            
            #line default
            #line hidden
WriteLiteral(" ");

            
            #line 869 "c:\dev\UCDialplans.com-github\app\GetHistory.cshtml"
                                        Write(user?.LastName);

            
            #line default
            #line hidden
WriteLiteral(" (");

            
            #line 869 "c:\dev\UCDialplans.com-github\app\GetHistory.cshtml"
                                                      Write(user?.EmailAddress);

            
            #line default
            #line hidden
WriteLiteral(")</title>\r\n    <link");

WriteLiteral(" rel=\"stylesheet\"");

WriteLiteral(" type=\"text/css\"");

// Href resolves the ~/ application-relative path against the application root, so the stylesheet
// link still resolves when the site runs below the server root. WriteAttribute puts the href
// attribute together from its opening text, its value and its closing quote.
WriteAttribute("href", Tuple.Create(" href=\"", 1141), Tuple.Create("\"", 1168)
, Tuple.Create(Tuple.Create("", 1148), Tuple.Create<System.Object, System.Int32>(this.Href("~/style/rulelist.css")
, 1148), false)
);

WriteLiteral(" />\r\n</head>\r\n<body>\r\n    <header>\r\n        <h1>Ruleset History for ");

            
            #line 881 "c:\dev\UCDialplans.com-github\app\GetHistory.cshtml"
                         // The heading repeats the title's three user fields in the same layout,
                         // so any change to how the user is shown has to be made in both places.
                         Write(user?.FirstName);

            
            #line default
            #line hidden
WriteLiteral(" ");

            
            #line 881 "c:\dev\UCDialplans.com-github\app\GetHistory.cshtml"
                                        Write(user?.LastName);

            
            #line default
            #line hidden
WriteLiteral(" (");

            
            #line 881 "c:\dev\UCDialplans.com-github\app\GetHistory.cshtml"
                                                      Write(user?.EmailAddress);

            
            #line default
            #line hidden
WriteLiteral(")<!--<div class=\"instructions\">Click a row to load into UCDialplans.com</div>-->" +
"</h1>\r\n    </header>\r\n    <div");

WriteLiteral(" id=\"rulelist\"");

WriteLiteral(">\r\n        <table");

// Nine header cells follow. Each row in the loop must write nine cells in the same order: counter,
// Date, GWType, CountryID, City, NPA prefix, CustomRule, SimpleRules flag and Extensions button.
WriteLiteral(" id=\"ExtensionTable\"");

WriteLiteral(" style=\"font-size: 1.1em; width: 100%\"");

WriteLiteral(">\r\n            <thead>\r\n                <tr>\r\n                    <th>#</th>\r\n         " +
"           <th>Date</th>\r\n                    <th>GWType</th>\r\n                  " +
"  <th>Country</th>\r\n                    <th>City</th>\r\n                    <th>" +
"Prefix</th>\r\n                    <th>Custom Rule</th>\r\n                    <th>" +
"Simple Rules</th>\r\n                    <th>Extensions</th>\r\n                </tr>" +
"\r\n            </thead>\r\n            <tbody>\r\n");

            
            #line 903 "c:\dev\UCDialplans.com-github\app\GetHistory.cshtml"
                // One tr per ruleset. An empty result leaves tbody with no rows, so only the
                // header row is shown.
                foreach(var row in Rulesets) {

            
            #line default
            #line hidden
WriteLiteral("                    <tr");

// The row's id attribute is the ruleset's ID, which lets each row be found in the DOM by that key.
WriteAttribute("id", Tuple.Create(" id=\"", 2040), Tuple.Create("\"", 2054)
            
            #line 904 "c:\dev\UCDialplans.com-github\app\GetHistory.cshtml"
, Tuple.Create(Tuple.Create("", 2045), Tuple.Create<System.Object, System.Int32>(row.ID
            
            #line 904 "c:\dev\UCDialplans.com-github\app\GetHistory.cshtml"
          , 2045), false)
);

// data-src packs 26 fields into one comma-joined string in this fixed order: ID, CountryID,
// RegionID, GWType, City, StateProv, NPA, NXX, CaribDialing, Date, SimpleRules, CustomRule,
// EnglishRules, Extensions, SevenDigitRules, SIPTrunk, BlockPrem, CallPark, CallParkStart,
// CallParkEnd, ExtAccessNum, CarrierCode, IntlCarrierCode, BlockCallIDCode, BlockCallIDRepl,
// Email. Only position marks which value is which, so inserting or moving a field shifts every
// later one.
WriteLiteral(" data-src=\"");

            
            #line 904 "c:\dev\UCDialplans.com-github\app\GetHistory.cshtml"
                                         Write(row.ID);

            
            #line default
            #line hidden
WriteLiteral(",");

            
            #line 904 "c:\dev\UCDialplans.com-github\app\GetHistory.cshtml"
                                                    Write(row.CountryID);

            
            #line default
            #line hidden
WriteLiteral(",");

            
            #line 904 "c:\dev\UCDialplans.com-github\app\GetHistory.cshtml"
                                                                        Write(row.RegionID);

            
            #line default
            #line hidden
WriteLiteral(",");

            
            #line 904 "c:\dev\UCDialplans.com-github\app\GetHistory.cshtml"
                                                                                      Write(row.GWType);

            
            #line default
            #line hidden
WriteLiteral(",");

            
            #line 904 "c:\dev\UCDialplans.com-github\app\GetHistory.cshtml"
                                                                                                   // Free-text values such as City go through Write,
                                                                                                   // whose HTML encoding turns a double quote into an
                                                                                                   // entity, so the value stays inside the attribute's
                                                                                                   // quotes.
                                                                                                   Write(row.City);

            
            #line default
            #line hidden
WriteLiteral(",");

            
            #line 904 "c:\dev\UCDialplans.com-github\app\GetHistory.cshtml"
                                                                                                                 Write(row.StateProv);

            
            #line default
            #line hidden
WriteLiteral(",");

            
            #line 904 "c:\dev\UCDialplans.com-github\app\GetHistory.cshtml"
                                                                                                                                 Write(row.NPA);

            
            #line default
            #line hidden
WriteLiteral(",");

            
            #line 904 "c:\dev\UCDialplans.com-github\app\GetHistory.cshtml"
                                                                                                                                                Write(row.NXX);

            
            #line default
            #line hidden
WriteLiteral(",");

            
            #line 904 "c:\dev\UCDialplans.com-github\app\GetHistory.cshtml"
                                                                                                                                                             Write(row.CaribDialing);

            
            #line default
            #line hidden
WriteLiteral(",");

            
            #line 904 "c:\dev\UCDialplans.com-github\app\GetHistory.cshtml"
                                                                                                                                                                            // Date is tenth in the packed list, after
                                                                                                                                                                            // CaribDialing and not next to ID. It is also
                                                                                                                                                                            // written again as the second visible cell.
                                                                                                                                                                            Write(row.Date);

            
            #line default
            #line hidden
WriteLiteral(",");

            
            #line 904 "c:\dev\UCDialplans.com-github\app\GetHistory.cshtml"
                                                                                                                                                                                         Write(row.SimpleRules);

            
            #line default
            #line hidden
WriteLiteral(",");

            
            #line 904 "c:\dev\UCDialplans.com-github\app\GetHistory.cshtml"
                                                                                                                                                                                                       Write(row.CustomRule);

            
            #line default
            #line hidden
WriteLiteral(",");

            
            #line 904 "c:\dev\UCDialplans.com-github\app\GetHistory.cshtml"
                                                                                                                                                                                                                     Write(row.EnglishRules);

            
            #line default
            #line hidden
WriteLiteral(",");

            
            #line 904 "c:\dev\UCDialplans.com-github\app\GetHistory.cshtml"
                                                                                                                                                                                                                                    Write(row.Extensions);

            
            #line default
            #line hidden
WriteLiteral(",");

            
            #line 904 "c:\dev\UCDialplans.com-github\app\GetHistory.cshtml"
                                                                                                                                                                                                                                                   Write(row.SevenDigitRules);

            
            #line default
            #line hidden
WriteLiteral(",");

            
            #line 904 "c:\dev\UCDialplans.com-github\app\GetHistory.cshtml"
                                                                                                                                                                                                                                                                  Write(row.SIPTrunk);

            
            #line default
            #line hidden
WriteLiteral(",");

            
            #line 904 "c:\dev\UCDialplans.com-github\app\GetHistory.cshtml"
                                                                                                                                                                                                                                                                                 Write(row.BlockPrem);

            
            #line default
            #line hidden
WriteLiteral(",");

            
            #line 904 "c:\dev\UCDialplans.com-github\app\GetHistory.cshtml"
                                                                                                                                                                                                                                                                                              Write(row.CallPark);

            
            #line default
            #line hidden
WriteLiteral(",");

            
            #line 904 "c:\dev\UCDialplans.com-github\app\GetHistory.cshtml"
                                                                                                                                                                                                                                                                                                             Write(row.CallParkStart);

            
            #line default
            #line hidden
WriteLiteral(",");

            
            #line 904 "c:\dev\UCDialplans.com-github\app\GetHistory.cshtml"
                                                                                                                                                                                                                                                                                                                            Write(row.CallParkEnd);

            
            #line default
            #line hidden
WriteLiteral(",");

            
            #line 904 "c:\dev\UCDialplans.com-github\app\GetHistory.cshtml"
                                                                                                                                                                                                                                                                                                                                          Write(row.ExtAccessNum);

            
            #line default
            #line hidden
WriteLiteral(",");

            
            #line 904 "c:\dev\UCDialplans.com-github\app\GetHistory.cshtml"
                                                                                                                                                                                                                                                                                                                                                         Write(row.CarrierCode);

            
            #line default
            #line hidden
WriteLiteral(",");

            
            #line 904 "c:\dev\UCDialplans.com-github\app\GetHistory.cshtml"
                                                                                                                                                                                                                                                                                                                                                                        Write(row.IntlCarrierCode);

            
            #line default
            #line hidden
WriteLiteral(",");

            
            #line 904 "c:\dev\UCDialplans.com-github\app\GetHistory.cshtml"
                                                                                                                                                                                                                                                                                                                                                                                       Write(row.BlockCallIDCode);

            
            #line default
            #line hidden
WriteLiteral(",");

            
            #line 904 "c:\dev\UCDialplans.com-github\app\GetHistory.cshtml"
                                                                                                                                                                                                                                                                                                                                                                                                      Write(row.BlockCallIDRepl);

            
            #line default
            #line hidden
WriteLiteral(",");

            
            #line 904 "c:\dev\UCDialplans.com-github\app\GetHistory.cshtml"
                                                                                                                                                                                                                                                                                                                                                                                                                     // Email closes the list and is followed directly by
                                                                                                                                                                                                                                                                                                                                                                                                                     // the closing quote. There is no trailing comma, so
                                                                                                                                                                                                                                                                                                                                                                                                                     // the 26 values are joined by 25 separators.
                                                                                                                                                                                                                                                                                                                                                                                                                     Write(row.Email);

            
            #line default
            #line hidden
WriteLiteral("\"");

// Gives the whole row a pointer cursor.
WriteLiteral(" style=\"cursor:pointer\"");

WriteLiteral(">\r\n                        <td>");

            
            #line 905 "c:\dev\UCDialplans.com-github\app\GetHistory.cshtml"
                       // Shows the running counter, not row.ID, so the # column counts 1, 2, 3
                       // with no gaps even when the IDs skip values.
                       Write(i);

            
            #line default
            #line hidden
WriteLiteral("</td>\r\n                        <td>");

            
            #line 906 "c:\dev\UCDialplans.com-github\app\GetHistory.cshtml"
                       Write(row.Date);

            
            #line default
            #line hidden
WriteLiteral("</td>\r\n                        <td>");

            
            #line 907 "c:\dev\UCDialplans.com-github\app\GetHistory.cshtml"
                       Write(row.GWType);

            
            #line default
            #line hidden
WriteLiteral("</td>\r\n                        <td>");

            
            #line 908 "c:\dev\UCDialplans.com-github\app\GetHistory.cshtml"
                       Write(row.CountryID);

            
            #line default
            #line hidden
WriteLiteral("</td>\r\n                        <td>");

            
            #line 909 "c:\dev\UCDialplans.com-github\app\GetHistory.cshtml"
                       Write(row.City);

            
            #line default
            #line hidden
            
            #line 910 "c:\dev\UCDialplans.com-github\app\GetHistory.cshtml"
                       // The state or province is added only for Canadian and US rulesets. For
                       // example, City Austin with StateProv TX shows "Austin, TX", while any
                       // other CountryID shows the city alone. The comparison is exact and
                       // case-sensitive, so "us" would not match.
                       if(row.CountryID == "CA" || row.CountryID == "US") {
            
            #line default
            #line hidden
WriteLiteral(", ");

            
            #line 910 "c:\dev\UCDialplans.com-github\app\GetHistory.cshtml"
                                                                                     Write(row.StateProv);

            
            #line default
            #line hidden
            
            #line 910 "c:\dev\UCDialplans.com-github\app\GetHistory.cshtml"
                                                                                                        }

            
            #line default
            #line hidden
WriteLiteral("</td>\r\n                        <td>");

            
            #line 911 "c:\dev\UCDialplans.com-github\app\GetHistory.cshtml"
                       Write(row.NPA);

            
            #line default
            #line hidden
            
            #line 911 "c:\dev\UCDialplans.com-github\app\GetHistory.cshtml"
                                // NXX is added after a hyphen only when it is above zero. NPA 212
                                // with NXX 555 shows "212-555", while NXX 0 shows just "212".
                                if(row.NXX > 0) {
            
            #line default
            #line hidden
WriteLiteral("-");

            
            #line 911 "c:\dev\UCDialplans.com-github\app\GetHistory.cshtml"
                                              Write(row.NXX);

            
            #line default
            #line hidden
            
            #line 911 "c:\dev\UCDialplans.com-github\app\GetHistory.cshtml"
                                                     }

            
            #line default
            #line hidden
WriteLiteral("</td>\r\n                        <td>");

            
            #line 912 "c:\dev\UCDialplans.com-github\app\GetHistory.cshtml"
                       Write(row.CustomRule);

            
            #line default
            #line hidden
WriteLiteral("</td>\r\n                        <td>");

            
            #line 913 "c:\dev\UCDialplans.com-github\app\GetHistory.cshtml"
                       // Only a value of exactly 1 prints Yes. A value of 0 or any other value
                       // leaves the cell empty; the code never writes No.
                       if(row.SimpleRules == 1) {
            
            #line default
            #line hidden
WriteLiteral("Yes");

            
            #line 913 "c:\dev\UCDialplans.com-github\app\GetHistory.cshtml"
                                           }

            
            #line default
            #line hidden
WriteLiteral("</td>\r\n                        <td>\r\n");

            
            #line 915 "c:\dev\UCDialplans.com-github\app\GetHistory.cshtml"
                            // A ruleset with Extensions equal to 1 gets a full-width View button
                            // in the last cell. Any other value leaves the cell empty, so every
                            // row still has nine cells. The button has no inline handler, only its
                            // classes and a tooltip.
                            if(row.Extensions == 1) {

            
            #line default
            #line hidden
WriteLiteral("<input");

WriteLiteral(" type=\"button\"");

WriteLiteral(" class=\"btn md extension-button\"");

WriteLiteral(" style=\"width: 100%;\"");

WriteLiteral(" value=\"View\"");

WriteLiteral(" title=\"Click to view extension ranges for this ruleset\"");

WriteLiteral(">");

            
            #line 916 "c:\dev\UCDialplans.com-github\app\GetHistory.cshtml"
                            }

            
            #line default
            #line hidden
WriteLiteral("                    </td>\r\n                </tr>\r\n");

            
            #line 919 "c:\dev\UCDialplans.com-github\app\GetHistory.cshtml"
                    // Raised only after the whole row is written, so each row shows the counter
                    // value from before this increment.
                    i++;
                }

            
            #line default
            #line hidden
WriteLiteral("            </tbody>\r\n        </table>\r\n    </div>\r\n    <script");

// Placing the script after the table means every row above has already been parsed when the
// browser runs it. Href resolves the path the same way as for the stylesheet.
WriteAttribute("src", Tuple.Create(" src=\"", 3539), Tuple.Create("\"", 3567)
, Tuple.Create(Tuple.Create("", 3545), Tuple.Create<System.Object, System.Int32>(this.Href("~/js/gethistory.min.js")
, 3545), false)
);

// The browser hashes the downloaded file with SHA-384 and refuses to run it unless the digest
// matches this value. Any change to the minified script therefore needs a new integrity value
// here.
WriteLiteral(" integrity=\"sha384-DWB63hEsGmwEHNpJSJGMVJGy/sp+TyTvsxTpyc6X7iP0YkzR1SixZzWzFjV09EWb" +
"\"");

// Fetches the script in CORS mode without credentials. Integrity checking needs this when the file
// comes from another origin.
WriteLiteral(" crossorigin=\"anonymous\"");

WriteLiteral("></script>\r\n</body>\r\n</html>\r\n");

        }
    }
}
#pragma warning restore 1591
