using System;
using System.Linq;
using System.Security.Cryptography;
using System.Web;
using System.Web.UI;
using Microsoft.Practices.EnterpriseLibrary.Data;

public static class Utility
{
    public static string IncludeCSS(string strName)
    {
        // strName goes into the markup unescaped.
        return "<link rel=\"stylesheet\" type=\"text/css\" href=\"CSS/" + strName + ".css\" />";
    }

    public static bool IsMobileDevice()
    {
        return HttpContext.Current.Request.Browser.IsMobileDevice;
    }

    public static string GetClientIpAddress(Page page)
    {
        return page.Request.UserHostAddress;
    }

    /// <summary>
    /// Makes the user a new ECipher numeric grid (5 rows of 10 digits), stored with the 2FA auth status set to strStatus.
    /// Returns "1|" + message, or "0|" when no user of the numeric grid was changed.
    /// </summary>
    public static string ReGenerateCipherCode(string strClientID, string strGroupID, string strStatus)
    {
        // 50 digits, read as 5 rows of 10.
        string strGrid = RandomCode("0123456789", 50);
        Database db = DatabaseFactory.CreateDatabase(GenericConfigManager.WEBADMIN_CONN_STRING, true);
        int nRows = Convert.ToInt32(db.ExecuteScalar("stp_SaveCipherGrid", strClientID, strGroupID, strGrid, strStatus));
        // Callers split the result at the '|'.
        return nRows > 0 ? "1|" + MsgManager.GetMsgCodeValue("FP7") : "0|";
    }

    /// <summary>
    /// nLength characters drawn from strChars with a cryptographic random number generator.
    /// </summary>
    public static string RandomCode(string strChars, int nLength)
    {
        byte[] buffer = new byte[nLength];
        using (RandomNumberGenerator random = RandomNumberGenerator.Create())
        {
            random.GetBytes(buffer);
        }
        // Each random byte is reduced modulo the alphabet size: with the 10 digits, byte 37 gives
        // '7'. An nLength of 0 gives "", and an empty strChars throws DivideByZeroException.
        return new string(buffer.Select(b => strChars[b % strChars.Length]).ToArray());
    }
}
