/*
 * Renders the classes of one channel that sit under a given parent as a paged list, with an
 * optional link back to the parent level. InitRecordSet loads the rows and the sub-template, and
 * InitTagList fills the tag table for each row. GetListHtml merges the sub-template into the base
 * output and fills or clears the back-button tag. GetRenderHtml builds the HTML directly when
 * static pages are being made, and otherwise goes through GetCacheHtml. The write-only properties
 * store markup settings that these steps read.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Web;
using System.Web.UI;

namespace Just.CmsKenel.WebControls
{
	/// <summary>
	/// 分类目录显示控件
	/// </summary>
	[ToolboxData("<{0}:JcClassList runat=server></{0}:JcClassList>")]
	public class JcClassList : JcCmsListBase
	{
		/// <summary>
		/// -1 and 0 are the fallbacks handed to GetRequestInt together with the ChannelID and
		/// ParentID request keys.
		/// </summary>
		int iChannelID = -1;
		int iParentID = 0;
        string sClassLinkPath = "";//分类链接路径
        string sBackButtonHtml = "";
        bool isShowBackButton = false;
        bool enableParentClass = true;
        /// <summary>
        /// -1 turns off depth limiting; otherwise rows at exactly this depth link with the current
        /// ParentID.
        /// </summary>
        int iMaxDeep = -1;
		public JcClassList()
		{
			TemplateName = "ClassList";
		}

		public override string  GetRenderHtml()
		{
            if (IsMakeHtml)
            {
                return GetListHtml();
            }
            else
            {
                // Outside static generation, GetCacheHtml receives the builder plus the module,
                // parent, page, link path and back-button values as key parts.
                return GetCacheHtml(new OnRenderHtml(GetListHtml), ModuleID.ToString(), ParentID.ToString(), CurrPage.ToString(), sClassLinkPath, sBackButtonHtml, isShowBackButton.ToString());
            }
		}

        public override string GetListHtml()
        {
            if (String.IsNullOrEmpty(sClassLinkPath))
            {
                // The default link passes only the class ID, so row 7 links to ?ClassID=7.
                sClassLinkPath = "?ClassID={0}";
            }
            string strTestHtml = base.GetListHtml();
            strTestHtml = ReplaceSubTemplate(TemplateHtml, strTestHtml, "ClassList");
            if (ParentID > 0 && isShowBackButton)
            {
                if (sBackButtonHtml.Length < 1)
                {
                    // ParentID is appended with & when a ? appears after the first character of
                    // the link path, and with ? otherwise. An empty BackButtonHtml gets the
                    // default label; otherwise the supplied HTML becomes the anchor text.
                    sBackButtonHtml = String.Format("<a href=\"{0}{1}\">返回上级</a>", sClassLinkPath, sClassLinkPath.IndexOf("?") > 0 ? "&ParentID=" + iParentID : "?ParentID=" + iParentID);
                }
                else
                {
                    sBackButtonHtml = String.Format("<a href=\"{0}{1}\">{2}</a>", sClassLinkPath, sClassLinkPath.IndexOf("?") > 0 ? "&ParentID=" + iParentID : "?ParentID=" + iParentID, sBackButtonHtml);
                }
                strTestHtml = strTestHtml.Replace("{JustTag:返回上级分类}", sBackButtonHtml);
            }
            else
            {
                strTestHtml = strTestHtml.Replace("{JustTag:返回上级分类}", "");
            }
            return strTestHtml;
        }
		protected override void InitRecordSet()
		{
			sTemplate = GetSubTemplate(TemplateHtml,"ClassList");
			JcClassRSet classSet = new JcClassRSet();
			classSet.Page		= CurrPage;
			// The page size is Rows times Cols, and TopSum matches it, so one page fills the grid.
			classSet.PageSize	= Rows * Cols;
			classSet.TopSum		= classSet.PageSize;
			classSet.AllowPaging = AllowPaging;
			// Only classes of this channel directly under ParentID are loaded, highest SortNum
			// first, with ties going to the higher ID.
			classSet.LoadWith("ChannelID=" + this.ChannelID + " and ParentID=" + ParentID, "SortNum desc, ID desc");
            AddQuery();
			iPageCount			= classSet.PageCount;
			sLinkPath			= string.Format(sClassLinkPath, ParentID, ParentID);
			_dtDataSource		= classSet.DataTable;
		}
		// 初始化替换markTagList的值
		protected override void InitTagList(DataRow row)
		{
			htCommonTags.Add("类别ID",			row["ID"]);
			this.iParentID			= System.Convert.ToInt32(row["ParentID"]);
			htCommonTags.Add("父类ID",			iParentID);
			htCommonTags.Add("类别标题",			row["Title"]);
            if (IsMakeHtml)
            {
                htCommonTags.Add("类别链接", Html.JcChannelHtmlBase.GetChannelListPath(ChannelID, Convert.ToInt32(row["ID"]), 1));
            }
            else
            {
                if (enableParentClass)
                {
                    // Both placeholders get the row ID here, so a link path such as
                    // list.aspx?ClassID={0}&ParentID={1} gives ClassID=7&ParentID=7 for row 7.
                    // With EnableParentClass false, {1} becomes the current ParentID instead.
                    htCommonTags.Add("类别链接", String.Format(sClassLinkPath, row["ID"], row["ID"]));
                }
                else
                {
                    htCommonTags.Add("类别链接", String.Format(sClassLinkPath, row["ID"], ParentID));
                }
                //最大级数控制
                if (iMaxDeep > -1)
                {
                    // Depth is the number of Tree parts minus two: a Tree value of |1|7| splits
                    // into four parts and gives depth 2. At MaxDeep the link key is removed and
                    // added again, carrying the current ParentID.
                    int classDeep = row["Tree"].ToString().Split('|').Length - 2;
                    if (iMaxDeep == classDeep)
                    {
                        htCommonTags.Remove("类别链接");
                        htCommonTags.Add("类别链接", String.Format(sClassLinkPath, row["ID"], ParentID));
                    }
                }
            }
		    htCommonTags.Add("类别排序",		row["SortNum"]);
		}	
		/// <summary>
		/// 设置或获取模块ID
		/// </summary>
		[Description("设置或获取模块ID")]
		[Category("Data")]
		public int ModuleID
		{
			get
			{
				return GetRequestInt("ChannelID",iChannelID);
			}
			set
			{
			}
		}
		/// <summary>
		/// 设置或获取父类ID
		/// </summary>
        [Description("设置或获取父类ID")]
		[Category("Data")]
		public int ParentID
		{
			get
			{
				return GetRequestInt("ParentID",iParentID);
			}
			set
			{
				iParentID = value;
			}
		}
		[Category("Appearance"),Description("设置分类指向路径")]
		public string LinkPath
		{
			set
			{
				sClassLinkPath = value;
			}
		}
        /// <summary>
        /// 设置返回按钮的HTML
        /// </summary>
        [Category("Appearance"), Description("设置返回按钮的HTML")]
        public string BackButtonHtml
        {
            set
            {
                sBackButtonHtml = value;
            }
        }
        /// <summary>
        /// 设置是否显示返加上级的按钮
        /// </summary>
        [Category("Appearance"), Description("设置是否显示返加上级的按钮")]
        public bool IsShowBackButton
        {
            set
            {
                this.isShowBackButton = value;
            }
        }
        /// <summary>
        /// 设置是否启用父类
        /// </summary>
        [Category("Appearance"), Description("设置是否启用父类")]
        public bool EnableParentClass
        {
            set
            {
                enableParentClass = value;
            }
        }
        public int MaxDeep
        {
            set
            {
                iMaxDeep = value;
            }
        }
	}
}
