/*
 * Gives typed, read-only access to web.config settings. Every property re-reads appSettings, or a
 * connection string, on each get, so nothing is cached. A missing key yields null instead of an
 * error. ConfigManager.Get is the one appSettings lookup that the other two classes also use.
 */
using System.Configuration;

/// <summary>
/// Description    :   Site settings, read from the appSettings of web.config.
/// </summary>
public static class ConfigManager
{
    public static string XPLAZA_ACTIVE_STATUS { get { return Get("XPLAZA_ACTIVE_STATUS"); } }
    public static string SECRET_QUEANS_STATUS { get { return Get("SECRET_QUEANS_STATUS"); } }
    /// <summary>
    /// Like the other getters, this returns the raw string; callers compare it themselves, so an
    /// absent key acts as a value that matches nothing.
    /// </summary>
    public static string FORGETPASSWORD_EMAIlID { get { return Get("FORGETPASSWORD_EMAIlID"); } }
    public static string UNLOCK_ACCOUNT { get { return Get("UNLOCK_ACCOUNT"); } }
    public static string RESET_2FA_PASSWORD { get { return Get("RESET_2FA_PASSWORD"); } }
    public static string FORGOTPWD_CAPTCHA_ACTIVE_STATUS { get { return Get("FORGOTPWD_CAPTCHA_ACTIVE_STATUS"); } }
    public static string VK_CAPTION_FORGOTPWD { get { return Get("VK_CAPTION_FORGOTPWD"); } }
    public static string CONST_SECONDLEVEL_AUTH_STATUS { get { return Get("CONST_SECONDLEVEL_AUTH_STATUS"); } }
    public static string FORGOT_PWD_URL { get { return Get("FORGOT_PWD_URL"); } }
    public static string LBS_FORGOT_PWD_URL { get { return Get("LBS_FORGOT_PWD_URL"); } }

    public static string Get(string strKey)
    {
        // Returns null when the key is absent.
        return ConfigurationManager.AppSettings[strKey];
    }
}

public static class AdminConfigManager
{
    /// <summary>
    /// Two status flags, read through the same appSettings lookup as ConfigManager.
    /// </summary>
    public static string WebAdmin_ECIPHER_Status { get { return ConfigManager.Get("WebAdmin_ECIPHER_Status"); } }
    public static string WebAdmin_CIPHERGRID_Status { get { return ConfigManager.Get("WebAdmin_CIPHERGRID_Status"); } }
}

public static class GenericConfigManager
{
    /// <summary>
    /// Unlike the appSettings getters, this throws a NullReferenceException when no "WebAdmin"
    /// connection string exists.
    /// </summary>
    public static string WEBADMIN_CONN_STRING { get { return ConfigurationManager.ConnectionStrings["WebAdmin"].ConnectionString; } }
    public static string EXCEPTION_STACKTRACE_STATUS { get { return ConfigManager.Get("EXCEPTION_STACKTRACE_STATUS"); } }
    public static string SINGLEINTERFACE_ACTIVE_STATUS { get { return ConfigManager.Get("SINGLEINTERFACE_ACTIVE_STATUS"); } }
}
