/*
 * Picks a cache implementation and renders CMS content through template controls. JcCacheFactory
 * returns a file or memory cache based on the configured provider, or an instance of a type the
 * caller names. JcArticleList runs an article search for the current page and builds the paging
 * query string. It then fills a tag table for each result row with titles, icons and links, and
 * GetRenderHtml returns the list directly during static HTML generation and through GetCacheHtml
 * otherwise. JcCustomOrderInfo loads one order by ID and turns its stored custom fields into
 * template tags using a per-type XML config, while JcMemberFamilyRecord only binds a record to its
 * table and key.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Data;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Xml;

using Just.CmsKenel;
using Just.CmsKenel.Model;
using Just.CmsKenel.DAL.Picture;
using Just.CmsKenel.DAL.Comment;
using Just.CmsKenel.DAL.CustomOrder;
using Just.CmsKenel.Cache;
using Just.Web;
using Just.Utility;
using Just.DataBase;

namespace Just.CmsKenel.Cache
{
/// <summary>
/// 缓存工厂类
/// </summary>
    public class JcCacheFactory
    {
        /// <summary>
        /// 工厂不对外公开，避免创建除系统提供外的实例
        /// </summary>        
        private JcCacheFactory()
        {
        }


        /// <summary>
        /// 静态工厂方法，创建默认实例
        /// </summary>        
        public static ICacheManager CreateCacheManager()
        {
            ICacheManager instance;
            // The provider name is compared without regard to case, so "file" or "FILE" also
            // selects the file cache; any other value, including an unknown name, falls to the
            // memory cache.
            if (JcGlobalMessage.GetMessage().CacheProvider.Equals("File", StringComparison.CurrentCultureIgnoreCase))
            {
                instance = new JcFileCache();
            }
            else
            {
                instance = new JcMemoryCache();
            }

            return instance;
        }


        /// <summary>
        /// 静态工厂方法，创建指定类型的实例
        /// </summary>
        /// <typeparam name="T">自定义类，继承ICacheManager接口</typeparam>
        public static ICacheManager CreateCacheManager<T>() where T : ICacheManager,new()
        {
            ICacheManager instance;

            // For a reference type T, default(T) is null and the else branch creates a new T; for
            // a value type T, default(T) is a zeroed struct that is boxed and returned as is.
            T instanceType = default(T);
            if (instanceType != null)
            {
                instance = instanceType as ICacheManager;
            }
            else
            {
                instance = (ICacheManager)System.Activator.CreateInstance<T>();
            }

            return instance;
        }
    }
}

namespace Just.CmsKenel.WebControls
{
/// <summary>
/// 显示文章列表的公共用户控件
/// </summary>
    [ToolboxData("<{0}:JcArticleList runat=server></{0}:JcArticleList>")]
    public class JcArticleList : JcCmsListBase
    {
        /// <summary>
        /// Sort order handed to SearchArticle; it can only be written, through OrderType, and
        /// defaults to newest added first.
        /// </summary>
        DAL.Article.JcArticleRSet.OrderOptions _orderOption = DAL.Article.JcArticleRSet.OrderOptions.AddTimeDesc;

        /// <summary>
        /// Comma-separated class IDs handed to SearchArticle alongside ClassID; ClassIDList only
        /// sets it, so unlike ClassID it is never read through the request helpers.
        /// </summary>
        String _sClassIDList = "";              //文章类别列表ID
        int _iChannelID = -1;                   //频道ID
        int _iClassID = -1;                     //当前文章类别ID
        String _sKeyword = "";                  //文章搜索关键字
        String _sSearchType = "Title";          //文章搜索类型 标题或内容 Title或者Content
        int _isChecked = 1;                     //默认列表全部为审核的文章
        /// <summary>
        /// For ClassID, isTop, isCommend and isHot the value -1 keeps that parameter out of the
        /// paging link built in InitRecordSet.
        /// </summary>
        int _isTop = -1;                        //文章是否置顶
        int _isCommend = -1;                    //文章是否推荐
        int _isHot = -1;                        //文章是否热门

        /// <summary>
        /// Markup that GetRankHtml repeats once per rank point; the RankHtml getter turns &amp;lt;
        /// and &amp;gt; back into angle brackets first.
        /// </summary>
        String _sRankHtml = "★";                //文章重要性星级
        /// <summary>
        /// Composite format strings with {0} and {1} placeholders, each prefixed with the site root
        /// path read when the control is constructed.
        /// </summary>
        String _sArticleViewPath = JcGlobalMessage.GetMessage().RootPath+ "{1}ArticleView.aspx?ArticleID={0}";
        String _sArticleListPath = JcGlobalMessage.GetMessage().RootPath + "{1}ArticleList.aspx?Page={0}";

        /// <summary>
        /// Hours after AddTime during which a row gets the New icon, checked against the current
        /// time in InitTagList.
        /// </summary>
        int _NewHourSpan = 12;
        String _sNewIcoPath = JcGlobalMessage.GetMessage().RootPath + "skin/just/icon/new.gif";      //New图标
        String _sHotIcoPath = JcGlobalMessage.GetMessage().RootPath + "skin/just/icon/hot.gif";
        String _sTopIcoPath = JcGlobalMessage.GetMessage().RootPath + "skin/just/icon/top.gif";
        String _sCommendIcoPath = JcGlobalMessage.GetMessage().RootPath + "skin/just/icon/commend.gif";
        /// <summary>
        /// Hit count a row must strictly exceed to get the Hot icon even when its isHot flag is 0.
        /// </summary>
        int _HotHitsSpan = 500;

        public JcArticleList()
        {
            // Selects the template named ArticleList, which InitRecordSet reads through
            // TemplateHtml.
            TemplateName = "ArticleList";
        }
#region 自定义属性

        /// <summary>
        /// 获取或设置文章类别
        /// </summary>
        [
            Category("Appearance"),
            Description("获取或设置文章类别")
        ]
        public int ClassID
        {
            // Read through GetRequestInt with request key ClassID and the stored value, so the
            // value used for the search, the paging link and the cache key may come from the
            // query.
            get
            { return GetRequestInt("ClassID", _iClassID); }
            set
            { _iClassID = value; }
        }
        /// <summary>
        /// 设置文章列表所属类别,可以是多个,用,间隔
        /// </summary>
        [
            Category("Appearance"),
            Description("设置文章列表所属类别,可以是多个,用,间隔")
        ]
        public string ClassIDList
        {
            set
            { _sClassIDList = value; }
        }

        /// <summary>
        /// 获取或设置文章是否审核
        /// </summary>
        [
            Category("Appearance"),
            Description("获取或设置文章是否审核")
        ]
        public int IsChecked
        {
            get
            { return _isChecked; }
            set
            { _isChecked = value; }
        }
        /// <summary>
        /// 获取或设置文章是否置顶
        /// </summary>
        [
            Category("Appearance"),
            Description("获取或设置文章是否置顶")
        ]
        public int IsTop
        {
            // IsTop, IsCommend and IsHot follow the same pattern with lowercase request keys, the
            // same keys InitRecordSet writes into the paging link.
            get
            { return GetRequestInt("isTop", _isTop); }
            set
            { _isTop = value; }
        }
        /// <summary>
        /// 获取或设置文章是否推荐
        /// </summary>
        [
            Category("Appearance"),
            Description("获取或设置文章是否推荐")
        ]
        public int IsCommend
        {
            get
            { return GetRequestInt("isCommend", _isCommend); }
            set
            { _isCommend = value; }
        }
        /// <summary>
        /// 获取或设置文章是否热门
        /// </summary>
        [
            Category("Appearance"),
            Description("获取或设置文章是否热门")
        ]
        public int IsHot
        {
            get
            { return GetRequestInt("isHot", _isHot); }
            set
            { _isHot = value; }
        }

        /// <summary>
        /// 获取或设置文章搜索类型
        /// </summary>
        [
            Category("Appearance"),
            Description("获取或设置文章搜索类型")
        ]
        public string SearchType
        {
            // Defaults to Title; JcArticleRSet.GetSearchType turns this string into a
            // SearchOptions value both for the search and for highlighting.
            get
            { return GetRequestString("SearchType", _sSearchType); }
            set
            { _sSearchType = value; }
        }
        /// <summary>
        /// 获取或设置文章搜索关键字
        /// </summary>
        [
            Category("Appearance"),
            Description("获取或设置文章搜索关键字")
        ]
        public string Keyword
        {
            get
            { return GetRequestString("Keyword", _sKeyword); }
            set
            { _sKeyword = value; }
        }
        /// <summary>
        /// 获取或设置文章浏览页路径
        /// </summary>
        [
            Category("Appearance"),
            Description("获取或设置文章浏览页路径")
        ]
        public string ArticleViewPath
        {
            get
            { return _sArticleViewPath; }
            set
            { _sArticleViewPath = value; }
        }

        /// <summary>
        /// 获取或设置文章星级的循环HTML
        /// </summary>
        [
            Category("Appearance"),
            Description("获取或设置文章星级的循环HTML")
        ]
        public string RankHtml
        {
            // The unescaping lets markup supplied in encoded form, as in a control attribute,
            // render as real tags in the rank output.
            get
            { return _sRankHtml.Replace("&lt;", "<").Replace("&gt;", ">"); }
            set
            { _sRankHtml = value; }
        }

        /// <summary>
        /// 设置排序方式
        /// </summary>
        [
            Category("Appearance"),
            Description("设置排序方式")
        ]
        public DAL.Article.JcArticleRSet.OrderOptions OrderType
        {
            set
            { _orderOption = value; }
        }

        /// <summary>
        /// 设置文章多少小时内添加的有New图标
        /// </summary>
        [
            Category("Appearance"),
            Description("设置文章多少小时内添加的有New图标")
        ]
        public int NewHourSpan
        {
            set
            { _NewHourSpan = value; }
        }
        /// <summary>
        /// 设置New图标路径
        /// </summary>
        [
            Category("Appearance"),
            Description("设置New图标路径")
        ]
        public string NewIcoPath
        {
            set
            { _sNewIcoPath = value; }
        }
        /// <summary>
        /// 设置Hot图标路径
        /// </summary>
        [
            Category("Appearance"),
            Description("设置Hot图标路径")
        ]
        public string HotIcoPath
        {
            set
            { _sHotIcoPath = value; }
        }
        /// <summary>
        /// 设置Top图标路径
        /// </summary>
        [
            Category("Appearance"),
            Description("设置Top图标路径")
        ]
        public string TopIcoPath
        {
            set
            { _sTopIcoPath = value; }
        }
        /// <summary>
        /// 设置Commend图标路径
        /// </summary>
        [
            Category("Appearance"),
            Description("设置Commend图标路径")
        ]
        public string CommendIcoPath
        {
            set
            { _sCommendIcoPath = value; }
        }

        /// <summary>
        /// 设置热门图标所需点击数
        /// </summary>
        [
            Category("Appearance"),
            Description("设置热门图标所需点击数")
        ]
        public int HotHitsSpan
        {
            set
            { _HotHitsSpan = value; }
        }
#endregion

        /// <summary>
        /// 取得HTML
        /// </summary>
        public override string GetRenderHtml()
        {
            //生成静态HTML时不带缓存
            if (IsMakeHtml)
            {
                // Static generation calls GetListHtml directly, bypassing GetCacheHtml.
                return GetListHtml();
            }
            //模板标签解析时使用缓存
            else
            {
                // GetListHtml is passed as the producer together with the page, class, check,
                // flag, keyword and search type values; several of these may come from the
                // request.
                return GetCacheHtml(GetListHtml, CurrPage.ToString(), ClassID.ToString(), IsChecked.ToString(), IsCommend.ToString(), IsHot.ToString(), IsTop.ToString(), Keyword.ToString(), SearchType);
            }
        }


        /// <summary>
        /// 初始化记录集
        /// </summary>
        protected override void InitRecordSet()
        {
            // Starts as Title and is replaced by the value parsed from SearchType before the
            // search runs.
            DAL.Article.JcArticleRSet.SearchOptions SearchTitle = DAL.Article.JcArticleRSet.SearchOptions.Title;
            StringBuilder sb = new StringBuilder();

            sTemplate = TemplateHtml;
            DAL.Article.JcArticleRSet rs = new DAL.Article.JcArticleRSet();

            SearchTitle=DAL.Article.JcArticleRSet.GetSearchType(SearchType);

            // Page size and TopSum both equal Rows*Cols: with 5 rows and 2 columns each page holds
            // 10 articles.
            rs.Page = CurrPage;
            rs.PageSize = Rows * Cols;
            rs.TopSum = Rows * Cols;
            rs.AllowPaging = AllowPaging;
            // All filters and the sort order go to SearchArticle in one call; PageCount and
            // DataTable are read from the same recordset afterwards.
            rs.SearchArticle(ChannelID, Keyword, SearchTitle, _sClassIDList,ClassID, IsChecked, IsTop, IsHot, IsCommend, _orderOption);
            // AddQuery runs before the filters below, each of which appends an '&name=value' pair
            // to sLinkPath.
            AddQuery();
            // The search type only goes into the link when it differs from Title, the default.
            if (SearchTitle.ToString() != DAL.Article.JcArticleRSet.SearchOptions.Title.ToString())
                sLinkPath = sLinkPath + "&SearchType=" + SearchTitle.ToString();
            // The keyword is URL-encoded with the request's content encoding, or UTF-8 when there
            // is no current request, so the link reads back through the Keyword property.
            if (Keyword.Length > 0)
                sLinkPath = sLinkPath + "&keyword=" + HttpUtility.UrlEncode(Keyword, HttpContext.Current != null ? HttpContext.Current.Request.ContentEncoding : Encoding.UTF8);
            if (IsTop != -1)
                sLinkPath = sLinkPath + "&isTop=" + IsTop.ToString();
            if (IsCommend != -1)
                sLinkPath = sLinkPath + "&isCommend=" + IsCommend.ToString();
            if (IsHot != -1)
                sLinkPath = sLinkPath + "&isHot=" + IsHot.ToString();
            if (ClassID != -1)
                sLinkPath = sLinkPath + "&ClassID=" + ClassID.ToString();
            // The first character is dropped and replaced by '?': '&isTop=1&ClassID=3' becomes
            // '?isTop=1&ClassID=3'; with nothing appended the link is just '?'.
            if (sLinkPath.Length > 0)
                sLinkPath = "?" + sLinkPath.Substring(1, sLinkPath.Length - 1);
            else
                sLinkPath = "?";

            // Page count and the data table drive the base list rendering; 显示数量 gets the row count
            // of the returned table.
            iPageCount = rs.PageCount;
            _dtDataSource = rs.DataTable;

            htListGlobalTag.Add("显示数量", rs.DataTable.Rows.Count);
        }
        /// <summary>
        /// 初始化标签列表
        /// </summary>
        protected override void InitTagList(DataRow row)
        {
            // Called with one result row; every tag is added with Add, so each key must not
            // already be in htCommonTags except Hot图标, which is overwritten below.
            htCommonTags.Add("文章ID", row["ID"]);
            // Highlighting applies only when the parsed search type has value 0 and a keyword is
            // given; every other case renders the same styled spans without it.
            if ((int)DAL.Article.JcArticleRSet.GetSearchType(SearchType) == 0)
            {
                if (Keyword.Length > 0)
                {
                    // String.Replace is case-sensitive and ordinal, so only exact occurrences of
                    // Keyword are wrapped in a keyword span; the rest of the title is inserted as
                    // stored.
                    htCommonTags.Add("短标题", "<span style=\"font-family:" + Convert.ToString(row["TitleFontFace"]) + ";color:" + Convert.ToString(row["TitleColor"]) + ";\">" + Convert.ToString(row["ShortTitle"]).Replace(Keyword, "<span class=\"keyword\">" + HttpUtility.HtmlEncode(Keyword) + "</span>") + "</span>");
                    htCommonTags.Add("完整标题", "<span style=\"font-family:" + Convert.ToString(row["TitleFontFace"]) + ";color:" + Convert.ToString(row["TitleColor"]) + ";\">" + Convert.ToString(row["Title"]).Replace(Keyword, "<span class=\"keyword\">" + HttpUtility.HtmlEncode(Keyword) + "</span>") + "</span>");
                }
                else
                {
                    htCommonTags.Add("短标题", "<span style=\"font-family:" + Convert.ToString(row["TitleFontFace"]) + ";color:" + Convert.ToString(row["TitleColor"]) + ";\">" + Convert.ToString(row["ShortTitle"]) + "</span>");
                    htCommonTags.Add("完整标题", "<span style=\"font-family:" + Convert.ToString(row["TitleFontFace"]) + ";color:" + Convert.ToString(row["TitleColor"]) + ";\">" + Convert.ToString(row["Title"]) + "</span>");
                }
            }
            else
            {
                htCommonTags.Add("短标题", "<span style=\"font-family:" + Convert.ToString(row["TitleFontFace"]) + ";color:" + Convert.ToString(row["TitleColor"]) + ";\">" + Convert.ToString(row["ShortTitle"]) + "</span>");
                htCommonTags.Add("完整标题", "<span style=\"font-family:" + Convert.ToString(row["TitleFontFace"]) + ";color:" + Convert.ToString(row["TitleColor"]) + ";\">" + Convert.ToString(row["Title"]) + "</span>");
            }

            htCommonTags.Add("标题色", row["TitleColor"]);
            htCommonTags.Add("副标题", row["SecondTitle"]);
            htCommonTags.Add("类别ID", row["ClassID"]);
            htCommonTags.Add("类别名字", row["ClassName"]);
            htCommonTags.Add("关键字", row["Keywords"]);
            htCommonTags.Add("文章作者", row["Author"]);
            htCommonTags.Add("文章来源", row["ComeFrom"]);
            htCommonTags.Add("浏览次数", row["Hits"]);
            // Convert.ToString gives an empty string for DBNull, so a missing or empty MiniPicture
            // falls back to the site's NonePicture.
            htCommonTags.Add("缩略图", Convert.ToString(row["MiniPicture"]).Length > 0 ? Convert.ToString(row["MiniPicture"]) : JcGlobalMessage.GetMessage().NonePicture);
            htCommonTags.Add("文章简介", row["Description"]);
            htCommonTags.Add("短标题小类", row["ShortType"]);
            // ArticleRank 3 gives RankHtml three times; a rank of 0 or less gives an empty string.
            htCommonTags.Add("文章星级", GetRankHtml(Convert.ToInt32(row["ArticleRank"])));
            htCommonTags.Add("是否审核", Convert.ToInt32(row["isChecked"]) == 1 ? "<span class=\"icoChecked\">已审核</span>" : "<span class=\"icoNoChecked\">未审核</span>");

            // The Top, Commend and Hot icon tags are set for every row, as markup when the flag is
            // 1 and as an empty string otherwise, so templates can place them unconditionally.
            htCommonTags.Add("Top图标", Convert.ToInt32(row["isTop"]) == 1 ? "<img src=\"" + _sTopIcoPath + "\" alt=\"置顶\" class=\"JustIcon\" />" : "");
            htCommonTags.Add("Commend图标", Convert.ToInt32(row["isCommend"]) == 1 ? "<img src=\"" + _sCommendIcoPath + "\" alt=\"推荐\" class=\"JustIcon\" />" : "");
            htCommonTags.Add("Hot图标", Convert.ToInt32(row["isHot"]) == 1 ? "<img src=\"" + _sHotIcoPath + "\" alt=\"热门\" class=\"JustIcon\" />" : "");

            // An article added at 10:00 with the default 12-hour span shows New until 22:00;
            // outside that window the New图标 tag is absent rather than empty.
            if (Convert.ToDateTime(row["AddTime"]).AddHours(_NewHourSpan) > System.DateTime.Now)
            {
                htCommonTags.Add("New图标", "<img src=\"" + _sNewIcoPath + "\" alt=\"新\" class=\"JustIcon\" />");
            }

            //依据视图次数
            if (Convert.ToInt32(row["Hits"]) > _HotHitsSpan)
            {
                // With the default threshold of 500, a row with 501 hits gets the Hot icon even
                // when isHot is 0, replacing the entry added above; exactly 500 hits does not.
                if (htCommonTags.Contains("Hot图标"))
                {
                    htCommonTags["Hot图标"] = "<img src=\"" + _sHotIcoPath + "\" alt=\"热门\" class=\"JustIcon\" />";
                }
                else
                {
                    htCommonTags.Add("Hot图标", "<img src=\"" + _sHotIcoPath + "\" alt=\"热门\" class=\"JustIcon\" />");
                }
            }
            htCommonTags.Add("添加时间", row["Addtime"]);
            htCommonTags.Add("责任编辑", row["Adder"]);

            //转发外网的文章连接直接使用HTML路径
            if (Convert.ToInt32(row["isExternal"]) == 1)
            {
                // Articles forwarded from outside link straight to their stored HtmlPath.
                htCommonTags.Add("文章链接", Convert.ToString(row["HtmlPath"]));
            }
            else
            {
                if (IsMakeHtml)
                {
                    // Static generation uses the channel's static view path, which also depends on
                    // the add time; live rendering uses the dynamic path with 0 as its first
                    // argument.
                    htCommonTags.Add("文章链接", Html.JcChannelHtmlBase.GetChannelViewPath(Convert.ToInt32(row["ChannelID"]), Convert.ToInt32(row["ID"]), Convert.ToDateTime(row["Addtime"])));
                }
                else
                {
                    htCommonTags.Add("文章链接", JcChannelProvider.Current.GetChannelDynamicViewPath(0, Convert.ToInt32(row["ChannelID"]), Convert.ToInt32(row["ID"])));
                }
            }
        }

        /// <summary>
        /// Concatenates RankHtml iMax times; the loop body never runs for zero or negative values.
        /// </summary>
        private string GetRankHtml(int iMax)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < iMax; i++)
            {
                sb.Append(RankHtml);
            }
            return sb.ToString();
        }
    }
}

namespace Just.CmsKenel.DAL.Member
{
    /// <summary>
    /// 暂时不用的家庭会员信息
    /// </summary>
    public class JcMemberFamilyRecord : JcRecord
    {
        /// <summary>
        /// Binds the record to table JT_MemberFamily and the given key value; loading and saving
        /// are left to JcRecord.
        /// </summary>
        public JcMemberFamilyRecord(int iID)
        {
            JTableName = "JT_MemberFamily";
            JKeyValue = iID;
        }
    }
}

namespace Just.CmsKenel.WebControls
{
    /// <summary>
    /// 自定义订单【每一个实例只能是一种类别，不要同时显示不同类别的订单】
    /// </summary>
    [ToolboxData("<{0}:JcCustomOrderInfo runat=server></{0}:JcCustomOrderInfo>")]
    public class JcCustomOrderInfo : JcCmsControlBase
    {
        /// <summary>
        /// Order key; the OrderID getter reads it through GetRequestString with request key
        /// OrderID.
        /// </summary>
        private String sOrderID = "";
        /// <summary>
        /// Overwritten in InitTagList with the loaded record's OrderType, which then selects the
        /// field config file.
        /// </summary>
        private String sOrderType = "";


        public JcCustomOrderInfo()
        {
            // Selects the CustomOrderInfo template.
            TemplateName = "CustomOrderInfo";
        }
        #region 自定义属性
        public String OrderID
        {
            get
            { return GetRequestString("OrderID", sOrderID); }
            set
            { sOrderID = value; }
        }

        /// <summary>
        /// 设置订单类型
        /// </summary>
        [
            Category("Appearance"),
            Description("设置订单类型")
        ]
        public string OrderType
        {
            get
            { return sOrderType; }
            set
            { sOrderType = value; }
        }
        #endregion

        #region 继承虚方法
        protected override void InitTagList()
        {
            sTemplate = TemplateHtml;
            // Loads one order by OrderID; if no row is found, no tags are added at all, not even
            // those from base.InitTagList.
            JcCustomOrderRecord orderInfo = new JcCustomOrderRecord(OrderID);
            orderInfo.FillTable();
            if (!orderInfo.EOF)
            {
                base.InitTagList();
                htCommonTags.Add("姓名", orderInfo["OrderUser"]);
                htCommonTags.Add("联系电话", orderInfo["LinkPhone"]);
                htCommonTags.Add("手机号码", orderInfo["LinkMobile"]);
                htCommonTags.Add("电子邮件", orderInfo["Email"]);
                htCommonTags.Add("QQ或MSN", orderInfo["QQ"]);

                // The stored type names the config file ~/Config/CustomOrder/<type>.config, mapped
                // to a physical path.
                sOrderType = orderInfo["OrderType"].ToString();
                String sFieldKeys=orderInfo["CustomFieldKeys"].ToString();
                String sFieldValues=orderInfo["CustomFieldValues"].ToString();
                // Keys and values are split on the literal delimiter ###JUST###, and position i in
                // one list pairs with position i in the other.
                string[] sKeys=System.Text.RegularExpressions.Regex.Split(sFieldKeys, "###JUST###", System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Compiled);
                string[] sValues = System.Text.RegularExpressions.Regex.Split(sFieldValues, "###JUST###", System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Compiled);
                Dictionary<String, String> mapFormTag = new Dictionary<string, string>();
                XmlDocument doc = new XmlDocument();
                // With a null XmlResolver the document loads without resolving external resources.
                doc.XmlResolver = null;
                doc.Load(HttpContext.Current.Server.MapPath("~/Config/CustomOrder/" + sOrderType + ".config"));
                XmlNodeList nodes = doc.GetElementsByTagName("Field");
                // Each Field element maps a form name (FormName) to a template tag name (TagName);
                // a repeated FormName makes Dictionary.Add throw.
                foreach (XmlNode node in nodes)
                {
                    mapFormTag.Add(node.Attributes["FormName"].Value, node.Attributes["TagName"].Value);
                }
                // The last split piece is skipped: 'a###JUST###b###JUST###' splits into 'a', 'b'
                // and '', giving two tags; a key missing from the config throws
                // KeyNotFoundException, and fewer values than keys throws
                // IndexOutOfRangeException.
                for (int i = 0; i < sKeys.Length-1; i++)
                {
                    htCommonTags.Add(mapFormTag[sKeys[i]], sValues[i]);
                }
            }
        }
        public override string GetRenderHtml()
        {
            // Rendering goes through GetCacheHtml with GetSingleHtml as the producer and OrderID
            // as the only extra value.
            return GetCacheHtml(GetSingleHtml,OrderID);
        }
        #endregion
    }
}
