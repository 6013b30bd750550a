/*
 * Drives headless Chromium against the site that the shared fixture serves, to check that clicking
 * a row of a table opens that user's ruleset history. The reports list is reached by posting
 * UserID2, the seven-day rulesets list by a plain GET, and after each click the test polls the
 * page title.
 */
using System;
using System.Threading;
using OpenQA.Selenium;
using OpenQA.Selenium.Chrome;
using Xunit;

[Collection("site")]
public class BrowserTests {
    private readonly SiteFixture _site;

    public BrowserTests(SiteFixture site) {
        _site = site;
    }

    private static void WaitForTitle(IWebDriver driver, string title) {
        // This polls up to 100 times at 100 ms, about ten seconds, and then asserts, so a timeout
        // fails with the title the browser actually shows.
        for (var tries = 0; driver.Title != title && tries < 100; tries++) {
            Thread.Sleep(100);
        }
        Assert.Equal(title, driver.Title);
    }

    [Fact]
    public void ClickingAUserRowOfTheListsOpensTheirHistory() {
        var options = new ChromeOptions { BinaryLocation = "/usr/bin/chromium" };
        options.AddArguments("--headless", "--no-sandbox", "--disable-gpu", "--disable-quic", "--no-first-run",
            "--disable-background-networking", "--disable-component-update", "--disable-sync");
        using (var driver = new ChromeDriver(ChromeDriverService.CreateDefaultService("/usr/bin", "chromedriver"), options)) {
            var site = _site.Http.BaseAddress;
            // The full report answers a POST of UserID2.
            driver.Navigate().GoToUrl(new Uri(site, "Reports.cshtml?UserID2=1"));
            ((IJavaScriptExecutor)driver).ExecuteScript(
                "var f = document.createElement('form'); f.method = 'POST'; f.innerHTML = '<input name=UserID2 value=1>'; document.body.appendChild(f); f.submit();");
            // A row's id is the UserID, so this clicks the row of seeded user 3.
            driver.FindElement(By.CssSelector("#UsersTable tr[id='3']")).Click();
            WaitForTitle(driver, "Ruleset History for Cy Clark (cy@example.com)");

            driver.Navigate().GoToUrl(new Uri(site, "Rulesets.cshtml?Days=7&UserID=1"));
            // The Toronto ruleset is seeded for user 2, so its row must lead to user 2's history.
            driver.FindElement(By.XPath("//tr[td[normalize-space()='Toronto, ON']]")).Click();
            WaitForTitle(driver, "Ruleset History for Bob Builder (bob@example.com)");
        }
    }
}
