/*
 * Handles a posted login form. When a userid field is present, it passes the id, the MD5 of the
 * password and the verify code to MemberLogin. On success it redirects to BackUrl if IsLocalUrl
 * accepts it, or to default.aspx otherwise. On failure it shows the returned message in
 * div_result.
 */
using System;
using System.Web.UI.HtmlControls;
using Just.CmsKenel;
using Just.CmsKenel.DAL.Member;
using Just.Security;
public class Member_Member_Login : JcPage
{
    protected HtmlGenericControl div_result;

    protected void Page_Load(object sender, EventArgs e)
    {
        InitPage();
        // A plain GET has no userid field and just renders the form.
        if (Request.Form["userid"] != null)
        {
            string strMsg = "";
            if (JcMemberRecord.MemberLogin(Request.Form["userid"], JcStringEncode.MD5(Request.Form["userpass"]), Request.Form["verifycode"], 0, out strMsg))
            {
                if (Request.QueryString["BackUrl"] != null && IsLocalUrl(Request.QueryString["BackUrl"]))
                {
                    Response.Redirect(Request.QueryString["BackUrl"]);
                }
                else
                {
                    Response.Redirect("default.aspx");
                }
                Response.End();
            }
            else
            {
                div_result.InnerHtml = strMsg;
            }
        }
    }
}
