/*
 * Builds the admin home dashboard on each page load. It runs the admin page check, then offers a
 * client-side prompt when an update is pending. It then fills the spans with the logged-in
 * member's login details, group name and record counts from one database connection. Any exception
 * is logged rather than shown as an error page, and the connection is always released in the
 * finally block.
 */
using System;

using Just.CmsKenel;
using Just.CmsKenel.DAL.Member;
using Just.CmsKenel.Update;
using Just.CmsKenel.Cache;

using Just.DataBase;
using System.Data.SqlClient;

using Just.WebControls;

public class _Admin_Main : JcPage 
{
    /// <summary>
    /// 管理员登录ID。
    /// </summary>
    protected JcSpan spnMemberID;

    /// <summary>
    /// 管理员登录次数。
    /// </summary>
    protected JcSpan spnLoginSum;

    /// <summary>
    /// 管理员最后登录IP。
    /// </summary>
    protected JcSpan spnLastLoginIP;

    /// <summary>
    /// 管理员最后登录时间。
    /// </summary>
    protected JcSpan spnLastLoginTime;

    /// <summary>
    /// 管理员所属用户组。
    /// </summary>
    protected JcSpan spnMemberGroup;

    /// <summary>
    /// 文章面板。
    /// </summary>
    protected System.Web.UI.WebControls.Panel pnlArticle;

    /// <summary>
    /// 用于显示未审核文章数目的标签。
    /// </summary>
    protected JcSpan spnNotCheckedArticle;

    /// <summary>
    /// 用于显示文章总数目的标签。
    /// </summary>
    protected JcSpan spnArticleSum;

    /// <summary>
    /// 人才面板。
    /// </summary>
    protected System.Web.UI.WebControls.Panel pnlHR;

    /// <summary>
    /// 用于显示未审核会员招聘数目的标签。
    /// </summary>
    protected JcSpan spnNotCheckedMemberJob;

    /// <summary>
    /// 用于显示简历总数目的标签。
    /// </summary>
    protected JcSpan spnResumeSum;

    /// <summary>
    /// 用于显示会员总数目的标签。
    /// </summary>
    protected JcSpan spnMemberSum;
    /// <summary>
    /// 用于显示在线会员总数目的标签。
    /// </summary>
    protected JcSpan spnOnlineSum;

    /// <summary>
    /// 管理页的页面加载事件。
    /// </summary>
    /// <param name="sender">事件源。</param>
    /// <param name="e">事件参数。</param>
    protected void Page_Load(object sender, System.EventArgs e)
    {
        // Runs before any database connection is opened, so the checks below only start once this
        // call returns.
        CheckAdminPage("");

        // Declared outside the try so the finally block can release the connection even when the
        // constructor or a later query throws.
        JcDbFactory objDb = null;
        // The prompt is only emitted as script. Confirming navigates to the single-page handler
        // with type=update, and declining leaves this dashboard in place.
        if (JcCmsUpdate.IsNeedUpdate())
        {
            this.WriteScript("if (confirm('系统监视到最新的升级补丁包，是否立即进入到升级页面？')) {window.location.href='Admin_Single.aspx?type=update';}");
        }

        try
        {
            objDb = new JcDbFactory();
            // Login details come from the current member's login info, not from the connection
            // opened above.
            JcMemberLoginInfo MemberInfo = JcMemberRecord.GetLoginInfo();
            spnMemberID.Text = MemberInfo.MemberID;
            spnLoginSum.Text = MemberInfo.LoginSum.ToString();
            spnLastLoginIP.Text = MemberInfo.LastLoginIP;
            spnLastLoginTime.Text = MemberInfo.LastLoginTime.ToString();

            JcMemberGroupRecord MemberGroup = JcMemberGroupRecord.GetGroupInfo(MemberInfo.MemberGroup);
            spnMemberGroup.Text = MemberGroup.GroupName;

            #region 文章统计

            // Article counts are queried only when module 0 reports Enable, and only then is
            // pnlArticle made visible here.
            if (JcModuleHelper.GetModuleInfo(0).Enable)
            {
                // Counts rows whose isChecked is 0, which is the number awaiting review, while the
                // next line counts every article row.
                spnNotCheckedArticle.Text = objDb.GetCount("select count(id) from JT_Article Where isChecked = 0").ToString();
                spnArticleSum.Text = objDb.GetCount("select count(id) from JT_Article").ToString();
                pnlArticle.Visible = true;
            }

            #endregion

            // Member and online totals are read whether or not the article module is enabled.
            spnMemberSum.Text = objDb.GetCount("select count(id) from JT_Member").ToString();
            spnOnlineSum.Text = objDb.GetCount("select count(id) from JT_Online").ToString();
        }
        catch (Exception exp)
        {
            // A failure at any step leaves the remaining spans unfilled. The message is logged
            // inside a span as an error entry.
            this.WriteLog("在用户登录管理首页时出现异常：<span>" + exp.Message + "</span>", RmType.MsgErr);
        }
        finally
        {
            // The null check covers the case where the JcDbFactory constructor itself threw.
            if (objDb != null)
            {
                objDb.DisposeConn();
                objDb = null;
            }
        }
    }
}
