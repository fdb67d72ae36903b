/*
 * Runs the database side of the forgot-password flow. Each call builds a Database from a
 * connection string and runs a stored procedure by name with positional arguments. ValidateData
 * and CheckAndUpdatePwd both load the user through GetUserDetails with "N" and return the message
 * of the first check that fails. CheckAndUpdatePwd then, by mode, unlocks the account, changes
 * nothing, or makes a random password, stores its SHA-256 hex and mails the clear text to the
 * stored address. The token methods report success when the procedure's scalar result is positive.
 */
using System;
using System.Configuration;
using System.Data;
using System.IO;
using System.Linq;
using System.Net.Configuration;
using System.Net.Mail;
using System.Security.Cryptography;
using System.Text;
using System.Web;
using FT.GenericBL;
using Microsoft.Practices.EnterpriseLibrary.Data;

namespace FT.TradingBL
{
    public static class User
    {
        public static DataTable GetSecretQuestions(string strConString)
        {
            // Only the first result table is returned.
            return GetDatabase(strConString).ExecuteDataSet("stp_GetSecretQuestions").Tables[0];
        }

        public static string GetGroupId(string strClientID, string strConString, Database db)
        {
            // Reuses db when the caller passes one, otherwise opens one from the string; a null or
            // DBNull scalar becomes "".
            return Convert.ToString((db ?? GetDatabase(strConString)).ExecuteScalar("stp_GetGroupId", strClientID));
        }

        public static DataTable GetUserDetails(string strClientID, string strGroupID, string strDeleted, string strConString)
        {
            // A null group is sent as "" instead of as a null parameter.
            return GetDatabase(strConString).ExecuteDataSet("stp_GetUserDetails", strClientID, strGroupID ?? "", strDeleted).Tables[0];
        }

        /// <summary>
        /// The user must be known and the mobile number must match; else ResponseStatus is false and Messages[0] says why.
        /// </summary>
        public static GenericResponse ValidateData(string strClientID, string strGroupID, string strMobileNo, string strConString)
        {
            GenericResponse objRes = new GenericResponse();
            // Uses the same "N" argument as CheckAndUpdatePwd, so both checks see the same rows.
            DataTable dtUser = GetUserDetails(strClientID, strGroupID, "N", strConString);
            if (dtUser.Rows.Count == 0)
            {
                objRes.Messages.Add(MsgManager.GetMsgCodeValue("FP1"));
            }
            else if (Convert.ToString(dtUser.Rows[0]["sMobileNo"]) != strMobileNo.Trim())
            {
                // Only the input is trimmed, so " 9000000001 " matches a stored "9000000001", but
                // stored whitespace makes the match fail.
                objRes.Messages.Add(MsgManager.GetMsgCodeValue("FP2"));
            }
            else
            {
                // Both failure branches leave ResponseStatus at its default false with exactly one
                // message.
                objRes.ResponseStatus = true;
            }
            return objRes;
        }

