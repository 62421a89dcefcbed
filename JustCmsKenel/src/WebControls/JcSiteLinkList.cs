/*
 * Web control that lists approved site links (isChecked=1) for the current page, ordered by
 * SortNum and then ID, both descending. InitRecordSet builds the filter from the optional link
 * type, loads one page of Rows times Cols entries and can pad the page with placeholder rows.
 * InitTagList maps each row's columns to the template's tag names, and GetRenderHtml hands
 * GetListHtml to GetCacheHtml. The properties are write-only and are set from page markup or the
 * designer.
 */
namespace Just.CmsKenel.WebControls
{
    using System;
    using System.ComponentModel;
    using System.Data;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using Just.DataBase;
    using Just.Utility;
    using Just.CmsKenel.Html;
    using Just.CmsKenel.DAL.SiteLink;
    using Just.CmsKenel.DAL.Member;
    using Just.CmsKenel;

    /// <summary>
    /// 类名：JcSiteLinkList
    /// 描述：友情链接信息列表控件
    /// 时间：2010/1/16 17:13:02
    /// 备注：代码由软件自动生成，不要轻易改变
    /// </summary>
    [ToolboxData("<{0}:JcSiteLinkList runat=server></{0}:JcSiteLinkList>")]
    public class JcSiteLinkList : JcCmsListBase
    {
        #region 枚举

        /// <summary>
        /// 功能说明：链接的类型
        /// </summary>
        public enum LinkTypeOptions
        { 
            /// <summary>
            /// All is -1, so the remaining members number from 0: Text is 0, Image 1 and Friend 2.
            /// These are the values compared against LinkType in the query.
            /// </summary>
            All=-1,
            /// <summary>
            /// 文字链接
            /// </summary>
            Text,
            /// <summary>
            /// 图片链接
            /// </summary>
            Image,
            /// <summary>
            /// 网站链接
            /// </summary>
            Friend
        }

        #endregion

        #region 私有变量

        private JcSiteLinkList.LinkTypeOptions linkType = JcSiteLinkList.LinkTypeOptions.All;
        private bool isAppendSpaceLink = false;
        private string sSpaceLinkTitle = "友情链接";
        private string sSpaceDescription = "友情链接空白位,静候您的大架";
        private string sSpaceLinkUrl = "http://www.sitelinks.example";
        /// <summary>
        /// The default logo path is built from the site root when the control is constructed.
        /// </summary>
        private string sSpaceLinkLogo = JcGlobalMessage.GetMessage().RootPath+"skin/just/logo.gif";

        #endregion

        #region 有参构造

        /// <summary>
        /// 功能说明：构造函数
        /// </summary>
        public JcSiteLinkList()
        {
            TemplateName = "SiteLinkList";
        }

        #endregion

        #region 受保护方法

        /// <summary>
        /// 功能说明：初始化数据源
        /// </summary>
        protected override void InitRecordSet()
        {
            string sWhere = "isChecked=1";
            if (this.linkType != LinkTypeOptions.All)
            {
                // For example, LinkType Image adds " and LinkType=1", while All adds no type
                // filter.
                sWhere += " and LinkType=" + Convert.ToInt32(this.linkType).ToString();
            }

            sTemplate = TemplateHtml;
            JcSiteLinkRSet rsTmp = new JcSiteLinkRSet();
            rsTmp.Page = this.CurrPage;
            // Page size and top count are both Rows times Cols, so one page fills the grid.
            rsTmp.PageSize = this.Rows * this.Cols;
            rsTmp.TopSum = this.Rows * this.Cols;
            rsTmp.AllowPaging = this.AllowPaging;
            rsTmp.LoadWith(sWhere, "SortNum desc, ID desc");
            AddQuery();
            DataTable newTable = rsTmp.DataTable;

            if(this.isAppendSpaceLink){
                // Padding tops the page up to Rows times Cols. With 2 rows, 5 columns and 7 links,
                // 3 placeholders are added, and an empty result gets all 10.
                int nCount = this.Rows * this.Cols - newTable.Rows.Count;
                if(newTable.Rows.Count==0) nCount = this.Rows * this.Cols;
                if(nCount>0){
                    for (int i = 0; i < nCount; i++)
	                {
                        DataRow rowTmp = newTable.NewRow();
                        // Placeholder rows use ID -1 and the configurable blank-slot title,
                        // description, logo and URL. Addtime and Adder are left unset.
                        rowTmp["ID"] = -1;
                        rowTmp["SiteName"] = this.sSpaceLinkTitle;
                        rowTmp["Description"] = this.sSpaceDescription;
                        rowTmp["LogoPath"] = this.sSpaceLinkLogo;
                        rowTmp["SiteUrl"] = this.sSpaceLinkUrl;
                        rowTmp["SortNum"] = 1;
                        newTable.Rows.Add(rowTmp);
                    }
                }
            }

            // The page count comes from the record set, so placeholders never add pages.
            iPageCount = rsTmp.PageCount;
            sLinkPath = "?";
            _dtDataSource = newTable;
        }

        /// <summary>
        /// 功能说明：初始化列表头标签列表
        /// </summary>
        /// <param name="row"></param>
        protected override void InitTagList(DataRow row)
        {
            // Each key is the tag name used in the template; placeholder rows supply ID -1 here.
            htCommonTags.Add("友情链接ID", row["ID"]);
            htCommonTags.Add("链接名称", row["SiteName"]);
            htCommonTags.Add("链接描述", row["Description"]);
            htCommonTags.Add("链接地址", row["SiteUrl"]);
            htCommonTags.Add("Logo地址", row["LogoPath"]);
            htCommonTags.Add("排序", row["SortNum"]);
            htCommonTags.Add("添加时间", row["Addtime"]);
            htCommonTags.Add("添加人", row["Adder"]);
        }

        #endregion

        #region 公开属性

        /// <summary>
        /// The Category and Description attributes group and describe the property in the
        /// designer's property grid.
        /// </summary>
        [Category("Data")]
        [Description("设置调用的友情链接类型")]        
        public JcSiteLinkList.LinkTypeOptions LinkType
        {
            set
            {
                this.linkType = value;
            }
        }

        [Category("Appearance")]
        [Description("设置是否填补空白链接")]
        public bool IsAppendSpaceLink
        {
            set
            {
                this.isAppendSpaceLink = value;
            }
        }

        [Category("Appearance")]
        [Description("设置空白链接标题")]
        public string SpaceLinkTitle
        {
            set
            {
                this.sSpaceLinkTitle = value;
            }
        }

        [Category("Appearance")]
        [Description("设置空白链接描述")]
        public string SpaceDescription
        {
            set
            {
                this.sSpaceDescription = value;
            }
        }

        [Category("Appearance")]
        [Description("设置空白链接网站地址")]
        public string SpaceLinkUrl
        {
            set
            {
                this.sSpaceLinkUrl = value;
            }
        }

        [Category("Appearance")]
        [Description("设置空白链接LOGO")]
        public string SpaceLinkLogo
        {
            set
            {
                this.sSpaceLinkLogo = value;
            }
        }

        #endregion

        #region 公开方法

        /// <summary>
        /// 功能说明：获取HTML文本
        /// </summary>
        /// <returns></returns>
        public override string GetRenderHtml()
        {
            // GetListHtml produces the HTML, and the current page number is passed to GetCacheHtml
            // along with it.
            return this.GetCacheHtml(new OnRenderHtml(GetListHtml), this.CurrPage.ToString());
        }

        #endregion
    }
}
