/*
 * Shared helpers for the pages. They read and write session values through the current
 * HttpContext, look up message texts loaded lazily from App_Data/Messages.txt, append error lines
 * to App_Data/ErrorLog.txt under a lock, test for a cache entry, and read plain or AES-encrypted
 * HTML fragment files. UserInfo carries the two connection strings a request uses. The message
 * table and the log lock are static, so every request in the application domain shares them.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Web;

/// <summary>
/// Adds nothing over Page; JpegImage derives from it.
/// </summary>
public class BasePage : System.Web.UI.Page
{
}

public static class SessionManager
{
    public static void AddSession(string strKey, object objValue)
    {
        // Overwrites any value already under the key and needs a request with session state, since
        // HttpContext.Current.Session is used directly.
        HttpContext.Current.Session[strKey] = objValue;
    }

    public static string GetSessionValue(string strKey)
    {
        // A missing key yields "" rather than null, because Convert.ToString turns a null object
        // into an empty string; non-string values come back as their ToString.
        return Convert.ToString(HttpContext.Current.Session[strKey]);
    }
}

/// <summary>
/// Message texts by code, from App_Data/Messages.txt (one "code|text" a line).
/// </summary>
public static class MsgManager
{
    /// <summary>
    /// Filled on the first lookup and kept for the life of the application domain, so later edits
    /// to the file are not seen.
    /// </summary>
    private static Dictionary<string, string> messages;

    public static string GetMsgCodeValue(string strCode)
    {
        if (messages == null)
        {
            // Splits only at the first '|', so "A|b|c" gives code "A" and text "b|c"; lines
            // without '|' are dropped, and a repeated code makes ToDictionary throw.
            messages = File.ReadAllLines(Path.Combine(HttpRuntime.AppDomainAppPath, "App_Data/Messages.txt"))
                .Select(l => l.Split(new char[] { '|' }, 2)).Where(p => p.Length == 2).ToDictionary(p => p[0], p => p[1]);
        }
        string strText;
        // An unknown code comes back unchanged, so a missing text shows as the code itself instead
        // of failing.
        return messages.TryGetValue(strCode, out strText) ? strText : strCode;
    }
}

public static class ErrorLog
{
    /// <summary>
    /// Shared by all requests so that concurrent appends do not interleave within a line.
    /// </summary>
    private static readonly object logLock = new object();

    public static void WriteLog(string strPage, string strMethod, string strStackTraceStatus, Exception ex)
    {
        // Only the exact, case-sensitive value "ON" logs ex.ToString() with the stack trace;
        // anything else, null included, logs just ex.Message.
        WriteLog(strPage, strMethod, strStackTraceStatus == "ON" ? ex.ToString() : ex.Message);
    }

    public static void WriteLog(string strPage, string strMethod, string strMessage)
    {
        lock (logLock)
        {
            // The "s" format writes a sortable local timestamp without a zone, followed by page,
            // method and message on one line.
            File.AppendAllText(Path.Combine(HttpRuntime.AppDomainAppPath, "App_Data/ErrorLog.txt"),
                DateTime.Now.ToString("s") + " " + strPage + " " + strMethod + ": " + strMessage + Environment.NewLine);
        }
    }
}

public static class CommonMethods
{
    public static bool CacheCheck(string strCacheName)
    {
        // Tests only whether an item is present under the name in the application cache.
        return HttpContext.Current.Cache[strCacheName] != null;
    }
}

public static class HTMLFileData
{
    /// <summary>
    /// Decrypts a file made with AES-128-CBC, key and IV (hex) the appSettings HTML_ENC_KEY and HTML_ENC_IV:
    /// openssl enc -aes-128-cbc -base64 -K KEY -iv IV -in plain.htm -out Files/ForgotPasswordAHeader.htm
    /// </summary>
    public static string ReadEncryptedFile(string strFile)
    {
        // Convert.FromBase64String skips whitespace, so the line breaks that openssl -base64
        // writes are accepted.
        byte[] data = Convert.FromBase64String(File.ReadAllText(strFile));
        using (Aes aes = Aes.Create())
        {
            // A 32-digit hex value gives the 16 bytes AES-128 needs; Aes.Create defaults to CBC
            // with PKCS7 padding, the same as openssl enc.
            aes.Key = FromHex(ConfigManager.Get("HTML_ENC_KEY"));
            aes.IV = FromHex(ConfigManager.Get("HTML_ENC_IV"));
            // TransformFinalBlock removes the padding; a wrong key or IV usually throws a
            // CryptographicException.
            return Encoding.UTF8.GetString(aes.CreateDecryptor().TransformFinalBlock(data, 0, data.Length));
        }
    }

    public static string ReadFile(string strFile)
    {
        return File.ReadAllText(strFile);
    }

    private static byte[] FromHex(string strHex)
    {
        // Reads two hex digits per byte, so "0aFF" gives {0x0A, 0xFF}; an odd trailing digit is
        // ignored.
        return Enumerable.Range(0, strHex.Length / 2).Select(i => Convert.ToByte(strHex.Substring(i * 2, 2), 16)).ToArray();
    }
}

namespace FT
{
    /// <summary>
    /// The connection strings of a user's request (OCProfile and WebAdmin in web.config).
    /// </summary>
    public class UserInfo
    {
        public string OCProfileDBConString { get; private set; }
        public string WEBADMINConString { get; private set; }

        public UserInfo(string strClientID, string strMemberID, string strSingleInterfaceStatus, object objSession)
        {
            // Both strings come from the connectionStrings section; a missing entry throws a
            // NullReferenceException here.
            OCProfileDBConString = ConfigurationManager.ConnectionStrings["OCProfile"].ConnectionString;
            WEBADMINConString = GenericConfigManager.WEBADMIN_CONN_STRING;
        }
    }
}
