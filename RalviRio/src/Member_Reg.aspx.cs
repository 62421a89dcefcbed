/*
 * Runs a two-step registration: a rules panel, then the registration form once the member agrees.
 * btnReg_Click checks that the member ID is unused and builds a new row from the form plus fixed
 * starting values. It inserts the row, updates the site-wide member count and last member, and
 * stores a login info object in session so the new member is logged in. It then shows the success
 * panel.
 */
using System;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Just.CmsKenel;
using Just.CmsKenel.DAL.Member;
using Just.DataBase;
using Just.Security;
using Just.Web;

public class _Member_Reg : JcPage
{
    protected HtmlHead Head1;
    protected HtmlGenericControl JustResultBox;
    protected HtmlForm frmMemberReg;
    protected Panel pnlRule;
    protected Button btnAccessRule;
    protected Panel pnlReg;
    protected TextBox txtMemberID;
    protected RequiredFieldValidator RequiredFieldValidator1;
    protected RegularExpressionValidator RegularExpressionValidator1;
    protected TextBox txtPassword;
    protected RegularExpressionValidator RegularExpressionValidator2;
    protected RequiredFieldValidator RequiredFieldValidator2;
    protected TextBox txtCheckPassword;
    protected CompareValidator CompareValidator1;
    protected RequiredFieldValidator RequiredFieldValidator3;
    protected TextBox txtMail;
    protected RegularExpressionValidator RegularExpressionValidator3;
    protected RequiredFieldValidator RequiredFieldValidator4;
    protected TextBox txtPassQuestion;
    protected TextBox txtPassAnswer;
    protected TextBox txtRealName;
    protected RadioButton rdbBoy;
    protected RadioButton rdbGirl;
    protected TextBox txtHomeWeb;
    protected RegularExpressionValidator RegularExpressionValidator4;
    protected TextBox txtQQ;
    protected RegularExpressionValidator RegularExpressionValidator5;
    protected TextBox txtMSN;
    protected RegularExpressionValidator RegularExpressionValidator6;
    protected TextBox txtTel;
    protected RegularExpressionValidator RegularExpressionValidator7;
    protected TextBox txtMobile;
    protected RegularExpressionValidator RegularExpressionValidator8;
    protected TextBox txtAddress;
    protected TextBox txtHead;
    protected TextBox txtHeadWidth;
    protected TextBox txtHeadHeight;
    protected RangeValidator RangeValidator1;
    protected RangeValidator RangeValidator2;
    protected TextBox txtInfo;
    protected Button btnReg;
    protected Panel pnlRegSuccess;

    protected void Page_Load(object sender, EventArgs e)
    {
        InitPage();
        // Registered on every load so client script on this page can call JcMemberRecord's
        // Ajax-exposed methods.
        Ajax.Utility.RegisterTypeForAjax(typeof(JcMemberRecord));
    }

    #region 注册账户
    /// <summary>
    /// 同意注册条例 on 2009.8.17
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void btnAccessRule_Click(object sender, EventArgs e)
    {
        // Agreement only swaps panel visibility; nothing records it on the server.
        pnlRule.Visible = false;
        pnlReg.Visible = true;
    }

    /// <summary>
    /// 会员注册 on 2009.8.17
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void btnReg_Click(object sender, EventArgs e)
    {
        // The lookup key has single quotes doubled, while the row stores the raw text: "O'Neil" is
        // looked up as "O''Neil" but saved as "O'Neil".
        JcMemberRecord rec = new JcMemberRecord(txtMemberID.Text.Replace("'", "''"));
        rec.FillTable();
        // EOF means no member has this ID, so only then is the new row filled and inserted.
        if (rec.EOF)
        {
            rec["MemberID"] = txtMemberID.Text;
            rec["MemberPass"] = JcStringEncode.MD5(txtPassword.Text);
            // Both password columns start with the same MD5 of the chosen password.
            rec["AdminPass"] = JcStringEncode.MD5(txtPassword.Text);
            rec["Mail"] = txtMail.Text;
            rec["Question"] = txtPassQuestion.Text;
            // The answer is stored hashed; the password-recovery page compares the MD5 of the
            // typed answer against this column.
            rec["Answer"] = JcStringEncode.MD5(txtPassAnswer.Text);
            rec["RealName"] = txtRealName.Text;
            // If neither radio button is checked, Sex is left unset.
            if (rdbBoy.Checked)
                rec["Sex"] = 0;
            if (rdbGirl.Checked)
                rec["Sex"] = 1;
            rec["HomeWeb"] = txtHomeWeb.Text;
            rec["QQ"] = txtQQ.Text;
            rec["MSN"] = txtMSN.Text;
            rec["Tel"] = txtTel.Text;
            rec["Mobile"] = txtMobile.Text;
            rec["Address"] = txtAddress.Text;
            rec["Head"] = txtHead.Text;
            rec["HeadWidth"] = txtHeadWidth.Text;
            rec["HeadHeight"] = txtHeadHeight.Text;
            rec["Info"] = txtInfo.Text;
            // Fixed starting values for group, points, money, honor and lock state.
            rec["MemberGroup"] = 38;
            rec["Cent"] = 0;
            rec["JMoney"] = 0;
            rec["Honor"] = "";
            rec["isLocked"] = 0;
            rec["unLockTime"] = DateTime.Now;
            // Starts at 1 because registration also logs the member in below.
            rec["LoginTimes"] = 1;
            rec["RegIP"] = JcWeb.GetIP();
            rec["LastLoginIP"] = JcWeb.GetIP();
            rec["LastLoginTime"] = DateTime.Now;
            rec["RegTime"] = DateTime.Now;
            rec.Insert();
            // Counters are updated only after Insert returns, so a failed insert leaves them
            // unchanged.
            JcGlobalMessage.GetMessage().SiteMemberSum = JcGlobalMessage.GetMessage().SiteMemberSum + 1;
            JcGlobalMessage.GetMessage().LastRegMember = txtMemberID.Text;
            // Storing login info under MemberLoginInfo logs the new member in without going
            // through the login form.
            JcWeb.SetSession("MemberLoginInfo", new JcMemberLoginInfo(txtMemberID.Text));
            pnlReg.Visible = false;
            pnlRule.Visible = false;
            pnlRegSuccess.Visible = true;
        }
        else
        {
            // The form panel stays visible so the user can choose another ID.
            Alert("会员注册失败，该用户名已经被注册");
        }
    }
    #endregion
}
