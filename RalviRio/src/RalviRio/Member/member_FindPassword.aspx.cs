/*
 * Resets a forgotten password using the member's security question. Step 1 looks up the member ID,
 * shows the stored question and switches to the step-2 panel. Step 2 reads the member again and
 * checks the verify code against the "VerifyImageText" session value. It then compares the MD5 of
 * the answer with the stored Answer, and if they match it saves the MD5 of the new password and
 * writes a log entry. No state is kept between the steps except the posted control values.
 */
namespace RalviRio.member
{
    using System;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using Just.CmsKenel;
    using Just.CmsKenel.DAL.Member;
    using Just.DataBase;
    using Just.Security;
    using Just.Web;
    using Just.WebControls;

    public class Member_FindPassword : JcPage
    {
        protected HtmlGenericControl JustResultBox;
        protected HtmlForm form1;
        protected Panel pnlStep1;
        protected TextBox txtMemberID;
        protected JcSpan spnUserIDInfo;
        protected Button btnStep1;
        protected Panel pnlStep2;
        protected JcSpan spnQuestion;
        protected TextBox txtAnswer;
        protected TextBox txtNewPassword;
        protected TextBox txtCheckPassword;
        protected CompareValidator CompareValidator1;
        protected TextBox txtVerifyCode;
        protected Button btnFindPassword;

        protected void btnFindPassword_Click(object sender, EventArgs e)
        {
            try
            {
                // The row is read again because step 1 keeps only the text box value.
                JcMemberRecord record = new JcMemberRecord(this.txtMemberID.Text.Replace("'", "''"));
                record.FillTable();
                // If the account no longer exists, the page returns to step 1 with a message.
                if (record.EOF)
                {
                    this.spnUserIDInfo.Text = "帐号[" + this.txtMemberID.Text + "]不存在！";
                    this.pnlStep2.Visible = false;
                    this.pnlStep1.Visible = true;
                }
                else if (this.txtVerifyCode.Text.Equals(JcWeb.GetSession("VerifyImageText")))
                {
                    // After a matching code the session value is removed, so one code covers one
                    // answer check, unless the code equals that literal.
                    if (this.txtVerifyCode.Text != "LoginByCookies") this.Session.Remove("VerifyImageText");
                    if (Convert.ToString(record["Answer"]).Equals(JcStringEncode.MD5(this.txtAnswer.Text)))
                    {
                        record["MemberPass"] = JcStringEncode.MD5(this.txtNewPassword.Text);
                        record.Update();
                        base.ShowResult("您已经成功重置了密码,请使用新密码登录!");
                        base.WriteLog("用户<span>[" + this.txtMemberID.Text + "]</span>重置密码成功!", 1);
                        this.pnlStep2.Visible = false;
                        this.pnlStep1.Visible = true;
                    }
                    else
                    {
                        base.ShowResult("您填写的密码答案不正确！");
                        // The step-1 handler ignores its arguments; calling it reloads the
                        // question and keeps step 2 visible for another try.
                        this.btnStep1_Click(null, null);
                    }
                }
                else
                {
                    // The panels stay as they are, so the user can retry the code.
                    base.ShowResult("验证码填写不正确！");
                }
            }
            catch (Exception)
            {
                // The exception text is not included in this message.
                base.ShowResult("找回" + this.txtMemberID.Text + "密码时出现异常：", 3);
            }
        }

        protected void btnStep1_Click(object sender, EventArgs e)
        {
            try
            {
                // Quotes are doubled in the lookup key here as in the step-2 handler, so both
                // steps find the same row.
                JcMemberRecord record = new JcMemberRecord(this.txtMemberID.Text.Replace("'", "''"));
                record.FillTable();
                if (record.EOF)
                {
                    this.spnUserIDInfo.Text = "帐号[" + this.txtMemberID.Text + "]不存在！";
                }
                else
                {
                    this.spnQuestion.Text = Convert.ToString(record["Question"]);
                    this.pnlStep1.Visible = false;
                    this.pnlStep2.Visible = true;
                }
            }
            catch (Exception)
            {
                base.ShowResult("找回" + this.txtMemberID.Text + "密码时出现异常：", 3);
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
