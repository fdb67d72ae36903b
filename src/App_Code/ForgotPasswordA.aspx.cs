/*
 * Runs a forgot-password page that, depending on configuration switches, lets a client reset a
 * password, unlock an account or reset a 2FA password. Page_Load turns validators on or off, fills
 * the mode and secret-question lists on first load, and stores a captcha code in session through
 * SetCaptcha. btnSubmit_Click resolves the group id, runs the validator chain and captcha check in
 * IsFieldValid, calls ValidateData and then CheckAndUpdatePwd, and may go on to Reset2FAPassword
 * or Unlock2FAStatus. The session key "CaptchaImageText" links SetCaptcha, GenerateRandomCode and
 * IsFieldValid. Each submit and each refresh replaces that code, so a code can be used for one
 * attempt only.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.IO;
using System.Text;
using FT;
using FT.GenericBL;
using FT.TradingBL;
using Microsoft.Practices.EnterpriseLibrary.Data;

/// <summary>
/// Description    :   This class is used for Generating new password through email.
/// </summary>
public partial class ForgotPasswordA : BasePage
{
    /// <summary>
    /// Created lazily by GetGroupId on first use and reused for the rest of the request, so the
    /// connection string passed to later GetGroupId calls is ignored once this is set.
    /// </summary>
    Database dbWebAdmin = null;
    /// <summary>
    /// Cryptographic generator that GenerateRandomCode draws captcha characters from, one byte at a
    /// time.
    /// </summary>
    System.Security.Cryptography.RandomNumberGenerator random = System.Security.Cryptography.RandomNumberGenerator.Create();
    protected bool IsMobileRequest;
    /// <summary>
    /// The configuration switches below are compared with the literal strings "ON" and "OFF"
    /// throughout the page, so any other value counts as neither.
    /// </summary>
    protected string strExchangePlazaStatus = ConfigManager.XPLAZA_ACTIVE_STATUS;
    protected string strSecretQueStatus = ConfigManager.SECRET_QUEANS_STATUS;
    protected string strEmailId = ConfigManager.FORGETPASSWORD_EMAIlID;
    protected string useVKCaption = string.Empty;
    protected string strUnlockAcct = ConfigManager.UNLOCK_ACCOUNT;
    protected string strReset2FAPass = ConfigManager.RESET_2FA_PASSWORD;
    protected string strCSS = string.Empty;
    protected string strCaptcha = ConfigManager.FORGOTPWD_CAPTCHA_ACTIVE_STATUS;
    protected string strJpegImagePath = "JpegImage.aspx";
    /// <summary>
    /// Runs on every request, postbacks included, so the validator settings always follow the
    /// current configuration; the list setup inside the IsPostBack check runs only on first load.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {   
        try
        {
            strCSS = Utility.IncludeCSS("Common");
            string productType = Request.QueryString["Product"];
            hidSecretQA.Value = strSecretQueStatus;
            hidEmailId.Value = strEmailId;

            // With the email switch OFF, both email validators are disabled, and IsFieldValid and
            // btnSubmit_Click skip their checks.
            if (strEmailId == "OFF")
            {
                rfvEmailID.Enabled = false;
                revEmailId.Enabled = false;
            }

            // When Exchange Plaza is off, the member ID is not required from the user;
            // btnSubmit_Click looks it up from the client ID instead.
            if (strExchangePlazaStatus == "ON")
            {
                txtMemberID.Focus();
            }
            else
            {
                txtClientID.Focus();
                rfvMemberID.Enabled = false;
                revMemberID.Enabled = false;
            }

            if (strSecretQueStatus == "OFF")
            {
                rfvSecretAns.Enabled = false;
            }

            IsMobileRequest = Utility.IsMobileDevice();
            useVKCaption = ConfigManager.VK_CAPTION_FORGOTPWD;

            // Items added here are kept in view state, so adding them only on first load stops
            // duplicates from appearing on postback.
            if (!Page.IsPostBack)
            {
                if (!IsMobileRequest)
                {
                    HtmlGenericControl divContent = (HtmlGenericControl)Page.FindControl("divCaption");
                    HtmlGenericControl divFooter = (HtmlGenericControl)Page.FindControl("divControlFooter");
                    // The header is read as an encrypted file and the footer as plain text; both
                    // are cached for 20 minutes under the given names.
                    divContent.InnerHtml = this.GetEncHTMLData("~/Files/ForgotPasswordAHeader.htm", "ForgotPasswordAHeader");
                    divFooter.InnerHtml = this.GetHTMLData("~/Files/ForgotPasswordAFooter.htm", "ForgotPasswordAFooter");
                }

                strJpegImagePath = "JpegImage.aspx";
                SetCaptcha();


                if (strUnlockAcct == "ON")
                {
                    ListItem itemUnlockAcc = new ListItem();
                    itemUnlockAcc.Value = "UA";
                    itemUnlockAcc.Text = "Unlock Account";                    
                    rdoMode.Items.Add(itemUnlockAcc);
                }

                string Ctypevalue = string.Empty;
                if (AdminConfigManager.WebAdmin_ECIPHER_Status == "ON")
                {
                    Ctypevalue = ReadCipherConfigXML();

                }
                // The Reset 2FA option appears only when four conditions all hold: the reset
                // switch is ON, the cipher and cipher-grid switches are ON, and the CTYPE read
                // from the cipher rules equals "3". If ReadCipherConfigXML fails, it returns an
                // empty string, so the option is left out.
                if (strReset2FAPass == "ON" && AdminConfigManager.WebAdmin_ECIPHER_Status == "ON" && AdminConfigManager.WebAdmin_CIPHERGRID_Status == "ON" && Ctypevalue == "3")
                {
                    ListItem itemReset2FAchgPwd = new ListItem();
                    itemReset2FAchgPwd.Value = "R2FA";
                    itemReset2FAchgPwd.Text = "Reset 2FA Password";
                    rdoMode.Items.Add(itemReset2FAchgPwd);
                }
                if (strSecretQueStatus == "ON")
                {
                    DataTable dtSecretQue = FT.TradingBL.User.GetSecretQuestions(GenericConfigManager.WEBADMIN_CONN_STRING);

                    ddlSecretQuest.DataSource = dtSecretQue;
                    ddlSecretQuest.DataValueField = "nSecretQuestCode";
                    ddlSecretQuest.DataTextField = "sSecretQuestion";
                    ddlSecretQuest.DataBind();
                    dtSecretQue.Dispose();

                    // The placeholder at index 0 has value "0"; csvForgotPwd_ServerValidate
                    // rejects index 0, and btnSubmit_Click parses the value as an int.
                    ListItem item = new ListItem();
                    item.Value = "0";
                    item.Text = "-Select-";
                    ddlSecretQuest.Items.Insert(0, item);
                }
            }
        }
        catch (Exception ex)
        {
            // Any failure while loading shows message FP6 and is logged instead of being raised.
            lblErrMsg.Text = MsgManager.GetMsgCodeValue("FP6");
            ErrorLog.WriteLog("ForgotPwd", "Page_Load", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
        }
    }

    /// <summary>
    /// This function is used to Set the Text for Captcha
    /// </summary>
    public void SetCaptcha()
    {
        try
        {
            // Replaces any earlier code in session, so a captcha image shown before this call no
            // longer matches.
            SessionManager.AddSession("CaptchaImageText", GenerateRandomCode());
        }
        catch (Exception ex)
        {
            throw (ex);
        }
    }

    /// <summary>
    /// This function is used to send an email instructing how to reset the password to the e-mail address supplied as part of this request.
    /// </summary>
    protected void btnSubmit_Click(object sender, EventArgs e)
    {
        // Stays empty unless the Reset 2FA vendor check fails; only an empty value lets the
        // validation chain and password update run.
        string errorMessage=string.Empty;

        try
        {
            int nSecretQuest = 0;
            string strRtnmsg = string.Empty;
            int nSecretStatus = 0;
            string strMemberID = string.Empty;
            string strClientID = string.Empty;
            int nfgMode = 0;

            strClientID = txtClientID.Value.ToUpper();
            strMemberID = txtMemberID.Value.ToUpper();

            if (strSecretQueStatus == "ON")
            {
                nSecretStatus = 1;
                nSecretQuest = int.Parse(ddlSecretQuest.Value);
            }
            // nfgMode is 9 for Unlock Account, 99 for Reset 2FA and 0 for any other selection, and
            // it is passed on to CheckAndUpdatePwd.
            if (rdoMode.SelectedValue == "UA")
            {
                nfgMode = 9;
            }
            else if (rdoMode.SelectedValue == "R2FA")
            {
                nfgMode = 99;
            }

            //user info - for sigle interface
            UserInfo ui = new UserInfo(strClientID, strMemberID, GenericConfigManager.SINGLEINTERFACE_ACTIVE_STATUS, null);

            if (ConfigManager.XPLAZA_ACTIVE_STATUS == "OFF")
            {
                // The profile database is tried first, with the WebAdmin stored procedure as a
                // fallback when it returns null or empty.
                strMemberID = FT.TradingBL.User.GetGroupId(strClientID, ui.OCProfileDBConString, null);
                if (String.IsNullOrEmpty(strMemberID))
                {
                    strMemberID = GetGroupId(strClientID, ui.WEBADMINConString);
                }

            } 
            
            // For Reset 2FA with second-level auth ON, the client must have user details whose
            // first row has nVendorId "4". A null table, no rows or any other vendor sets the
            // error.
            if(nfgMode==99 && ConfigManager.CONST_SECONDLEVEL_AUTH_STATUS == "ON" && IsFieldValid())
            {
                DataTable dtUsers = FT.TradingBL.User.GetUserDetails(strClientID, strMemberID, "N", ui.WEBADMINConString);
                if (dtUsers != null)
                {
                    if (dtUsers.Rows.Count > 0)
                    {
                        string vendorId=dtUsers.Rows[0]["nVendorId"].ToString();
                        if (vendorId != "4")
                        {
                            errorMessage = "This client is not mapped to ECipher Numeric Grid.";
                        }
                    }
                    else
                    {
                        errorMessage = "This client is not mapped to ECipher Numeric Grid.";
                    }
                }
                else
                {
                    errorMessage = "This client is not mapped to ECipher Numeric Grid.";
                }              
            }
            // Written before validation, so an earlier message is cleared when there is no vendor
            // error.
            lblErrMsg.Text = errorMessage;

            if (errorMessage == string.Empty)
            {

                // Each validator is checked in turn; if any fails, nothing is updated, and the
                // fields are still cleared below.
                if (rfvMemberID.IsValid && revMemberID.IsValid)
                {
                    if (rfvClientID.IsValid && revClientID.IsValid && rfvMobileNo.IsValid && revMobile.IsValid && rfvCode.IsValid)
                    {
                        if (strEmailId == "OFF" || (rfvEmailID.IsValid && revEmailId.IsValid))
                        {
                            if (strSecretQueStatus == "OFF" || rfvSecretAns.IsValid)
                            {
                                if (csvForgotPwd.IsValid && IsFieldValid())
                                {

                                    // Checks client, member and mobile number together before any
                                    // password change; on failure, the first message in the
                                    // response is shown.
                                    GenericResponse objRes = FT.TradingBL.User.ValidateData(strClientID, strMemberID, txtMobileNo.Value, ui.WEBADMINConString);

                                    if (objRes.ResponseStatus)
                                    {
                                        if (IsFieldValid())
                                        {

                                            //This function is used for generating the new password
                                            strRtnmsg = FT.TradingBL.User.CheckAndUpdatePwd(strClientID, strMemberID, nSecretQuest, txtSecretAns.Value, txtEmailID.Value, nSecretStatus, ui, nfgMode, Utility.GetClientIpAddress(this.Page), hidMACAdress.Value.Trim(), txtMobileNo.Value);

                                            lblErrMsg.Text = strRtnmsg;
                                            txtCode.Text = string.Empty;

                                            // Follow-up steps run only with second-level auth ON.
                                            // For Reset 2FA, they run when CheckAndUpdatePwd
                                            // returned an empty string. For Unlock Account, they
                                            // run when it returned message 11008.
                                            if (ConfigManager.CONST_SECONDLEVEL_AUTH_STATUS == "ON")
                                            {
                                                if (strRtnmsg == string.Empty && nfgMode == 99)
                                                {

                                                    strRtnmsg = Reset2FAPassword();
                                                    lblErrMsg.Text = strRtnmsg;
                                                }
                                                else if (strRtnmsg == MsgManager.GetMsgCodeValue("11008") && nfgMode == 9)
                                                {
                                                    Unlock2FAStatus();


                                                }
                                            }


                                        }
                                    }
                                    else
                                    {
                                        strRtnmsg = objRes.Messages[0];
                                        lblErrMsg.Text = strRtnmsg;
                                    }
                                }
                            }
                        }
                    }
                }

            }
            // Inputs are cleared and a new captcha is generated whatever the outcome, so every
            // attempt needs the form filled in again.
            txtMemberID.Value = string.Empty;
            txtClientID.Value = string.Empty;
            txtEmailID.Value = string.Empty;
            txtMobileNo.Value = string.Empty;
            ddlSecretQuest.SelectedIndex = 0;
            txtSecretAns.Value = string.Empty;
            txtCode.Text = string.Empty;

            SetCaptcha();

            // Only message 11007 switches to the success panel and hides the form and caption; any
            // other text keeps the form visible with that text as the error.
            if (lblErrMsg.Text == MsgManager.GetMsgCodeValue("11007"))
            {

                SuccessDiv.Style.Add("Display", "block");
                lblSuccessMsg.Text = lblErrMsg.Text;
                DataDiv.Style.Add("Display", "none");
                divCaption.Style.Add("Display", "none");
            }
            else
            {
                SuccessDiv.Style.Add("Display", "none");
                lblSuccessMsg.Text = "";
                DataDiv.Style.Add("Display", "block");
                divCaption.Style.Add("Display", "block");
            }
        }
        catch (Exception ex)
        {
            // Any exception during submission shows message 11006 and is logged.
            lblErrMsg.Text = MsgManager.GetMsgCodeValue("11006");
            ErrorLog.WriteLog("ForgotPwd", "btnSubmit_Click", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
        }

     
    }

    /// <summary>
    /// Return Groupid from Exchange.share
    /// </summary>
    /// <param name="strUserId"></param>
    /// <param name="strWAConn"></param>
    /// <returns></returns>
    private string GetGroupId(string strUserId, string strWAConn)
    {
        // Convert.ToString turns a null or DBNull scalar into an empty string. Callers treat an
        // empty result the same as a failed lookup, because errors are logged and also return
        // empty.
        string strGetGID = string.Empty;
        try
        {
            object objGetId;

            if (dbWebAdmin == null)
            {
                dbWebAdmin = DatabaseFactory.CreateDatabase(strWAConn, true);
            }

            string ProcedureName = "stp_GetGroupId";
            // Enterprise Library runs the named stored procedure with the user id as its single
            // parameter value and returns the first column of the first row.
            objGetId = dbWebAdmin.ExecuteScalar(ProcedureName, strUserId);
            strGetGID = Convert.ToString(objGetId);
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("ForgotPwd", "GetGroupId", ex.Message);            
        }
        return strGetGID;
    }

    /// <summary>
    /// This Function is used to Clear the Data from the Textbox
    /// </summary>
    protected void btnClear_Click(object sender, EventArgs e)
    {
        // Server.Transfer runs the configured desktop or mobile page on the server within the same
        // request, which drops the values entered in this form.
        if (!IsMobileRequest)
        {
            Server.Transfer("~/" + ConfigManager.FORGOT_PWD_URL);
        }
        else
        {
            Server.Transfer("~/" + ConfigManager.LBS_FORGOT_PWD_URL);
        }
    }

    /// <summary>
    /// Refresh the Captcha image for New one
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void btnRefresh_Click(object sender, EventArgs e)
    {
        // Only the session code changes here; the captcha image is expected to read the new value
        // when it is requested again.
        SetCaptcha();
    }

    /// <summary>
    /// This function is used to validate the dropdownlist control.
    /// </summary>
    protected void csvForgotPwd_ServerValidate(object source, ServerValidateEventArgs args)
    {

        // Reads the hidden field set in Page_Load rather than the config value. When it is not
        // "ON", args.IsValid is left as it was, which passes validation.
        if (hidSecretQA.Value == "ON")
        {
            if (ddlSecretQuest.SelectedIndex == 0)
            {
                csvForgotPwd.ErrorMessage = "<li>Please select Secret Question</li>";
                args.IsValid = false;
                ddlSecretQuest.Focus();
            }
            else
            {
                csvForgotPwd.ErrorMessage = string.Empty;
                args.IsValid = true;
            }
        }
    }
    /// <summary>
    /// This function is used to Check for the Field Validation and CAPTCHA.
    /// </summary>
    /// <returns></returns>
    public bool IsFieldValid()
    {


        // The member ID validators are included even when Page_Load disabled them; a disabled
        // validator reports IsValid as true.
        if (rfvMemberID.IsValid && revMemberID.IsValid && rfvClientID.IsValid && revClientID.IsValid && rfvMobileNo.IsValid && rfvCode.IsValid)
        {
            if (strEmailId == "OFF" || (rfvEmailID.IsValid && revEmailId.IsValid))
            {
                if (strSecretQueStatus == "OFF" || rfvSecretAns.IsValid)
                {
                    if (csvForgotPwd.IsValid)
                    {
                        string strCaptchaText = SessionManager.GetSessionValue("CaptchaImageText");
                        // Comparison ignores case because both sides are upper-cased; "ab12cd"
                        // matches "AB12CD".
                        if (txtCode.Text.ToUpper() != strCaptchaText.ToUpper())
                        {


                            lblErrMsg.Text = MsgManager.GetMsgCodeValue("11005");
                            txtCode.Text = "";
                            // A wrong code is replaced at once, so a later call in the same
                            // request compares against the new code.
                            SessionManager.AddSession("CaptchaImageText", GenerateRandomCode());
                            return false;
                        }
                        else
                        {
                            return true;
                        }

                    }
                }
            }
        }
        // Any failed validator returns false without setting a message here; the validators supply
        // their own.
        return false;
    }
    /// <summary>
    /// This function is used to Generate the random change to provide the new Password.
    /// </summary>
    /// <returns></returns>
    private string GenerateRandomCode()
    {
        string s = "";
        char[] Alpha = new char[] { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9', 'A', 'B', 'C', 'D', 'E', 'F', 'G', 'H', 'I', 'J', 'K', 'L', 'M', 'N', 'O', 'P', 'Q', 'R', 'S', 'T', 'U', 'V', 'W', 'X', 'Y', 'Z' };
        byte[] buffer = new byte[1];

        // Builds a 6-character code from the 36 digits and upper-case letters.
        for (int i = 0; i < 6; ++i)
        {
            // Bytes 252 to 255 are drawn again because 252 is 7 × 36; keeping only 0 to 251 makes
            // every character equally likely. For example, byte 40 gives 40 % 36 = 4, which is
            // '4', and byte 47 gives 11, which is 'B'.
            do { random.GetBytes(buffer); } while (buffer[0] >= 252);
            s += Alpha[buffer[0] % 36].ToString();
        }

        return s;
    }

    /// <summary>
    /// This function is used to check whether provided Mac Address is Valid Mac Address
    /// </summary>
    /// <param name="strOrMACAdress">Mac Address to validate</param>
    /// <returns>True or False based on validity of ip address.</returns>
    private bool IsValidMACAddress(string strOrMACAdress)
    {
        bool strIsValid = false;

        string strMacAddress = strOrMACAdress.Trim();
        // Valid only if the trimmed text is non-empty and is not one of the failure texts checked
        // here: text starting with "SocketException" or "Exception", "not found" or "undefined".
        if (strMacAddress.StartsWith("SocketException") == false && strMacAddress.StartsWith("Exception") == false && strMacAddress != "not found" && strMacAddress != "undefined" && String.IsNullOrEmpty(strMacAddress) == false)
        {
            strIsValid = true;

        }

        return strIsValid;

    }//end of function

    /// <summary>
    /// function to read from encrypted Html file.
    /// </summary>
    /// <param name="strFilePath"></param>
    /// <param name="strCacheName"></param>
    /// <returns></returns>
    protected string GetEncHTMLData(string strFilePath, string strCacheName)
    {
        string strHTMLData = "";

        try
        {

            // On a cache miss, the file is read and cached for 20 minutes (absolute expiry). If
            // the file does not exist, an empty string is returned and nothing is cached, so the
            // next call tries again.
            if (!CommonMethods.CacheCheck(strCacheName))
            {
                if (System.IO.File.Exists(HttpContext.Current.Server.MapPath(strFilePath)) == true)
                {
                    string strFile = HttpContext.Current.Server.MapPath(strFilePath);

                    strHTMLData = HTMLFileData.ReadEncryptedFile(strFile);

                    // Cache.Add leaves an existing entry in place rather than overwriting it.
                    HttpContext.Current.Cache.Add(strCacheName, strHTMLData, null, DateTime.Now.AddMinutes(20), System.Web.Caching.Cache.NoSlidingExpiration, System.Web.Caching.CacheItemPriority.Normal, null);
                }
            }
            else
            {
                // The cast assumes the entry under this name is a string.
                strHTMLData = (string)HttpContext.Current.Cache[strCacheName];
            }
        }
        catch (Exception ex)
        {
        }

        return strHTMLData;

    }

    /// <summary>
    /// function to read from Html file.
    /// </summary>
    /// <param name="strFilePath"></param>
    /// <param name="strCacheName"></param>
    /// <returns></returns>
    protected string GetHTMLData(string strFilePath, string strCacheName)
    {
        // Same flow as GetEncHTMLData, but reads the file as plain text.
        string strHTMLData = "";

        try
        {

            if (!CommonMethods.CacheCheck(strCacheName))
            {
                if (System.IO.File.Exists(HttpContext.Current.Server.MapPath(strFilePath)) == true)
                {
                    string strFile = HttpContext.Current.Server.MapPath(strFilePath);

                    strHTMLData = HTMLFileData.ReadFile(strFile);

                    HttpContext.Current.Cache.Add(strCacheName, strHTMLData, null, DateTime.Now.AddMinutes(20), System.Web.Caching.Cache.NoSlidingExpiration, System.Web.Caching.CacheItemPriority.Normal, null);
                }
            }
            else
            {
                strHTMLData = (string)HttpContext.Current.Cache[strCacheName];
            }
        }
        catch (Exception ex)
        {
            
        }

        return strHTMLData;

    }

    /// <summary>
    /// read to cipher code
    /// </summary>
    /// <returns></returns>
    private string ReadCipherConfigXML()
    {
        string strCipherCodeType = string.Empty;
        

        try
        {
            // Expects the cipher configuration as XML in the first cell of the first table
            // returned by LoadECipherRules.
            DataSet ds = LoadECipherRules();
            DataTable oTable = null;
            if (ds != null)
            {
                if (ds.Tables.Count > 0)
                {
                    oTable = ds.Tables[0];
                }
            }
            string strDataFromTable = string.Empty;

            if (oTable != null && oTable.Rows.Count > 0 && oTable.Rows[0][0].ToString() != "")
            {
                strDataFromTable = oTable.Rows[0][0].ToString();
                System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();
                if (strDataFromTable.Length > 0)
                {
                    xmlDoc.LoadXml(strDataFromTable);
                    // Takes the text of the first CTYPE element. If there is none, the indexer
                    // gives null, and the resulting exception is caught below, so an empty string
                    // is returned.
                    strCipherCodeType = xmlDoc.GetElementsByTagName("CTYPE")[0].InnerText;
                }
            }

            
        }

        catch (Exception e)
        {
            ErrorLog.WriteLog("ForgotPwd.aspx.cs", "ReadCipherConfigXML", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, e);
        }

        return strCipherCodeType;

    }


    /// <summary>
    /// Loads the Ecipher Rules
    /// </summary>
    /// <returns></returns>
    public DataSet LoadECipherRules()
    {
        // Opens a new database object on each call instead of using dbWebAdmin, and runs
        // stp_WAGetECipher with no parameters.
        Database objWebAdmin = DatabaseFactory.CreateDatabase(GenericConfigManager.WEBADMIN_CONN_STRING, true);
        DataSet dsECipherRules = objWebAdmin.ExecuteDataSet("stp_WAGetECipher");
        return dsECipherRules;
    }



    /// <summary>
    /// used to reset the 2fa pwd
    /// </summary>
    /// <returns></returns>
    private string Reset2FAPassword()
    {


        string strGroupid = string.Empty;

        // strGroupid is always empty at this point, so the WebAdmin lookup always runs.
        if (String.IsNullOrEmpty(strGroupid))
        {
            strGroupid = GetGroupId(txtClientID.Value.ToUpper(), GenericConfigManager.WEBADMIN_CONN_STRING);
        }

        string strReset2FAcipher = Utility.ReGenerateCipherCode(txtClientID.Value.ToUpper(), strGroupid.ToUpper(), "1");
        string strResetResp = string.Empty;


        // The response is split on '|'. A first part of "0" maps to message 11009; otherwise the
        // second part is returned as the message text, so "1|Some text" gives "Some text".
        string[] spStrings = strReset2FAcipher.Split('|');

        if (spStrings[0] == "0")
        {
            strResetResp = MsgManager.GetMsgCodeValue("11009");
        }
        else
        {
            
            strResetResp = spStrings[1];
        }

        return strResetResp;
    }

    /// <summary>
    /// used to unlock the 2fa status
    /// </summary>
    private void Unlock2FAStatus()
    {
        // Loads the user for the upper-cased client and member IDs from the form, after
        // CheckAndUpdatePwd has reported message 11008.
        FT.UserBL.User objUser = new FT.UserBL.User(txtClientID.Value.ToUpper(), txtMemberID.Value.ToUpper());

        //PTN-- if authstatus is 5
        if (objUser.VendorId == 3 || objUser.VendorId == 4)
        {
            UpdatePTNTokenState(1, objUser.VendorId.ToString(), objUser.AuthStatus.ToString(), objUser.TokenId);
        }
        else
        {
            UpdateTokenState(objUser.TokenId, 1);
        }
    }

    /// <summary>
    /// used to update the ptn token state
    /// </summary>
    /// <param name="newState"></param>
    /// <param name="strVendor"></param>
    /// <param name="strAuthStatus"></param>
    /// <param name="strTokenId"></param>
    /// <returns></returns>
    private bool UpdatePTNTokenState(short newState, string strVendor, string strAuthStatus, string strTokenId)
    {
        string strGroupid = string.Empty;

        // As in Reset2FAPassword, the group id is always looked up here, because strGroupid starts
        // empty.
        if (String.IsNullOrEmpty(strGroupid))
        {
            strGroupid = GetGroupId(txtClientID.Value.ToUpper(), GenericConfigManager.WEBADMIN_CONN_STRING);
        }

        // The client and group ids are sent upper-cased, matching the form of the ids used
        // elsewhere on the page.
        GenericResponse objRes = FT.TradingBL.User.UpdateUserTokenDetails(GenericConfigManager.WEBADMIN_CONN_STRING, txtClientID.Value.ToUpper(),strGroupid.ToUpper(),strTokenId, strVendor, strAuthStatus, newState);

        return objRes.ResponseStatus;
    }

    /// <summary>
    /// used to update token state
    /// </summary>
    /// <param name="tokenId"></param>
    /// <param name="newState"></param>
    /// <returns></returns>
    private bool UpdateTokenState(string tokenId, short newState)
    {
        GenericResponse objRes = FT.TradingBL.User.UpdateTokenState(GenericConfigManager.WEBADMIN_CONN_STRING, tokenId, newState.ToString());

        return objRes.ResponseStatus;
    }

    /// <summary>
    /// Clears any message left over from the previous mode whenever the selected mode changes.
    /// </summary>
    protected void rdoMode_SelectionChanged(object sender, EventArgs e)
    {
        lblErrMsg.Text = string.Empty;
    }
}
