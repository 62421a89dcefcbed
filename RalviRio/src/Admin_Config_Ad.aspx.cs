/*
 * Lets an admin view and edit the site settings stored as XML elements in
 * Config/CmsSetting.config, under the path given by the RootPath app setting. InitForm fills every
 * text box, checkbox and drop-down from that file on every request. btnSave_Click reloads the same
 * file, writes each control's value back into its element by tag name, saves it, then reloads site
 * messages and clears the cache. Both methods must stay in step: each setting is read and written
 * under the same tag. Three flags are stored as 1/0 and parsed as integers, while the other flags
 * are stored as True/False.
 */
using System;
using System.Web;
using Just.Utility;
using Just.CmsKenel;

public partial class Admin_Admin_Config : JcPage 
{
    protected void Page_Load(object sender, EventArgs e)
    {
        // The page label is checked here in Page_Load, which runs after InitForm has already run
        // in OnInit.
        CheckAdminPage("网站参数设置");
    }
    protected override void OnInit(EventArgs e)
    {
        base.OnInit(e);
        // Filling the controls in OnInit comes before ASP.NET applies posted form data. On a
        // postback, the values the admin typed therefore replace the file values, so btnSave_Click
        // sees the edits and not what the file held.
        InitForm();
    }

    /// <summary>
    /// Copies each element's text into its control, using the first element with that tag anywhere
    /// under the root. If a tag is missing, the indexer yields null and InnerText throws. The catch
    /// then logs the message, and that control and every later one stay unfilled.
    /// </summary>
    void InitForm()
    {
        try
        {
            System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();
            xmlDoc.Load(HttpContext.Current.Server.MapPath(Just.Web.JcWeb.GetAppSetting("RootPath") + "Config/CmsSetting.config"));
            System.Xml.XmlElement root = xmlDoc.DocumentElement;
            this.txtSiteTitle.Text = root.GetElementsByTagName("SiteTitle")[0].InnerText;
            this.txtSiteKeyword.Text = root.GetElementsByTagName("Keywords")[0].InnerText;
            this.txtSiteDescription.Text = root.GetElementsByTagName("Description")[0].InnerText;
            this.txtSiteUrl.Text = root.GetElementsByTagName("SiteUrl")[0].InnerText;
            this.txtSiteCert.Text = root.GetElementsByTagName("SiteCert")[0].InnerText;
            this.txtSkinName.Text = root.GetElementsByTagName("SkinName")[0].InnerText;
            this.txtSMTP.Text = root.GetElementsByTagName("SMTP")[0].InnerText;
            this.txtMailUserID.Text = root.GetElementsByTagName("MailUserID")[0].InnerText;
            this.txtMailPassword.Text = root.GetElementsByTagName("MailPassword")[0].InnerText;
            this.txtContactMail.Text = root.GetElementsByTagName("ContactMail")[0].InnerText;
            this.txtNonePicture.Text = root.GetElementsByTagName("NonePicture")[0].InnerText;
            this.txtMoneyName.Text = root.GetElementsByTagName("MoneyName")[0].InnerText;
            this.txtMemberArticleMoney.Text = root.GetElementsByTagName("MemberArticleMoney")[0].InnerText;
            this.txtMemberPictureMoney.Text = root.GetElementsByTagName("MemberPictureMoney")[0].InnerText;
            this.txtMemberSoftMoney.Text = root.GetElementsByTagName("MemberSoftMoney")[0].InnerText;

            Just.CmsKenel.DAL.Member.JcMemberGroupRSet rs = new Just.CmsKenel.DAL.Member.JcMemberGroupRSet();
            // Loads the member groups where IsReg=1, in ascending PowerLevel order, as the choices
            // for the group that new members join.
            rs.LoadWith("IsReg=1", "PowerLevel asc");
            this.ddlGroupList.DataSource = rs.DataSource;
            this.ddlGroupList.DataBind();
            // Marks the item whose Value exactly equals the stored NewMemberGroup text; if no item
            // matches, the loop marks nothing.
            foreach (System.Web.UI.WebControls.ListItem item in this.ddlGroupList.Items)
            {
                if (item.Value.Equals(root.GetElementsByTagName("NewMemberGroup")[0].InnerText))
                {
                    item.Selected = true;
                }
            }


            this.txtNewMemberCent.Text = root.GetElementsByTagName("NewMemberCent")[0].InnerText;
            this.txtNewMemberMoney.Text = root.GetElementsByTagName("NewMemberJMoney")[0].InnerText;
            this.txtNewMemberRank.Text = root.GetElementsByTagName("NewMemberRank")[0].InnerText;
            // This flag is stored as an integer. Any non-zero text such as "2" checks the box, and
            // a later save writes it back as "1". Text that is not an integer throws
            // FormatException into the catch.
            this.ckbIsLocked.Checked = Convert.ToInt32(root.GetElementsByTagName("NewMemberIsLock")[0].InnerText) == 0 ? false : true;
            // These flags are stored as True/False by bool.ToString, so Convert.ToBoolean parses
            // them; a "1" here would throw instead of reading as true.
            this.ckbIsOpenCache.Checked = Convert.ToBoolean(root.GetElementsByTagName("IsOpenCache")[0].InnerText);
            this.ddlCacheProvider.SelectedValue = root.GetElementsByTagName("CacheProvider")[0].InnerText;
            this.ckbIsCountOnline.Checked = Convert.ToBoolean(root.GetElementsByTagName("IsCountOnline")[0].InnerText);
            this.txtCacheRefreshTimeSpan.Text = root.GetElementsByTagName("CacheRefreshTimeSpan")[0].InnerText;
            this.txtOnlineTimeSpan.Text = root.GetElementsByTagName("OnlineTimeSpan")[0].InnerText;
            this.txtPostTimeSpan.Text = root.GetElementsByTagName("PostTimeSpan")[0].InnerText;
            this.txtRefreshTimeSpan.Text = root.GetElementsByTagName("RefreshTimeSpan")[0].InnerText;
            this.ckbIsOpenSafeUrl.Checked = Convert.ToBoolean(root.GetElementsByTagName("IsOpenSafeUrl")[0].InnerText);
            this.txtEncryptKey.Text = root.GetElementsByTagName("EncryptKey")[0].InnerText;

            this.ckbAllowUpImg.Checked = Convert.ToInt32(root.GetElementsByTagName("IsAllowUpImg")[0].InnerText) == 0 ? false : true;
            this.txtUpImgExt.Text = root.GetElementsByTagName("AllowImgExt")[0].InnerText;
            this.txtUpImgSize.Text = root.GetElementsByTagName("AllowImgSize")[0].InnerText;
            this.ckbAllowUpFile.Checked = Convert.ToInt32(root.GetElementsByTagName("IsAllowUpFile")[0].InnerText) == 0 ? false : true;
            this.txtUpFileExt.Text = root.GetElementsByTagName("AllowFileExt")[0].InnerText;
            this.txtUpFileSize.Text = root.GetElementsByTagName("AllowFileSize")[0].InnerText;

        }
        catch (Exception ex)
        {
            this.WriteLog("在初始化网站参数设置中出现异常：<span>" + ex.Message + "</span>", 3);
        }

    }

