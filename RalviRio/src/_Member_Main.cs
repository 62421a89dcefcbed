/*
 * Fills the member home page with the logged-in member's id, resume status, login count, last
 * login IP and time, unread message count, and group name and power. If an exception occurs it is
 * logged as a warning, and fields already filled keep their values.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Just.CmsKenel;
using Just.CmsKenel.DAL.Member;
using Just.WebControls;
using Just.DataBase;




public class _Member_Main : JcPage
{
    protected JcSpan spnMemberID;
    protected JcSpan spnIsRegResume;
    protected JcSpan spnLoginSum;
    protected JcSpan spnLastLoginIP;
    protected JcSpan spnLastLoginTime;
    protected JcSpan spnNewPM;
    protected JcSpan spnMemberGroup;
    protected JcSpan spnMemberPower;
    protected System.Web.UI.HtmlControls.HtmlGenericControl divNewPM;


    protected void Page_Load(object sender, EventArgs e)
    {
        // Both calls run before any login info is read and sit outside the try, so their
        // exceptions are not caught here.
        base.InitPage();
        base.CheckMemberPage("");


        try
        {
            JcMemberLoginInfo memberInfo = JcMemberRecord.GetLoginInfo();
            spnMemberID.Text = memberInfo.MemberID;
            spnIsRegResume.Text = memberInfo.IsHaveResume ? "<span style=\"color:green\">已注册</span>" : "<span style=\"color:red\">未注册</span>";
            spnLoginSum.Text = memberInfo.LoginSum.ToString();
            spnLastLoginIP.Text = memberInfo.LastLoginIP;
            spnLastLoginTime.Text = memberInfo.LastLoginTime.ToString();
            //会员站务
            string receiver = Convert.ToString(JcMemberRecord.GetLoginInfo().MemberID).Replace("'", "''");
            int rsPM = JcDbFactory.ExecuteScalar("select count(*) from JT_PM Where Receiver='" + receiver + "' and isRead=0");
            // divNewPM is shown only when the member has unread messages (isRead=0); with none,
            // the div and the count span are left untouched.
            if (rsPM > 0)
            {
                spnNewPM.Text = rsPM.ToString();
                divNewPM.Visible = true;
            }

            JcMemberGroupRecord groupRS = JcMemberGroupRecord.GetGroupInfo(memberInfo.MemberGroup);
            spnMemberGroup.Text = groupRS.GroupName;
            spnMemberPower.Text = groupRS.MemberPower;
        }
        catch (Exception ex)
        {

            WriteLog("会员中心：进入会员中心首页出现异常" + ex.Message, JcLogOption.Warning);
        }



    }
}
