/*
 * Admin utility page whose panels are chosen by the type query value on the first request:
 * password change, online member list, admin log, database backup, talent-system counts, cache
 * management and CMS update. Every request first goes through CheckAdminPage with an empty name,
 * and the log view adds its own permission check. Page_Load makes the matching panel visible and
 * fills it. The button handlers then act on postbacks from that panel and report through
 * ShowResult. Load errors are shown with the menu title, which is why each branch sets spnMenu
 * before doing any work.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Just.CmsKenel.Cache;
using Just.DataBase;
using Just.CmsKenel;
using System.Data.OleDb;
using Just.CmsKenel.DAL.Member;
using Just.Security;
using Just.Web;
using Just.WebControls;
using System.IO;
using Just.CmsKenel.Update;


    public class Admin_Admin_Single : JcPage
    {
        protected HtmlHead Head1;
        protected HtmlGenericControl JustResultBox;
        protected HtmlForm form2;
        protected JcSpan spnMenu;
        protected Panel pnlModify;
        protected TextBox txtOldPwd;
        protected RequiredFieldValidator RequiredFieldValidator1;
        protected TextBox txtNewPwd;
        protected RegularExpressionValidator RegularExpressionValidator2;
        protected RequiredFieldValidator RequiredFieldValidator5;
        protected TextBox txtCheckPwd;
        protected CompareValidator CompareValidator1;
        protected RequiredFieldValidator RequiredFieldValidator6;
        protected Button btnModifyAdminPwd;
        protected Panel pnlOnline;
        protected DataList dlOnlineList;
        protected JcPageButton PageButton;
        protected Panel pnlBakDB;
        protected Button btnBak;
        protected Panel pnlLog;
        protected DataList dlLogList;
        protected JcPageButton pbLog;
        protected Panel pnlHRInfo;
        protected JcSpan spnMemberSum;
        protected JcSpan spnResumeSum;
        protected JcSpan spnMemberJobSum;
        protected JcSpan spnCheckedMemberJobSum;
        protected JcSpan spnNotCheckedMemberJobSum;
        protected Panel pnlCache;
        protected JcSpan spnCacheType;
        protected JcSpan spnFileCacheSize;
        protected Button btnClearFileCache;
        protected Panel pnlUpdateCms;
        protected JcSpan spnUserVersion;
        protected JcSpan spnUpdateVersion;
        protected JcSpan spnFitVersion;
        protected HtmlGenericControl divUpdateDes;
        protected Button btnCmsUpdate;

        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                // Runs before the IsPostBack test, so postbacks go through it as well.
                this.CheckAdminPage("");
                
                if (!this.IsPostBack)
                {
                    string sType = this.Request.QueryString["type"];
                    // A missing type, or one not in the switch, leaves all panels untouched.
                    if (sType != null)
                    {
                        switch (sType)
                        {
                            case "modifyAdminpass"://修改管理员密码
                                this.spnMenu.Text = "修改管理员密码";
                                this.pnlModify.Visible = true;
                                break;
                            case "onlineList"://在线会员列表
                                this.spnMenu.Text = "在线会员列表";
                                JcOnlineRSet RSetOnline = new JcOnlineRSet();
                                RSetOnline.AllowPaging = true;
                                RSetOnline.PageSize = 20;
                                // A missing Page value converts to 0. The pager below gets that
                                // raw query value, while PageCount comes from the record set after
                                // Load.
                                RSetOnline.Page = Convert.ToInt32(this.Request.QueryString["Page"]);
                                RSetOnline.Load();
                                this.PageButton.Page = Convert.ToInt32(this.Request.QueryString["Page"]);
                                this.PageButton.PageCount = RSetOnline.PageCount;
                                this.dlOnlineList.DataSource = RSetOnline.DataSource;
                                this.dlOnlineList.DataBind();
                                this.pnlOnline.Visible = true;
                                break;
                            case "log"://网站日志查看
                                this.CheckAdminPage("网站日志查看");
                                this.spnMenu.Text = "网站日志查看";
                                JcAdminLogRSet RSetLog = new JcAdminLogRSet();
                                RSetLog.SqlOrderBy = "id desc";
                                RSetLog.AllowPaging = true;
                                RSetLog.PageSize = 20;
                                RSetLog.Page = Convert.ToInt32(this.Request.QueryString["Page"]);
                                RSetLog.Load();
                                this.pbLog.Page = Convert.ToInt32(this.Request.QueryString["Page"]);
                                this.pbLog.PageCount = RSetLog.PageCount;
                                this.dlLogList.DataSource = RSetLog.DataSource;
                                this.dlLogList.DataBind();
                                this.pnlLog.Visible = true;
                                break;
                            case "bakDB"://数据库管理
                                this.spnMenu.Text = "数据库管理";
                                this.pnlBakDB.Visible = true;
                                break;
                            case "hrinfo":
                                this.spnMenu.Text = "人才系统统计";
                                // Declared outside the try so the finally block can close the
                                // connection whether or not a count fails.
                                JcDbFactory dbf = null;
                                try
                                {
                                    dbf = new JcDbFactory();
                                    this.spnMemberSum.Text = dbf.GetCount("Select Count(ID) from JT_Member").ToString();
                                    this.spnResumeSum.Text = dbf.GetCount("Select Count(ID) from JT_MemberResume").ToString();
                                    this.spnMemberJobSum.Text = dbf.GetCount("Select Count(ID) from JT_MemberJob").ToString();
                                    // Rows whose isChecked is neither 1 nor 0 are counted in the
                                    // total but in neither of these two figures.
                                    this.spnCheckedMemberJobSum.Text = dbf.GetCount("Select Count(ID) from JT_MemberJob Where isChecked=1").ToString();
                                    this.spnNotCheckedMemberJobSum.Text = dbf.GetCount("Select Count(ID) from JT_MemberJob Where isChecked=0").ToString();
                                }
                                catch (Exception ex)
                                {
                                    // The finally below still closes the connection, and the outer
                                    // catch shows this prefixed message.
                                    throw new Exception("统计人才系统信息时出现异常:" + ex.Message);
                                }
                                finally
                                {
                                    if (null != dbf)
                                    {
                                        dbf.DisposeConn();
                                        dbf = null;
                                    }
                                }
                                this.pnlHRInfo.Visible = true;
                                break;
                            case "cache"://缓存管理
                                this.spnMenu.Text = "缓存管理";
                                this.CountFileCache();
                                this.pnlCache.Visible = true;
                                break;
                            case "update"://系统升级中心
                                this.spnMenu.Text = "系统升级中心";
                                this.InitUpdateCmsInfo();
                                this.pnlUpdateCms.Visible = true;
                                break;
                        }
                        
                    }
                }
            }
            catch (System.Threading.ThreadAbortException) { }
            catch (Exception ex)
            {
                // Reached for every exception except ThreadAbortException, which ASP.NET raises
                // when Response.End or a redirect stops the request. The message uses whichever
                // menu title was set before the failure.
                this.ShowResult("载入" + this.spnMenu.Text + "出现异常：<span>" + ex.Message + "</span>", JcResultButtonType.Error);
            }
        }
        /// <summary>
        /// 统计缓冲数据的大小
        /// </summary>
        private void CountFileCache()
        {
            try
            {
                long lSize = 0;
                // The size is in bytes and is shown in megabytes rounded to two places; 1572864
                // bytes, for example, gives 1.5.
                lSize = JcCacheFactory.CreateCacheManager().GetCacheSize();
                this.spnFileCacheSize.Text = Convert.ToString(Math.Round(lSize / 1024.0 / 1024.0,2));
                // With nothing cached, the clear button is disabled and its text becomes a notice.
                if (lSize == 0)
                {
                    this.btnClearFileCache.Enabled = false;
                    this.btnClearFileCache.Text = "没有任何缓存文件可供清空。";
                }
                // The comparison ignores case, so File and file both give the file-cache label;
                // any other provider gets the other label.
                if (JcGlobalMessage.GetMessage().CacheProvider.Equals("File", StringComparison.CurrentCultureIgnoreCase))
                {
                    this.spnCacheType.Text = "文件缓存";
                }
                else
                {
                    this.spnCacheType.Text = "高速缓存";
                }
            }
            catch (Exception ex)
            {
                this.WriteLog("在统计缓存数据时出现异常：<span>" + ex.Message + "</span>", JcResultButtonType.Error);
            }
        }

        protected void btnModifyAdminPwd_Click(object sender, EventArgs e)
        {
            try
            {
                // The record is loaded by the logged-in member's ID together with the MD5 of the
                // typed old password. An empty result (EOF) is treated as a wrong old password.
                JcMemberRecord record = new JcMemberRecord(JcMemberRecord.GetLoginInfo().MemberID, JcStringEncode.MD5(txtOldPwd.Text), true);
                record.FillTable();
                if (!record.EOF)
                {
                    // Only the MD5 hash of the new password is stored, in the AdminPass column.
                    record["AdminPass"] = JcStringEncode.MD5(txtNewPwd.Text);
                    record.Update();
                    this.ShowResult("成功修改管理密码", JcResultButtonType.OK);
                }
                else
                {
                    this.ShowResult("您的旧密码填写不正确", JcResultButtonType.Warning);
                }
            }
            catch (Exception ex)
            {
                this.WriteLog("在修改管理员密码时出现异常：<span>" + ex.Message + "</span>", JcResultButtonType.Error);
            }
        }

        /// <summary>
        /// 获得日志记录类型标题
        /// </summary>
        /// <param name="sStatus">日志记录类型</param>
        /// <returns></returns>
        protected string GetStatusTitle(string sStatus)
        {
            // Returned for any status other than 0 to 3, including null.
            string sTitel = "未知";
            switch (sStatus)
            {
                case "0":
                    sTitel = "<span class=\"greenText\">成功</span>";
                    break;
                case "1":
                    sTitel = "<span class=\"blueText\">警告</span>";
                    break;
                case "2":
                    sTitel = "<span class=\"redText\">错误</span>";
                    break;
                case "3":
                    sTitel = "<span class=\"redText\">异常</span>";
                    break;
            }
            return sTitel;
        }

        protected void btnBak_Click(object sender, EventArgs e)
        {
            try
            {
                // Only an Access database is backed up; for any other DBType the click does
                // nothing and shows no message.
                if (JcWeb.GetAppSetting("DBType").ToLower().Equals("access"))
                {
                    // The file name is the current time's default string with spaces, colons,
                    // dashes and slashes removed, so its exact form follows the server's culture
                    // settings.
                    string sTmp = DateTime.Now.ToString().Replace(" ", "").Replace(":", "").Replace("-", "").Replace("/", "");
                    // ConnStr is used as the database file path here. Overwrite is true, so an
                    // existing backup with the same name is replaced.
                    File.Copy(this.Server.MapPath(JcWeb.GetAppSetting("ConnStr")), this.Server.MapPath(JcWeb.GetAppSetting("RootPath") + "App_Data/" + sTmp + ".bak"), true);
                    this.ShowResult("备份数据库成功!文件名为:<span>" + sTmp + "</span>,请使用ftp下载", JcResultButtonType.OK);
                }
            }
            catch (Exception ex)
            {
                this.ShowResult("在备份数据库时出现异常：<span>" + ex.Message + "</span>", JcResultButtonType.Error);
            }
        }

        protected void btnClearFileCache_Click(object sender, EventArgs e)
        {
            try
            {
                // After clearing, CountFileCache refreshes the size label. The button is then
                // disabled even if some cache remained.
                JcCacheFactory.CreateCacheManager().RemoveAll();
                this.CountFileCache();
                this.btnClearFileCache.Enabled = false;
                this.ShowResult("清空网站文件缓存成功", JcResultButtonType.OK);
            }
            catch (Exception ex)
            {
                this.ShowResult("清空缓存出现异常：<span>" + ex.Message + "</span>", JcResultButtonType.Error);
            }
        }
        /// <summary>
        /// 初始化更新信息
        /// </summary>
        private void InitUpdateCmsInfo()
        {
            // When no update package is found, the user gets a message and is sent back instead of
            // seeing an empty panel.
            ICmsUpdate updatePak = JcCmsUpdate.GetUpdatePak();
            if (updatePak != null)
            {
                this.spnUserVersion.Text =  JcGlobalMessage.GetMessage().CmsUserVersion;
                this.spnUpdateVersion.Text = updatePak.UpdateVersion;
                this.divUpdateDes.InnerHtml = updatePak.UpdateDescription;
                this.spnFitVersion.Text = updatePak.FitVersion;
            }
            else
            {
                JcMessageBox.ShowAndGoBack(this, "找不到可用的更新补丁包，请从官方下载补丁文件后，并把相应的DLL放置到BIN目录下。");
            }
        }
        protected void btnCmsUpdate_Click(object sender, EventArgs e)
        {
            string sResult = "";
            if (JcCmsUpdate.UpdateCms(out sResult))
            {
                // Re-read from the global message so the label shows the version after the update.
                this.spnUserVersion.Text = JcGlobalMessage.GetMessage().CmsUserVersion;
                // The message reads spnUpdateVersion before that label is overwritten two lines
                // below, so this order must be kept.
                this.ShowResult("您的系统已经成功升级到<span>[" + this.spnUpdateVersion.Text + "]</span>版", JcResultButtonType.OK);
                this.btnCmsUpdate.Enabled = false;
                this.spnUpdateVersion.Text = "没有可用的更新补丁包";
                this.spnFitVersion.Text = "";
            }
            else
            {
                // sResult carries the text returned by UpdateCms through its out parameter.
                this.ShowResult("升级失败："+sResult, JcResultButtonType.Error);
            }
        }
    }
