/*
 * Draws the captcha text stored in the session onto a 180×50 JPEG over ten random silver lines.
 * The image is sent with caching disabled, so each load shows the session's current text.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Web;

/// <summary>
/// Description    :   Draws the session's captcha text ("CaptchaImageText") as a JPEG.
/// </summary>
public class JpegImage : BasePage
{
    protected void Page_Load(object sender, EventArgs e)
    {
        // System.Random only places the background lines; the text itself comes from the session.
        Random random = new Random();
        using (Bitmap bitmap = new Bitmap(180, 50))
        using (Graphics graphics = Graphics.FromImage(bitmap))
        using (Font font = new Font(FontFamily.GenericSansSerif, 24, FontStyle.Bold))
        {
            graphics.Clear(Color.WhiteSmoke);
            for (int i = 0; i < 10; i++)
            {
                graphics.DrawLine(Pens.Silver, random.Next(180), random.Next(50), random.Next(180), random.Next(50));
            }
            // With no text in the session, GetSessionValue returns "", and the image holds only
            // the lines.
            graphics.DrawString(SessionManager.GetSessionValue("CaptchaImageText"), font, Brushes.DarkBlue, 12, 6);
            Response.ContentType = "image/jpeg";
            // No-cache keeps the browser from showing an old image after the captcha text changes.
            Response.Cache.SetCacheability(HttpCacheability.NoCache);
            bitmap.Save(Response.OutputStream, ImageFormat.Jpeg);
        }
    }
}
