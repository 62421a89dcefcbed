/*
 * List control for announcements with ClassID 0, newest first and paged, optionally filtered by a
 * title search. InitRecordSet loads the rows and builds the query string for page links;
 * InitTagList then fills the template tags for each row, highlighting the search text and adding a
 * New icon to recent items. Output is cached separately per title and page.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.ComponentModel;
using Just;
using System.Data;
using System.Text;
using System.Web.SessionState;
using Just.CmsKenel;
using Just.CmsKenel.DAL.Announce;

namespace Just.CmsKenel.WebControls
{
    /// <summary>
    /// 公告列表控件
    /// </summary>
    [ToolboxData("<{0}:JcAnnounceList runat=server></{0}:JcAnnounceList>")]
    public class JcAnnounceList : JcCmsListBase
    {
        private string sTitle = "";                     //搜索的公告标题
        private int _NewHourSpan = 12;			        //文章多少小时内添加的有New图标
        /// <summary>
        /// The default icon path is built from RootPath when the control is created; NewIcoPath
        /// replaces it.
        /// </summary>
        private string _sNewIcoPath = JcGlobalMessage.GetMessage().RootPath + "skin/just/icon/new.gif";		//New图标路径
        public JcAnnounceList()
        {
            // Name of the template used unless the page sets another one.
            TemplateName = "AnnounceList";                  //默认模板名
        }

        /// <summary>
        /// 数据初始化
        /// </summary>
        protected override void InitRecordSet()
        {
            // Only ClassID 0 rows are listed; the title search is added on top of that.
            string sWhere = "ClassID=0";
            StringBuilder sb = new StringBuilder();
            sTemplate = TemplateHtml;
            JcAnnounceRSet rs = new JcAnnounceRSet();  //RecordSet

            // Title prefers the query value "Title", which GetRequestString returns with single
            // quotes doubled.
            if (Title.Length > 0)
            {
                sWhere = sWhere + " and Title like '%" + Title + "%'";
                // Each filter appends "&key=value" so that page links keep the search.
                sLinkPath += "&Title=" + HttpUtility.UrlEncodeUnicode(Title);
            }

            rs.Page = CurrPage;
            // One page holds Rows × Cols items, e.g. 4 rows of 2 give 8.
            rs.PageSize = Rows * Cols;
            rs.TopSum = Rows * Cols;
            rs.AllowPaging = AllowPaging;

            // ID desc orders items with the same AddTime.
            rs.LoadWith(sWhere, "Addtime desc, ID desc");
            AddQuery();

            iPageCount = rs.PageCount;

            if (sLinkPath.Length > 0)
            {
                // Drops the leading "&" and adds "?": "&Title=x" becomes "?Title=x"; with no
                // filter the links start from a bare "?".
                sLinkPath = "?" + sLinkPath.Substring(1, sLinkPath.Length - 1);
            }
            else
            {
                sLinkPath = "?";
            }
            _dtDataSource = rs.DataTable;
        }

        /// <summary>
        /// 初始化列表项数据
        /// </summary>
        /// <param name="row"></param>
        protected override void InitTagList(DataRow row)
        {
            if (Title.Length > 0)
            {
                // Replace is case-sensitive, so only exact occurrences of the search text get the
                // keyword span.
                htCommonTags.Add("公告标题", "<span style=\"color:" + Convert.ToString(row["TitleColor"]) + ";\">" + Convert.ToString(row["Title"]).Replace(Title, "<span class=\"keyword\">" + Title + "</span>") + "</span>");
            }
            else
            {
                htCommonTags.Add("公告标题", "<span style=\"color:" + Convert.ToString(row["TitleColor"]) + ";\">" + Convert.ToString(row["Title"]) + "</span>");
            }
            htCommonTags.Add("标题色", row["TitleColor"]);
            htCommonTags.Add("公告ID", row["ID"]);
            htCommonTags.Add("公告链接", JcGlobalMessage.GetMessage().RootPath + "Announce.aspx?AnnounceID=" + Convert.ToString(row["ID"]));
            htCommonTags.Add("公告内容", row["Content"]);
			htCommonTags.Add("添加时间", row["Addtime"]);
			htCommonTags.Add("添加人", row["Adder"]);

            // With the default 12 hours, an item added 10 hours ago gets the icon; older items get
            // no "New图标" tag at all.
            if (Convert.ToDateTime(row["AddTime"]).AddHours(_NewHourSpan) > System.DateTime.Now)
            {
				htCommonTags.Add("New图标", "<img src=\"" + _sNewIcoPath+ "\" alt=\"新\" class=\"JustIcon\" />");
			}
        }

        #region 属性

        /// <summary>
        /// 设置或获取搜索的公告标题
        /// </summary>
        [Description("设置或获取搜索的公告标题"), Category("Data")]
        public string Title
        {
            set { sTitle = value; }
            // A "Title" query value overrides the value set on the control.
            get { return GetRequestString("Title", sTitle); }
        }

        /// <summary>
        /// 设置文章多少小时内添加的有New图标
        /// </summary>
        [Description("设置文章多少小时内添加的有New图标"), Category("Appearance")]
        public int NewHourSpan
        {
            // Write-only; the value is read only through _NewHourSpan in InitTagList.
            set { _NewHourSpan = value; }
        }

        /// <summary>
		/// 设置New图标路径
		/// </summary>
        [Description("设置New图标路径"), Category("Appearance")]
        public string NewIcoPath
		{
			set{ _sNewIcoPath = value; }
		}

		#endregion

        /// <summary>
        /// 获取HTML代码
        /// </summary>
        /// <returns></returns>
        public override string GetRenderHtml()
        {
            // Title and CurrPage form the cache key, so each search and page is cached on its own.
            return GetCacheHtml(new OnRenderHtml(GetListHtml), new string[] { Title, CurrPage.ToString()});
        }

    }
}