    /// <summary>
    /// Reloads the file instead of reusing InitForm's copy, so only the elements listed below
    /// change and everything else in the file is kept. All edits happen in memory and Save comes
    /// last. A missing tag therefore throws before anything is written, and the file stays as it
    /// was.
    /// </summary>
    protected void btnSave_Click(object sender, EventArgs e)
    {
        try
        {
            System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();
            xmlDoc.Load(HttpContext.Current.Server.MapPath(Just.Web.JcWeb.GetAppSetting("RootPath") + "Config/CmsSetting.config"));
            System.Xml.XmlElement root = xmlDoc.DocumentElement;

            root.GetElementsByTagName("SiteTitle")[0].InnerText = this.txtSiteTitle.Text;
            root.GetElementsByTagName("Keywords")[0].InnerText = this.txtSiteKeyword.Text;
            root.GetElementsByTagName("Description")[0].InnerText = this.txtSiteDescription.Text;
            root.GetElementsByTagName("SiteUrl")[0].InnerText = this.txtSiteUrl.Text;
            root.GetElementsByTagName("SiteCert")[0].InnerText = this.txtSiteCert.Text;
            root.GetElementsByTagName("SkinName")[0].InnerText = this.txtSkinName.Text;
            root.GetElementsByTagName("SMTP")[0].InnerText = this.txtSMTP.Text;
            root.GetElementsByTagName("MailUserID")[0].InnerText = this.txtMailUserID.Text;
            root.GetElementsByTagName("MailPassword")[0].InnerText = this.txtMailPassword.Text;
            root.GetElementsByTagName("ContactMail")[0].InnerText = this.txtContactMail.Text;
            root.GetElementsByTagName("MoneyName")[0].InnerText = this.txtMoneyName.Text;
            root.GetElementsByTagName("NonePicture")[0].InnerText = this.txtNonePicture.Text;
            root.GetElementsByTagName("MemberArticleMoney")[0].InnerText = this.txtMemberArticleMoney.Text;
            root.GetElementsByTagName("MemberSoftMoney")[0].InnerText = this.txtMemberSoftMoney.Text;
            root.GetElementsByTagName("MemberPictureMoney")[0].InnerText = this.txtMemberPictureMoney.Text;

            // Stores the Value of the chosen group, the same form InitForm compares against when
            // marking the selection.
            root.GetElementsByTagName("NewMemberGroup")[0].InnerText = this.ddlGroupList.SelectedValue;
            root.GetElementsByTagName("NewMemberCent")[0].InnerText = this.txtNewMemberCent.Text;
            // The new-member money box maps to the NewMemberJMoney element, matching the read in
            // InitForm.
            root.GetElementsByTagName("NewMemberJMoney")[0].InnerText = this.txtNewMemberMoney.Text;
            root.GetElementsByTagName("NewMemberRank")[0].InnerText = this.txtNewMemberRank.Text;
            // These three flags keep the 1/0 form that InitForm parses with Convert.ToInt32; the
            // other flags keep True/False for Convert.ToBoolean.
            root.GetElementsByTagName("NewMemberIsLock")[0].InnerText = this.ckbIsLocked.Checked ? "1" : "0";
            root.GetElementsByTagName("IsOpenCache")[0].InnerText = this.ckbIsOpenCache.Checked.ToString();
            root.GetElementsByTagName("CacheProvider")[0].InnerText = this.ddlCacheProvider.SelectedValue;
            root.GetElementsByTagName("IsCountOnline")[0].InnerText = this.ckbIsCountOnline.Checked.ToString();
            root.GetElementsByTagName("CacheRefreshTimeSpan")[0].InnerText = this.txtCacheRefreshTimeSpan.Text;
            root.GetElementsByTagName("OnlineTimeSpan")[0].InnerText = this.txtOnlineTimeSpan.Text;
            root.GetElementsByTagName("PostTimeSpan")[0].InnerText = this.txtPostTimeSpan.Text;
            root.GetElementsByTagName("RefreshTimeSpan")[0].InnerText = this.txtRefreshTimeSpan.Text;
            root.GetElementsByTagName("IsOpenSafeUrl")[0].InnerText = this.ckbIsOpenSafeUrl.Checked.ToString();
            root.GetElementsByTagName("EncryptKey")[0].InnerText = this.txtEncryptKey.Text;
            root.GetElementsByTagName("IsAllowUpImg")[0].InnerText = this.ckbAllowUpImg.Checked ? "1" : "0";
            root.GetElementsByTagName("AllowImgExt")[0].InnerText = this.txtUpImgExt.Text;
            root.GetElementsByTagName("AllowImgSize")[0].InnerText = this.txtUpImgSize.Text;
            root.GetElementsByTagName("IsAllowUpFile")[0].InnerText = this.ckbAllowUpFile.Checked ? "1" : "0";
            root.GetElementsByTagName("AllowFileExt")[0].InnerText = this.txtUpFileExt.Text;
            root.GetElementsByTagName("AllowFileSize")[0].InnerText = this.txtUpFileSize.Text;
            xmlDoc.Save(HttpContext.Current.Server.MapPath(Just.Web.JcWeb.GetAppSetting("RootPath") + "Config/CmsSetting.config"));
            // Runs only after Save has succeeded. If any earlier step throws, neither this reload
            // nor the cache clear happens, and the catch only writes the log entry.
            JcGlobalMessage.LoadSiteMessage();
            Just.CmsKenel.Cache.JcCacheFactory.CreateCacheManager().RemoveAll();
            this.ShowResult("保存站点配置成功！", 1);
        }
        catch (Exception ex)
        {
            this.WriteLog("在保存站点配置中出现异常：<span>" + ex.Message + "</span>", 3);
        }

    }

}
