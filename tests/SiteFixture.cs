/*
 * Builds a fresh dialplans_test database from schema.sql and the seed rows below, then runs
 * start.sh with ports and database settings in its environment and polls until the site answers.
 * xUnit creates one instance for the whole site collection, so all test classes share both the
 * database and the server, and Dispose stops the server's process tree at the end.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Threading;
using MySqlConnector;
using Xunit;

// Fills a test database from schema.sql and serves the built site on it through start.sh.
public class SiteFixture : IDisposable {
    public const string Socket = "/run/mysqld/mysqld.sock";
    /// <summary>
    /// AppContext.BaseDirectory is the test output folder, and four levels up from it lies the
    /// folder holding schema.sql and start.sh.
    /// </summary>
    public static readonly string Root = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../.."));
    /// <summary>
    /// The trailing slash lets relative paths such as Reports.cshtml be appended to the base
    /// address.
    /// </summary>
    public readonly HttpClient Http = new HttpClient { BaseAddress = new Uri("http://127.0.0.1:8181/") };
    private readonly Process _site;

    // Users created 1 hour (Bob), 5 hours (Eve), 36 hours (Cy), 10 days (Dee) and 30 days (Ann) ago;
    // rulesets 2 hours (1), 30 hours (4), 40 hours (5), 3 days (2), 10 days (3) and 100 days (6..16) ago.
    private const string Rows = @"
INSERT INTO Users VALUES
 (1, 'Admin', 'Ann', 'Admin', 'ann@example.com', NOW() - INTERVAL 30 DAY, 1, 25.00),
 (2, 'User', 'Bob', 'Builder', 'bob@example.com', NOW() - INTERVAL 1 HOUR, 2, 10.50),
 (3, NULL, 'Cy', 'Clark', 'cy@example.com', NOW() - INTERVAL 36 HOUR, 0, 0),
 (4, 'User', 'Dee', 'Dee', 'dee@example.com', NOW() - INTERVAL 10 DAY, 0, 0),
 (5, 'User', 'Eve', 'Evans', 'eve@example.com', NOW() - INTERVAL 5 HOUR, 0, 0);
INSERT INTO DialRules VALUES ('US', 'United States'), ('CA', 'Canada'), ('GB', 'United Kingdom'),
 ('DE', 'Germany'), ('FR', 'France'), ('IT', 'Italy'), ('ES', 'Spain'), ('NL', 'Netherlands'), ('BE', 'Belgium'),
 ('SE', 'Sweden'), ('NO', 'Norway'), ('DK', 'Denmark'), ('PL', 'Poland'), ('AU', 'Australia');
INSERT INTO Rulesets (UserID, CountryID, GWType, City, StateProv, NPA, NXX, Date, SimpleRules, CustomRule, Extensions) VALUES
 (2, 'US', 'SBC', 'Seattle', 'WA', 206, 555, NOW() - INTERVAL 2 HOUR, 1, 'r1', 1),
 (2, 'CA', 'PBX', 'Toronto', 'ON', 416, 0, NOW() - INTERVAL 3 DAY, 0, 'r2', 0),
 (3, 'US', 'SBC', 'Portland', 'OR', 503, 0, NOW() - INTERVAL 10 DAY, 0, 'r3', 0),
 (2, 'US', 'PBX', 'Boston', 'MA', 617, 0, NOW() - INTERVAL 30 HOUR, 0, 'r4', 0),
 (3, 'GB', 'SBC', 'London', 'LDN', 20, 0, NOW() - INTERVAL 40 HOUR, 0, 'r5', 0);
INSERT INTO Rulesets (UserID, CountryID, City, Date)
 SELECT 4, CountryID, CountryName, NOW() - INTERVAL 100 DAY FROM DialRules WHERE CountryID NOT IN ('US', 'CA', 'GB');";

    public SiteFixture() {
        // The schema runs after USE, so its tables are made in dialplans_test, and the seed rows
        // need those tables, so they come last.
        Execute("DROP DATABASE IF EXISTS dialplans_test; CREATE DATABASE dialplans_test; USE dialplans_test;"
            + File.ReadAllText(Path.Combine(Root, "schema.sql")) + Rows);
        var start = new ProcessStartInfo("bash", Path.Combine(Root, "start.sh"));
        start.Environment["PORT"] = "8181";
        start.Environment["FASTCGI_PORT"] = "9181";
        start.Environment["DB_SERVER"] = Socket;
        start.Environment["DB_DATABASE"] = "dialplans_test";
        start.Environment["DB_USERNAME"] = "root";
        start.Environment["DB_PASSWORD"] = "";
        _site = Process.Start(start);
        // Up to 120 polls 500 ms apart, about a minute plus the request times, before the fixture
        // gives up.
        for (var tries = 0; !Answers(); tries++) {
            if (tries == 120) throw new TimeoutException("the site did not answer on 127.0.0.1:8181");
            Thread.Sleep(500);
        }
    }

    private bool Answers() {
        try {
            // .Result wraps a refused connection in AggregateException; an error status returns
            // false as well, so polling goes on until a success.
            return Http.GetAsync("Rulesets.cshtml").Result.IsSuccessStatusCode;
        } catch (AggregateException) {
            return false;
        }
    }

    // Runs SQL as MariaDB's root through its socket, in no database until the SQL names one.
    public void Execute(string sql) {
        using (var db = new MySqlConnection($"Server={Socket};User ID=root")) {
            db.Open();
            new MySqlCommand(sql, db).ExecuteNonQuery();
        }
    }

    public string Get(string path) {
        // GetStringAsync throws on an error status, so a failing page fails the test instead of
        // returning its body.
        return Http.GetStringAsync(path).Result;
    }

    public string Post(string path, string name, string value) {
        var form = new FormUrlEncodedContent(new[] { new System.Collections.Generic.KeyValuePair<string, string>(name, value) });
        var response = Http.PostAsync(path, form).Result;
        response.EnsureSuccessStatusCode();
        return response.Content.ReadAsStringAsync().Result;
    }

    public void Dispose() {
        // Kill(true) ends the whole process tree, taking down the servers that bash started as
        // well as bash.
        _site.Kill(true);
        _site.WaitForExit();
    }
}

/// <summary>
/// The name site ties this fixture to every class marked [Collection("site")].
/// </summary>
[CollectionDefinition("site")]
public class SiteCollection : ICollectionFixture<SiteFixture> {
}
