/*
 * Handles posts of the admin login form. When a userid field is posted, AdminLogin receives the
 * user ID, the MD5 of the password and the verification code; success logs the login and redirects
 * to default.aspx, and failure shows AdminLogin's message.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Just.CmsKenel.DAL.Member;
using Just.Security;
using Just.CmsKenel;

public partial class Admin_Admin_Login : JcPage
{
    protected void Page_Load(object sender, EventArgs e)
    {
        try
        {
            // A request without a posted userid simply renders the login form.
            if (Request.Form["userid"] != null)
            {
                string sMsg="";
                if (JcMemberRecord.AdminLogin(Request.Form["userid"], JcStringEncode.MD5(Request.Form["password"]), Request.Form["verifycode"],out sMsg) == true)
                {
                    WriteLog("管理员登录",emLogLevel.Normal);
                    Response.Redirect("default.aspx");
                }
                else
                {
                    div_result.InnerHtml = sMsg;
                }
            }
        }
        catch (Exception exp)
        {
            // Any exception's message is written into the result area.
            div_result.InnerHtml = exp.Message;
        }
    }
}