        /// <summary>
        /// Checks the secret question and answer (nSecretStatus 1) and the e-mail (when given), then by nfgMode:
        /// 0 stores and e-mails a new password (11007), 9 unlocks the account (11008), 99 changes nothing ("").
        /// A failed check returns its message.
        /// </summary>
        public static string CheckAndUpdatePwd(string strClientID, string strGroupID, int nSecretQuest, string strSecretAns, string strEmailID,
            int nSecretStatus, UserInfo ui, int nfgMode, string strIP, string strMAC, string strMobileNo)
        {
            // The lookup goes through the WebAdmin string carried by ui.
            DataTable dtUser = GetUserDetails(strClientID, strGroupID, "N", ui.WEBADMINConString);
            if (dtUser.Rows.Count == 0)
            {
                return MsgManager.GetMsgCodeValue("FP1");
            }
            DataRow drUser = dtUser.Rows[0];
            // Runs only when nSecretStatus is 1: the question code must match exactly, and the
            // trimmed answer ignores case, so "Blue" matches a stored "blue".
            if (nSecretStatus == 1 && (Convert.ToInt32(drUser["nSecretQuestCode"]) != nSecretQuest
                || !string.Equals(Convert.ToString(drUser["sSecretAns"]), strSecretAns.Trim(), StringComparison.OrdinalIgnoreCase)))
            {
                return MsgManager.GetMsgCodeValue("FP3");
            }
            // An empty or null e-mail skips this check.
            if (!string.IsNullOrEmpty(strEmailID) && !string.Equals(Convert.ToString(drUser["sEmailId"]), strEmailID.Trim(), StringComparison.OrdinalIgnoreCase))
            {
                return MsgManager.GetMsgCodeValue("FP4");
            }

            // Later updates use the group from the stored row, not the caller's strGroupID.
            string strGroup = drUser["sGroupId"].ToString();
            Database db = GetDatabase(ui.WEBADMINConString);
            // Mode 9 unlocks and returns before any password work.
            if (nfgMode == 9)
            {
                db.ExecuteScalar("stp_UnlockUser", strClientID, strGroup, strIP, strMAC);
                return MsgManager.GetMsgCodeValue("11008");
            }
            // Mode 99 has passed the checks above and changes nothing.
            if (nfgMode == 99)
            {
                return string.Empty;
            }

            // Every other mode, 0 included, resets the password to 10 characters drawn from this
            // alphabet.
            string strPassword = Utility.RandomCode("ABCDEFGHJKLMNPQRSTUVWXYZabcdefghjkmnpqrstuvwxyz23456789", 10);
            // Only the hash is stored; the clear password exists only in the mail below.
            db.ExecuteScalar("stp_UpdatePassword", strClientID, strGroup, HashPassword(strPassword), strIP, strMAC);

            // Mono's SmtpClient does not take the delivery method from web.config: it is set here from the section.
            SmtpSection smtpSection = (SmtpSection)ConfigurationManager.GetSection("system.net/mailSettings/smtp");
            SmtpClient smtp = new SmtpClient();
            // For any other delivery method the client keeps its defaults.
            if (smtpSection.DeliveryMethod == SmtpDeliveryMethod.SpecifiedPickupDirectory)
            {
                smtp.DeliveryMethod = SmtpDeliveryMethod.SpecifiedPickupDirectory;
                // A relative pickup path is resolved under the application root and created if
                // absent, so Send has a folder to write into.
                smtp.PickupDirectoryLocation = Path.Combine(HttpRuntime.AppDomainAppPath, smtpSection.SpecifiedPickupDirectory.PickupDirectoryLocation);
                Directory.CreateDirectory(smtp.PickupDirectoryLocation);
            }
            // The mail goes to the stored address, not the one typed into the form.
            MailMessage mail = new MailMessage(smtpSection.From, Convert.ToString(drUser["sEmailId"]));
            mail.Subject = MsgManager.GetMsgCodeValue("FP5");
            // The FP8 text is a format string: {0} takes the client ID and {1} the new password.
            mail.Body = string.Format(MsgManager.GetMsgCodeValue("FP8"), strClientID, strPassword);
            // The new hash is already saved when this runs, so if Send throws, the password has
            // changed without a mail.
            smtp.Send(mail);
            return MsgManager.GetMsgCodeValue("11007");
        }

        public static GenericResponse UpdateUserTokenDetails(string strConString, string strClientID, string strGroupID, string strTokenId,
            string strVendor, string strAuthStatus, short nState)
        {
            GenericResponse objRes = new GenericResponse();
            // A null scalar converts to 0, which reports failure.
            objRes.ResponseStatus = Convert.ToInt32(GetDatabase(strConString).ExecuteScalar("stp_UpdateUserTokenDetails",
                strClientID, strGroupID, strTokenId, strVendor, strAuthStatus, nState)) > 0;
            return objRes;
        }

        public static GenericResponse UpdateTokenState(string strConString, string strTokenId, string strState)
        {
            GenericResponse objRes = new GenericResponse();
            // Same rule as above: the procedure's count must be positive.
            objRes.ResponseStatus = Convert.ToInt32(GetDatabase(strConString).ExecuteScalar("stp_UpdateTokenState", strTokenId, strState)) > 0;
            return objRes;
        }

        // SHA-256 of the password, as hex: the form the users' table stores.
        private static string HashPassword(string strPassword)
        {
            using (SHA256 sha = SHA256.Create())
            {
                // Gives 64 lower-case hex characters, two per byte, e.g. 0x0A becomes "0a"; this
                // is the same text MySQL's SHA2(x, 256) returns.
                return string.Concat(sha.ComputeHash(Encoding.UTF8.GetBytes(strPassword)).Select(b => b.ToString("x2")));
            }
        }

        private static Database GetDatabase(string strConString)
        {
            // A new Database for each call; it holds only the connection string.
            return DatabaseFactory.CreateDatabase(strConString, true);
        }
    }
}
