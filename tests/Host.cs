/*
 * Runs inside the site's ASP.NET application domain and is called across the domain boundary by
 * the tests. Send pushes one GET or POST through HttpRuntime with the given cookie and form, keeps
 * the body and Set-Cookie header, then finds the session's captcha by reflecting over the
 * runtime's internal cache. Sql runs a scalar query on the WebAdmin database. The nested Request
 * feeds the cookie and form to the runtime and collects the output.
 */
using System;
using System.Collections;
using System.Configuration;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Hosting;
using System.Web.SessionState;
using MySqlConnector;

/// <summary>
/// Lives in the site's application domain: runs one request with the browser's cookie and form,
/// and reads the captcha of the session and the database the way the site does.
/// </summary>
public class Host : MarshalByRefObject
{
    public override object InitializeLifetimeService()
    {
        // A null lease keeps the object alive for the life of the domain, so the tests' proxy does
        // not expire between tests.
        return null;
    }

    /// <summary>Returns the body, the Set-Cookie header and the session's captcha text.</summary>
    public object[] Send(string page, string cookie, string form)
    {
        Request request = new Request(page, cookie, form);
        HttpRuntime.ProcessRequest(request);
        // The session id comes from the cookie sent or, on a first request, from the new
        // Set-Cookie; with neither it is "".
        string id = Regex.Match(cookie + request.SetCookie, "ASP.NET_SessionId=([^;]+)").Groups[1].Value;
        // In-process session state lives in this non-public cache, under keys that contain the
        // session id.
        object cache = typeof(HttpRuntime).GetProperty("InternalCache", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null, null);
        string captcha = null;
        foreach (DictionaryEntry entry in (IEnumerable)cache)
        {
            // Only entries whose value has an "items" field hold a session item collection.
            FieldInfo items = entry.Value.GetType().GetField("items", BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
            // The id check matters, because Contains("") would match every key.
            if (id != "" && entry.Key.ToString().Contains(id) && items != null)
            {
                captcha = (string)((ISessionStateItemCollection)items.GetValue(entry.Value))["CaptchaImageText"];
            }
        }
        // An object array of a byte array and strings crosses the domain boundary by value.
        return new object[] { request.Output.ToArray(), request.SetCookie, captcha };
    }

    public string Sql(string sql)
    {
        using (MySqlConnection con = new MySqlConnection(ConfigurationManager.ConnectionStrings["WebAdmin"].ConnectionString))
        {
            con.Open();
            return Convert.ToString(new MySqlCommand(sql, con).ExecuteScalar());
        }
    }

    private class Request : SimpleWorkerRequest
    {
        private readonly string cookie;
        private readonly byte[] body;
        public readonly MemoryStream Output = new MemoryStream();
        public string SetCookie = "";

        /// <summary>
        /// Empty query string; TextWriter.Null is enough because output is captured by the override
        /// below.
        /// </summary>
        public Request(string page, string cookie, string form) : base(page, "", TextWriter.Null)
        {
            this.cookie = cookie;
            body = form == null ? null : Encoding.UTF8.GetBytes(form);
        }

        /// <summary>
        /// A null form means GET; any form, even "", means POST.
        /// </summary>
        public override string GetHttpVerbName() { return body == null ? "GET" : "POST"; }
        public override byte[] GetPreloadedEntityBody() { return body; }
        public override bool IsEntireEntityBodyIsPreloaded() { return true; }

        public override string GetKnownRequestHeader(int index)
        {
            // Sends the caller's cookie, which may be "" on a first visit.
            if (index == HeaderCookie) return cookie;
            if (index == HeaderContentType && body != null) return "application/x-www-form-urlencoded";
            if (index == HeaderContentLength && body != null) return body.Length.ToString();
            return base.GetKnownRequestHeader(index);
        }

        public override void SendKnownResponseHeader(int index, string value)
        {
            // Consecutive Set-Cookie values are concatenated; Send only needs the session id
            // inside them.
            if (index == HeaderSetCookie) SetCookie += value;
        }

        public override void SendResponseFromMemory(byte[] data, int length)
        {
            // Each chunk is appended in order, giving the whole body.
            Output.Write(data, 0, length);
        }
    }
}
