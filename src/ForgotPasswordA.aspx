<%@ Page Language="C#" Inherits="ForgotPasswordA" %>
<!DOCTYPE html>
<html>
<head>
    <title>Forgot Password</title>
    <%= strCSS %>
</head>
<body>
<form id="frmForgotPwd" runat="server">
    <div id="divCaption" runat="server"></div>
    <div id="SuccessDiv" runat="server" style="display:none" class="success"><asp:Label ID="lblSuccessMsg" runat="server" /></div>
    <div id="DataDiv" runat="server">
        <asp:RadioButtonList ID="rdoMode" runat="server" AutoPostBack="true" RepeatDirection="Horizontal" OnSelectedIndexChanged="rdoMode_SelectionChanged">
            <asp:ListItem Value="FP" Text="Forgot Password" Selected="True" />
        </asp:RadioButtonList>
        <asp:Label ID="lblErrMsg" runat="server" CssClass="error" />
        <table>
            <tr style="display:<%= strExchangePlazaStatus == "ON" ? "" : "none" %>"><td>Member ID</td><td><input id="txtMemberID" type="text" runat="server" />
                <asp:RequiredFieldValidator ID="rfvMemberID" runat="server" ControlToValidate="txtMemberID" ErrorMessage="Please enter Member ID" />
                <asp:RegularExpressionValidator ID="revMemberID" runat="server" ControlToValidate="txtMemberID" ValidationExpression="^[A-Za-z0-9]{1,20}$" ErrorMessage="Invalid Member ID" /></td></tr>
            <tr><td>Client ID</td><td><input id="txtClientID" type="text" runat="server" />
                <asp:RequiredFieldValidator ID="rfvClientID" runat="server" ControlToValidate="txtClientID" ErrorMessage="Please enter Client ID" />
                <asp:RegularExpressionValidator ID="revClientID" runat="server" ControlToValidate="txtClientID" ValidationExpression="^[A-Za-z0-9]{1,20}$" ErrorMessage="Invalid Client ID" /></td></tr>
            <tr><td>E-mail ID</td><td><input id="txtEmailID" type="text" runat="server" />
                <asp:RequiredFieldValidator ID="rfvEmailID" runat="server" ControlToValidate="txtEmailID" ErrorMessage="Please enter E-mail ID" />
                <asp:RegularExpressionValidator ID="revEmailId" runat="server" ControlToValidate="txtEmailID" ValidationExpression="^[^@\s]+@[^@\s]+\.[^@\s]+$" ErrorMessage="Invalid E-mail ID" /></td></tr>
            <tr><td>Mobile No.</td><td><input id="txtMobileNo" type="text" runat="server" />
                <asp:RequiredFieldValidator ID="rfvMobileNo" runat="server" ControlToValidate="txtMobileNo" ErrorMessage="Please enter Mobile No." />
                <asp:RegularExpressionValidator ID="revMobile" runat="server" ControlToValidate="txtMobileNo" ValidationExpression="^[0-9]{10,15}$" ErrorMessage="Invalid Mobile No." /></td></tr>
            <tr style="display:<%= strSecretQueStatus == "ON" ? "" : "none" %>"><td>Secret Question</td><td><select id="ddlSecretQuest" runat="server"></select>
                <asp:CustomValidator ID="csvForgotPwd" runat="server" OnServerValidate="csvForgotPwd_ServerValidate" /></td></tr>
            <tr style="display:<%= strSecretQueStatus == "ON" ? "" : "none" %>"><td>Secret Answer</td><td><input id="txtSecretAns" type="password" runat="server" />
                <asp:RequiredFieldValidator ID="rfvSecretAns" runat="server" ControlToValidate="txtSecretAns" ErrorMessage="Please enter Secret Answer" /></td></tr>
            <tr><td></td><td><img id="imgCaptcha" src="<%= strJpegImagePath %>?<%= DateTime.Now.Ticks %>" alt="Captcha" />
                <asp:Button ID="btnRefresh" runat="server" Text="Refresh" CausesValidation="false" OnClick="btnRefresh_Click" /></td></tr>
            <tr><td>Code shown above</td><td><asp:TextBox ID="txtCode" runat="server" autocomplete="off" />
                <asp:RequiredFieldValidator ID="rfvCode" runat="server" ControlToValidate="txtCode" ErrorMessage="Please enter the code" /></td></tr>
            <tr><td></td><td><asp:Button ID="btnSubmit" runat="server" Text="Submit" OnClick="btnSubmit_Click" />
                <asp:Button ID="btnClear" runat="server" Text="Clear" CausesValidation="false" OnClick="btnClear_Click" /></td></tr>
        </table>
        <input id="hidSecretQA" type="hidden" runat="server" />
        <input id="hidEmailId" type="hidden" runat="server" />
        <input id="hidMACAdress" type="hidden" runat="server" />
    </div>
    <div id="divControlFooter" runat="server"></div>
</form>
</body>
</html>
