using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

public partial class ForgotPasswordA
{
    protected HtmlGenericControl divCaption;
    protected HtmlGenericControl SuccessDiv;
    protected HtmlGenericControl DataDiv;
    protected HtmlGenericControl divControlFooter;
    protected Label lblSuccessMsg;
    protected Label lblErrMsg;
    protected RadioButtonList rdoMode;
    protected HtmlInputText txtMemberID;
    protected HtmlInputText txtClientID;
    protected HtmlInputText txtEmailID;
    protected HtmlInputText txtMobileNo;
    protected HtmlInputText txtSecretAns;
    protected HtmlSelect ddlSecretQuest;
    protected TextBox txtCode;
    protected RequiredFieldValidator rfvMemberID;
    protected RegularExpressionValidator revMemberID;
    protected RequiredFieldValidator rfvClientID;
    protected RegularExpressionValidator revClientID;
    protected RequiredFieldValidator rfvEmailID;
    protected RegularExpressionValidator revEmailId;
    protected RequiredFieldValidator rfvMobileNo;
    protected RegularExpressionValidator revMobile;
    protected RequiredFieldValidator rfvSecretAns;
    protected RequiredFieldValidator rfvCode;
    protected CustomValidator csvForgotPwd;
    protected Button btnRefresh;
    protected Button btnSubmit;
    protected Button btnClear;
    protected HtmlInputHidden hidSecretQA;
    protected HtmlInputHidden hidEmailId;
    protected HtmlInputHidden hidMACAdress;
}
