/*
 * Builds a chart of the ten countries with the most rulesets and sends it as a JPEG image. A
 * connection string template from configuration is filled with database settings from environment
 * variables, then opened with the MySqlConnector provider. The query's rows are bound straight to
 * the chart.
 */
using System;
using System.Data.Common;
using System.Web;
using System.Web.Helpers;
using System.Web.Security;
using System.Web.UI;
using System.Web.WebPages;
using System.Web.WebPages.Html;
using WebMatrix.Data;

namespace ASP {
    public class _Page_RulesetsbyCountry_cshtml : System.Web.WebPages.WebPage {
        public _Page_RulesetsbyCountry_cshtml() {
        }
        protected System.Web.HttpApplication ApplicationInstance {
            get {
                return this.Context.ApplicationInstance;
            }
        }
        public override void Execute() {
            // A missing "UCDialplansDB" entry makes the indexer return null, so reading
            // ConnectionString throws.
            string dbConnection = System.Configuration.ConfigurationManager.ConnectionStrings["UCDialplansDB"].ConnectionString;
            string DBServer = Environment.GetEnvironmentVariable("DB_SERVER");
            string DBName = Environment.GetEnvironmentVariable("DB_DATABASE");
            string DBUsername = Environment.GetEnvironmentVariable("DB_USERNAME");
            string DBPassword = Environment.GetEnvironmentVariable("DB_PASSWORD");
            // The template's placeholders {0} to {3} take server, database, username and password
            // in that order; an unset variable formats as an empty string.
            string connString = string.Format(dbConnection, DBServer, DBName, DBUsername, DBPassword);
            var db = Database.OpenConnectionString(connString, "MySqlConnector");
            // LIMIT 10 with descending count keeps only the ten countries having most rulesets.
            var selectQueryString = "SELECT DialRules.CountryName as Country, count(*) as Rulesets FROM Rulesets INNER JOIN DialRules ON DialRules.CountryID = Rulesets.CountryID GROUP BY DialRules.CountryName ORDER BY Count(*) DESC LIMIT 10";
            var chartData = db.Query(selectQueryString);
            // DataBindTable puts Country on the x axis and turns the remaining Rulesets column
            // into the plotted values; Write renders the image to the response.
            new Chart(width: 1200, height: 400).AddTitle("New Rulesets by Month").DataBindTable(dataSource: chartData, xField: "Country").Write("jpeg");
        }
    }
}
