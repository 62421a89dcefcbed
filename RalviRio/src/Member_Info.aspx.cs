/*
 * Lets a logged-in member view and edit their own profile. On the first request Page_Load loads
 * the member row for the current login's ID and copies its columns into the text boxes and sex
 * radio buttons, or redirects to the login page if the row is gone. On postback btnEdit_Click
 * loads the same row again and overwrites the profile columns with the posted control values. It
 * changes the password only when the MD5 of the old password matches the stored one. It then saves
 * the row, refreshes the login info and reports the outcome, and any exception becomes an error
 * message instead of propagating.
 */
using System;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Just.CmsKenel;
using Just.CmsKenel.DAL.Member;
using Just.DataBase;
using Just.Security;
using Just.Web;
using Just.WebControls;

public class Member_Member_Info : JcPage
{
    protected HtmlHead Head1;
    protected HtmlGenericControl JustResultBox;
    protected HtmlForm form1;
    protected JcSpan spnCurrMenu;
    /// <summary>
    /// Only read on edit; leaving it empty saves the profile without touching the password.
    /// </summary>
    protected TextBox txtOldPass;
    protected TextBox txtPassword;
    protected RegularExpressionValidator RegularExpressionValidator2;
    protected TextBox txtCheckPassword;
    protected CompareValidator CompareValidator1;
    protected TextBox txtMail;
    protected RegularExpressionValidator RegularExpressionValidator12;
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
    protected Button btnEdit;

    protected void btnEdit_Click(object sender, EventArgs e)
    {
        // Default message when no password change is attempted; the password branch below replaces
        // it.
        string str = "成功修改您的个人资料";
        try
        {
            // The row is read fresh from the store and then overwritten column by column, so
            // columns this page does not set keep their stored values.
            JcMemberRecord record = new JcMemberRecord(JcMemberRecord.GetLoginInfo().ID);
            record.FillTable();
            record["Mail"] = this.txtMail.Text;
            record["RealName"] = this.txtRealName.Text;
            // Both checks are independent: if neither radio is checked, Sex keeps the value loaded
            // by FillTable.
            if (this.rdbBoy.Checked)
            {
                record["Sex"] = 0;
            }
            if (this.rdbGirl.Checked)
            {
                record["Sex"] = 1;
            }
            record["HomeWeb"] = this.txtHomeWeb.Text;
            record["QQ"] = this.txtQQ.Text;
            record["MSN"] = this.txtMSN.Text;
            record["Tel"] = this.txtTel.Text;
            record["Mobile"] = this.txtMobile.Text;
            record["Address"] = this.txtAddress.Text;
            record["Head"] = this.txtHead.Text;
            record["HeadWidth"] = this.txtHeadWidth.Text;
            record["HeadHeight"] = this.txtHeadHeight.Text;
            record["Info"] = this.txtInfo.Text;
            // Example: old box "abc" is hashed with MD5 and compared to the stored hash. On a
            // match the new password is stored hashed the same way, which is the form the login
            // page passes for comparison.
            if (this.txtOldPass.Text.Length > 0)
            {
                if (record["MemberPass"].ToString().Equals(JcStringEncode.MD5(this.txtOldPass.Text)))
                {
                    record["MemberPass"] = JcStringEncode.MD5(this.txtPassword.Text);
                    str = "修改资料成功，修改密码成功";
                }
                else
                {
                    // A wrong old password still saves the other fields; only the password and the
                    // message differ.
                    str = "修改资料成功，但<span>旧密码</span>不正确，无法修改密码";
                }
            }
            // All changes, including any password, are written in this single Update, so the
            // message chosen above matches what was saved.
            record.Update();
            // The cached login info is reloaded only after Update so it reflects the written row.
            JcMemberRecord.GetLoginInfo().ReLoad();
            base.ShowResult(str);
        }
        catch (Exception exception)
        {
            // The exception text is embedded in the message; failure paths in these pages pass 3
            // as the second argument.
            base.ShowResult("在修改个人资料时出现异常：<span>" + exception.Message + "</span>", 3);
        }
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        base.InitPage();
        // Runs on every request, including postbacks, before the click handler that reads
        // GetLoginInfo.
        base.CheckMemberPage("");
        // Controls are filled only on the first request; on postback they hold the user's edits,
        // which btnEdit_Click reads and a refill here would overwrite.
        if (!this.IsPostBack)
        {
            JcMemberRecord record = new JcMemberRecord(JcMemberRecord.GetLoginInfo().ID);
            record.FillTable();
            if (!record.EOF)
            {
                this.txtMail.Text = record["Mail"].ToString();
                // Convert.ToString turns a null column into an empty string.
                this.txtRealName.Text = Convert.ToString(record["RealName"]);
                // Any Sex value other than "0", including empty, selects the second radio button.
                if (Convert.ToString(record["Sex"]).Equals("0"))
                {
                    this.rdbBoy.Checked = true;
                }
                else
                {
                    this.rdbGirl.Checked = true;
                }
                this.txtHomeWeb.Text = Convert.ToString(record["HomeWeb"]);
                this.txtQQ.Text = Convert.ToString(record["QQ"]);
                this.txtMSN.Text = Convert.ToString(record["MSN"]);
                this.txtTel.Text = Convert.ToString(record["Tel"]);
                this.txtMobile.Text = Convert.ToString(record["Mobile"]);
                this.txtAddress.Text = Convert.ToString(record["Address"]);
                this.txtHead.Text = Convert.ToString(record["Head"]);
                this.txtHeadHeight.Text = Convert.ToString(record["HeadHeight"]);
                this.txtHeadWidth.Text = Convert.ToString(record["HeadWidth"]);
                this.txtInfo.Text = Convert.ToString(record["Info"]);
            }
            else
            {
                // A missing row sends the user to login with a BackUrl that returns here.
                base.Redirect("您的登录信息不存在，或者您的帐号已被删除", "Member_Login.aspx?BackUrl=Member_Info.aspx");
            }
        }
    }
}
