/*
 * Runs end-to-end tests of the forgot-password page in-process. Browser keeps one session cookie
 * and the last page, posts the page's hidden fields (view state included) back with chosen fields,
 * and reads the session's captcha through Host so the tests can answer it. AddUser seeds user rows
 * with SQL, and the tests check the rendered HTML, then the database or the mail pickup folder.
 * The static Host is shared by every Browser.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Hosting;
using Xunit;

/// <summary>A browser's session on the hosted site (src/), reading the captcha from the session.</summary>
public class Browser
{
    /// <summary>
    /// The site root is the parent of the folder holding the test assembly.
    /// </summary>
    public static readonly string SiteDir = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(new System.Uri(typeof(Host).Assembly.CodeBase).LocalPath), ".."));
    /// <summary>
    /// Creates the site's application domain at virtual path "/" and returns a proxy to the Host
    /// inside it.
    /// </summary>
    public static readonly Host Site = (Host)ApplicationHost.CreateApplicationHost(typeof(Host), "/", SiteDir);
    private string cookie = "";
    public string Html, Captcha;

    public byte[] Send(string page, string form)
    {
        object[] result = Site.Send(page, cookie, form);
        // Keeps only the first cookie's "name=value" part; if the first reply sets none, cookie
        // stays "" and the next request tries again.
        if (cookie == "") cookie = ((string)result[1]).Split(';')[0];
        // Refreshed on every request, so it always holds the session's current text.
        Captcha = (string)result[2];
        Html = Encoding.UTF8.GetString((byte[])result[0]);
        return (byte[])result[0];
    }

    public string Open()
    {
        Send("ForgotPasswordA.aspx", null);
        return Html;
    }

    /// <summary>Posts the page's hidden fields with the given "name=value" fields.</summary>
    public string Post(params string[] fields)
    {
        Dictionary<string, string> form = new Dictionary<string, string>();
        // Attribute values arrive HTML-encoded and are decoded here, then URL-encoded again when
        // posted.
        foreach (Match input in Regex.Matches(Html, "<input[^>]*type=\"hidden\"[^>]*>"))
        {
            form[Regex.Match(input.Value, "name=\"([^\"]*)\"").Groups[1].Value] = HttpUtility.HtmlDecode(Regex.Match(input.Value, "value=\"([^\"]*)\"").Groups[1].Value);
        }
        foreach (string field in fields)
        {
            // Splits at the first '=', so "a=b=c" sets a to "b=c"; later fields replace earlier
            // ones, and an empty field adds an empty key with an empty value.
            form[field.Split('=')[0]] = field.Substring(field.IndexOf('=') + 1);
        }
        Send("ForgotPasswordA.aspx", string.Join("&", form.Select(f => f.Key + "=" + HttpUtility.UrlEncode(f.Value))));
        return Html;
    }

    /// <summary>Submits user id's right answers in the mode, with one field changed if given.</summary>
    public string Submit(string id, string mode, string change = "")
    {
        // The defaults match what AddUser stores, except that "Blue" relies on the answer check
        // ignoring case; change comes last so it overrides one of them.
        return Post("txtClientID=" + id, "txtEmailID=" + id + "@example.com", "txtMobileNo=9000000001", "ddlSecretQuest=1",
            "txtSecretAns=Blue", "txtCode=" + Captcha, "rdoMode=" + mode, "btnSubmit=Submit", change);
    }

    public static void AddUser(string id, int vendor)
    {
        // REPLACE resets a row left by an earlier run to locked 1; columns not listed get their
        // defaults.
        Site.Sql("REPLACE INTO Users (sUserId, sGroupId, sMobileNo, sEmailId, nSecretQuestCode, sSecretAns, nLocked, nVendorId, sTokenId)"
            + " VALUES ('" + id + "', 'G1', '9000000001', '" + id + "@example.com', 1, 'blue', 1, " + vendor + ", 'TK" + id + "')");
    }
}

public class PageTests
{
    [Fact]
    public void OpenPageShowsHeaderFooterModesQuestionsAndCaptcha()
    {
        Browser browser = new Browser();
        string html = browser.Open();
        Assert.Contains("<h2>Forgot Password</h2>", html);
        Assert.Contains("helpdesk@trading.example", html);
        Assert.Contains(">Unlock Account<", html);
        Assert.Contains(">Reset 2FA Password<", html);
        Assert.Contains("In which city were you born?", html);
        // Six upper-case letters or digits.
        Assert.Matches("^[0-9A-Z]{6}$", browser.Captcha);
    }

    [Fact]
    public void CaptchaImageIsJpeg()
    {
        Browser browser = new Browser();
        browser.Open();
        byte[] image = browser.Send("JpegImage.aspx", null);
        // A JPEG starts with the bytes FF D8; the size check rules out a near-empty reply.
        Assert.True(image.Length > 1000 && image[0] == 0xFF && image[1] == 0xD8);
    }

    [Fact]
    public void RefreshGivesNewCaptcha()
    {
        Browser browser = new Browser();
        browser.Open();
        string captcha = browser.Captcha;
        browser.Post("btnRefresh=Refresh");
        // Refresh must put new text in the session.
        Assert.NotEqual(captcha, browser.Captcha);
    }

    [Fact]
    public void ClearGivesEmptyForm()
    {
        Browser browser = new Browser();
        browser.Open();
        string html = browser.Post("txtClientID=ABC", "txtMobileNo=9000000001", "btnClear=Clear");
        Assert.Contains("Reset 2FA Password", html);
        // Neither posted value may come back in the page.
        Assert.DoesNotContain("ABC", html);
        Assert.DoesNotContain("9000000001", html);
    }

    [Fact]
    public void WrongCaptchaAnswers11005AndModeChangeClearsIt()
    {
        Browser.AddUser("TCAP", 1);
        Browser browser = new Browser();
        browser.Open();
        Assert.Contains("Please enter the correct code", browser.Submit("TCAP", "R2FA", "txtCode=WRONG1"));
        Assert.Contains("Please enter the correct code", browser.Submit("TNOBODY", "FP", "txtCode=WRONG1"));
        // __EVENTTARGET rdoMode$1 posts the way a change of the second radio option does.
        Assert.DoesNotContain("Please enter the correct code", browser.Post("__EVENTTARGET=rdoMode$1", "rdoMode=UA"));
    }

    [Fact]
    public void ForgotPasswordMailsNewPasswordAndStoresItsHash()
    {
        Browser.AddUser("TFP", 1);
        Browser browser = new Browser();
        browser.Open();
        Assert.Matches("SuccessDiv\"[^>]*display:block[^>]*><span id=\"lblSuccessMsg\">Your new password has been sent", browser.Submit("TFP", "FP"));
        // Keeps the mail whose text holds the time of dLastChange, to tell this run's mail from
        // older files; Last picks the latest match in file order.
        string mail = Directory.GetFiles(Path.Combine(Browser.SiteDir, "App_Data/Mail"))
            .Select(File.ReadAllText).Last(m => m.Contains("To: TFP@example.com") && m.Contains(Browser.Site.Sql("SELECT DATE_FORMAT(dLastChange, '%H:%i:%s') FROM Users WHERE sUserId = 'TFP'")));
        string password = Regex.Match(mail, "your new password is: (\\S+)").Groups[1].Value;
        // MySQL returns 1 when the stored hash equals SHA2 of the mailed password.
        Assert.Equal("1", Browser.Site.Sql("SELECT sPassword = SHA2('" + password + "', 256) FROM Users WHERE sUserId = 'TFP'"));
    }

    [Fact]
    public void UnlockAccountUnlocksAndSetsTokenStateOfEachVendor()
    {
        foreach (string id in new[] { "TUA3", "TUA4", "TUA1" })
        {
            // The vendor is the digit at index 3, so "TUA3" gives '3' - '0' = 3.
            Browser.AddUser(id, id[3] - '0');
            Browser browser = new Browser();
            browser.Open();
            Assert.Contains("Your account has been unlocked.", browser.Submit(id, "UA"));
            // "0 1" means unlocked, with token state 1.
            Assert.Equal("0 1", Browser.Site.Sql("SELECT CONCAT(nLocked, ' ', nTokenState) FROM Users WHERE sUserId = '" + id + "'"));
        }
    }

    [Fact]
    public void Reset2FAGivesVendor4UserNewGridOnly()
    {
        Browser.AddUser("TR4", 4);
        Browser.AddUser("TR1", 1);
        Browser browser = new Browser();
        browser.Open();
        Assert.Contains("Your 2FA password has been reset", browser.Submit("TR4", "R2FA"));
        // Fifty digits, then auth status 1.
        Assert.Matches("^[0-9]{50} 1$", Browser.Site.Sql("SELECT CONCAT(sCipherGrid, ' ', nAuthStatus) FROM Users WHERE sUserId = 'TR4'"));
        Assert.Contains("This client is not mapped to ECipher Numeric Grid.", browser.Submit("TR1", "R2FA"));
        // A null grid comes back as "", because Sql passes the result through Convert.ToString.
        Assert.Equal("", Browser.Site.Sql("SELECT sCipherGrid FROM Users WHERE sUserId = 'TR1'"));
    }

    [Fact]
    public void WrongInputIsAnsweredAndChangesNothing()
    {
        Browser.AddUser("TWI", 1);
        Browser browser = new Browser();
        browser.Open();
        Assert.Contains("Mobile number does not match", browser.Submit("TWI", "FP", "txtMobileNo=9000000002"));
        Assert.Contains("Secret question or answer is not correct.", browser.Submit("TWI", "FP", "txtSecretAns=Red"));
        Assert.Contains("Secret question or answer is not correct.", browser.Submit("TWI", "FP", "ddlSecretQuest=2"));
        Assert.Contains("E-mail ID does not match", browser.Submit("TWI", "FP", "txtEmailID=other@example.com"));
        Assert.Contains("Invalid Client ID.", browser.Submit("TNOBODY", "FP"));
        Assert.Contains("Please select Secret Question", browser.Submit("TWI", "FP", "ddlSecretQuest=0"));
        Assert.Contains("Please enter Mobile No.", browser.Submit("TWI", "UA", "txtMobileNo="));
        // After every failed attempt the password is still null and the account still locked.
        Assert.Equal(" 1", Browser.Site.Sql("SELECT CONCAT(IFNULL(sPassword, ''), ' ', nLocked) FROM Users WHERE sUserId = 'TWI'"));
    }
}
