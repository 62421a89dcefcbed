/*
 * Renders a paged list of software entries from the SoftList template. InitRecordSet queries
 * JcSoftRSet with the channel, keyword, class and flag filters, builds the query string used for
 * paging links and hands the rows to the base list. InitTagList(row) then fills the per-row tags,
 * including title highlighting, rank stars, status icons and the view link. Several filters read
 * the request first and fall back to configured values, and GetRenderHtml caches output except
 * when generating static HTML.
 */
namespace Just.CmsKenel.WebControls
{
	using System;
	using System.Data;
	using System.Text; 
	using System.ComponentModel; 
	using System.Web;
	using Just.CmsKenel.DAL.Soft;
	using Just.CmsKenel.Model;

	/// <summary>
	/// 软件模块列表控件
	/// </summary>
	[System.Web.UI.ToolboxData("<{0}:JcSoftList runat=server></{0}:JcSoftList>")]
	public class JcSoftList : JcCmsListBase
	{
		JcSoftRSet.OrderOptions _orderOption = JcSoftRSet.OrderOptions.AddTimeDesc;
		/// <summary>
		/// -1 means no filter for class, top, commend and hot, and only filters that differ from -1
		/// are added to the paging link.
		/// </summary>
		int _iChannelID = -1;
		int _iClassID = -1;
		string _sClassIDList="";
		/// <summary>
		/// Unlike the other flags, this one defaults to 1 and is not read from the request.
		/// </summary>
		int _isChecked = 1;
		int _isTop = -1;
		int _isCommend = -1;
		int _isHot = -1;
		string _sKeyword="";
		string _sSearchType="Title";
		string _sRankHtml="★";
		string _sSoftViewPath=JcGlobalMessage.GetMessage().RootPath +"SoftView/";
		/// <summary>
		/// Hours after AddTime during which the New icon is shown.
		/// </summary>
		int _NewHourSpan=12;
		string _sNewIcoPath=JcGlobalMessage.GetMessage().RootPath + "skin/just/icon/new.gif";
		string _sHotIcoPath=JcGlobalMessage.GetMessage().RootPath + "skin/just/icon/hot.gif";
		string _sTopIcoPath=JcGlobalMessage.GetMessage().RootPath + "skin/just/icon/top.gif";
		string _sCommendIcoPath= JcGlobalMessage.GetMessage().RootPath + "skin/just/icon/commend.gif";
		/// <summary>
		/// Downloads above this count force the Hot icon.
		/// </summary>
		int _HotHitsSpan=500;

		/// <summary>
		/// 创建一个软件模块列表对象
		/// </summary>
		public JcSoftList()
		{
			TemplateName="SoftList";
		}

		/// <summary>
		/// 获取模块渲染Html
		/// </summary>
		/// <returns>控件输出</returns>
		public override string GetRenderHtml()
		{
			// Static generation bypasses the cache. Otherwise the cache key includes the page and
			// every request-driven filter, so each combination is cached separately.
			if (this.IsMakeHtml)
			{
				return GetListHtml();
			}
			else
			{
				return GetCacheHtml(new OnRenderHtml(this.GetListHtml),this.CurrPage.ToString(),this.ClassID.ToString(),this.IsChecked.ToString(),this.IsCommend.ToString(),this.IsHot.ToString(),this.IsTop.ToString(),this.Keyword.ToString(),this.SearchType);
			}
		}

		/// <summary>
		/// 初始化记录集
		/// </summary>
		protected override void InitRecordSet()
		{
			JcSoftRSet.SearchOptions option =JcSoftRSet.SearchOptions.Title;
			StringBuilder sb = new StringBuilder();
			sTemplate= TemplateHtml;

			JcSoftRSet record = new JcSoftRSet();
			option = JcSoftRSet.GetSearchType(this.SearchType);
			record.Page = this.CurrPage;
			// One page holds Rows x Cols entries, and TopSum is set to the same count; for
			// example, 3 rows and 4 columns give 12 per page.
			record.PageSize = this.Rows * this.Cols;
			record.TopSum = this.Rows * this.Cols;
			record.AllowPaging = this.AllowPaging;
			record.SearchSoft(this.ChannelID,this.Keyword,option,this._sClassIDList,this.ClassID,this.IsChecked,this.IsTop,this.IsHot,this.IsCommend,_orderOption);

			//创建关联路径
			this.AddQuery();
			// Title search is the default, so SearchType is added to the link only when it
			// differs.
			if(option != JcSoftRSet.SearchOptions.Title)
				this.sLinkPath +="&SearchType=" + option.ToString();
			// The keyword is URL-encoded with the request's encoding, or with UTF-8 when there is
			// no HttpContext.
			if(this.Keyword.Length > 0)
				this.sLinkPath +="&keyword=" + HttpUtility.UrlEncode(this.Keyword,this.Context!=null?this.Context.Request.ContentEncoding:Encoding.UTF8);
			if(this.IsTop != -1)
				this.sLinkPath += "&isTop=" +this.IsTop.ToString();
			if(this.IsCommend != -1)
				this.sLinkPath += "&isCommend=" + this.IsCommend.ToString();
			if(this.IsHot != -1)
				this.sLinkPath +="&isHot=" + this.IsHot.ToString();
			if( this.ClassID!=-1 )
				this.sLinkPath +="&ClassID=" + this.ClassID.ToString();
			// Each part is appended with a leading &, so the first character is swapped for ?; for
			// example &isTop=1&ClassID=5 becomes ?isTop=1&ClassID=5, and an empty link becomes a
			// bare ?.
			if(this.sLinkPath.Length >0)
				this.sLinkPath = "?" + this.sLinkPath.Substring(1,this.sLinkPath.Length -1);
			else
				this.sLinkPath+="?";

			this.iPageCount = record.PageCount;
			this._dtDataSource = record.DataTable;
			// The count is of the rows returned in record.DataTable.
			htListGlobalTag.Add("显示数量",record.DataTable.Rows.Count);
		}

		/// <summary>
		/// 初始化单行记录绑定
		/// </summary>
		/// <param name="row">数据行</param>
		protected override void InitTagList(DataRow row)
		{
			//数据
			//基本信息
			this.htCommonTags.Add("软件ID",row["ID"]);
			// With a title search and a non-empty keyword, each case-sensitive occurrence of the
			// keyword in the title is wrapped in a span with class keyword. The whole title is
			// styled with the row's font face and color.
			this.htCommonTags.Add("标题色",row["TitleColor"]);

			//调试标题，添加关键字的span
            if (JcSoftRSet.GetSearchType(this.SearchType) == JcSoftRSet.SearchOptions.Title && this.Keyword.Length > 0)
			this.htCommonTags.Add("软件标题","<span style=\"font-family:" + Convert.ToString(row["TitleFontFace"]) + ";color:" + Convert.ToString(row["TitleColor"]) + ";\">" + Convert.ToString(row["Title"]).Replace(this.Keyword,"<span class=\"keyword\">"+HttpUtility.HtmlEncode(this.Keyword)+"</span>") + "</span>");
			else
				this.htCommonTags.Add("软件标题","<span style=\"font-family:" + Convert.ToString(row["TitleFontFace"]) + ";color:" + Convert.ToString(row["TitleColor"]) + ";\">" + Convert.ToString(row["Title"]) + "</span>");

			//其他属性
			this.htCommonTags.Add("类别ID",row["ClassID"]);
			this.htCommonTags.Add("类别名字",row["ClassName"]);
			this.htCommonTags.Add("关键字",row["Keywords"]);
			this.htCommonTags.Add("软件作者",row["Author"]);
			this.htCommonTags.Add("软件来源",row["ComeFrom"]);
			this.htCommonTags.Add("软件类型",row["SoftType"]);
			this.htCommonTags.Add("授权方式",row["CopyrightType"]);
			this.htCommonTags.Add("软件大小",row["SoftSize"]);
			this.htCommonTags.Add("软件语言",row["SoftLanguage"]);
			this.htCommonTags.Add("演示地址",row["DemoUrl"]);
			this.htCommonTags.Add("运行平台",row["OperatingSystem"]);
			this.htCommonTags.Add("解压密码",row["DecompressPassword"]);
			this.htCommonTags.Add("浏览次数",row["Hits"]);
			this.htCommonTags.Add("下载次数",row["DownTimes"]);
			// An empty MiniPicture falls back to the site's NonePicture.
			this.htCommonTags.Add("缩略图",Convert.ToString(row["MiniPicture"]).Length >0?Convert.ToString(row["MiniPicture"]):JcGlobalMessage.GetMessage().NonePicture);
			this.htCommonTags.Add("软件简介",row["Description"]);
			// SoftRank sets how many times RankHtml is repeated.
			this.htCommonTags.Add("软件星级",this.GetRankHtml(Convert.ToInt32(row["SoftRank"])));
			this.htCommonTags.Add("是否审核",Convert.ToInt32(row["isChecked"]) ==1?"<span class=\"icoChecked\">已审核</span>":"<span class=\"icoNoChecked\">未审核</span>");
			this.htCommonTags.Add("添加时间",row["Addtime"]);
			this.htCommonTags.Add("责任编辑",row["Adder"]);

			//图标相关标签
			this.htCommonTags.Add("Top图标",Convert.ToInt32(row["isTop"]) ==1?"<img src=\"" + this._sTopIcoPath + "\" alt=\"置顶\" class=\"JustIcon\" />":"");
			this.htCommonTags.Add("Commend图标",Convert.ToInt32(row["isCommend"]) ==1?"<img src=\"" + this._sCommendIcoPath + "\" alt=\"推荐\" class=\"JustIcon\" />":"");
			this.htCommonTags.Add("Hot图标",Convert.ToInt32(row["isHot"]) ==1?"<img src=\"" + this._sHotIcoPath + "\" alt=\"热门\" class=\"JustIcon\" />":"");
			// The New icon appears while AddTime plus NewHourSpan hours lies in the future; with
			// 12 hours, an entry added at 08:00 shows it until 20:00. Otherwise this tag is not
			// added at all.
			if (Convert.ToDateTime(row["AddTime"]).AddHours(this._NewHourSpan) > DateTime.Now)
			{
				this.htCommonTags.Add("New图标","<img src=\"" + this._sNewIcoPath + "\" alt=\"新\" class=\"JustIcon\" />"); 
			}
			//自动设置热门
			if ( Convert.ToInt32(row["DownTimes"])> this._HotHitsSpan)
			{
				// The Hot tag was added above, so this overwrite shows the icon even when isHot is
				// 0. With the default 500, an entry with 501 downloads gets the icon and one with
				// 500 does not.
				if (this.htCommonTags.Contains("Hot图标"))
					this.htCommonTags["Hot图标"] = "<img src=\"" + this._sHotIcoPath + "\" alt=\"热门\" class=\"JustIcon\" />";
				else
					this.htCommonTags.Add("Hot图标","<img src=\"" + this._sHotIcoPath + "\" alt=\"热门\" class=\"JustIcon\" />");
			}

			//链接
			if(Convert.ToInt32(row["isExternal"])==1)
				this.htCommonTags.Add("软件链接",Convert.ToString(row["HtmlPath"]));
			else
			{
				// Internal entries link to the generated static page, built from channel, ID and
				// AddTime, when making HTML, and to the channel provider's dynamic view path
				// otherwise. External entries use HtmlPath as given.
				if(this.IsMakeHtml)
					this.htCommonTags.Add("软件链接",Just.CmsKenel.Html.JcChannelHtmlBase.GetChannelViewPath(Convert.ToInt32(row["ChannelID"]),Convert.ToInt32(row["ID"]),Convert.ToDateTime(row["Addtime"])));
				else
				{
					this.htCommonTags.Add("软件链接",JcChannelProvider.Current.GetChannelDynamicViewPath(1, Convert.ToInt32(row["ChannelID"]), Convert.ToInt32(row["ID"])));
				}
			}
		}

		/// <summary>
		/// 获取排位的HTML代码
		/// </summary>
		/// <param name="iMax">当前排位星数</param>
		/// <returns>排位Html</returns>
		private string GetRankHtml(int iMax)
		{
			StringBuilder sbRankHtml = new StringBuilder();

			// Zero or negative ranks give an empty string; for example, 3 with the default
			// RankHtml gives ★★★.
			for(int i=0; i < iMax; i++)
			{
				sbRankHtml.Append(this.RankHtml); 
			}
			return sbRankHtml.ToString();
		}

		#region 属性

        /// <summary>
        /// 获取或设置软件类别ID
        /// </summary>
        [Description("获取或设置软件类别")]
        [Category("Appearance")]
        public int ClassID
		{
			get
			{
				// The value is read through GetRequestInt with the configured value as the
				// fallback; IsTop, IsCommend, IsHot, SearchType and Keyword read the request the
				// same way.
				return GetRequestInt("ClassID",this._iClassID);
			}
			set{ this._iClassID = value;}
		}

		/// <summary>
		/// 设置栏目ID类表
		/// </summary>
		[Category("Appearance"),Description("设置软件列表所属类别,可以是多个,用,间隔")]
		public string ClassIDList
		{
			set{this._sClassIDList = value;}
		}
		
		/// <summary>
		/// 获取或设置软件是否审核
		/// </summary>
		[Description("获取或设置软件是否审核")]
		[Category("Appearance")]
		public int IsChecked
		{
			get{ return this._isChecked;}
			set{ this._isChecked = value;}
		}

        /// <summary>
        /// 获取或设置软件是否置顶
        /// </summary>
        [Category("Appearance"), Description("获取或设置软件是否置顶")]
        public int IsTop
        {
            get { return GetRequestInt("isTop",this._isTop); }
            set { this._isTop = value; }
        }

        /// <summary>
        /// 获取或设置软件是否推荐
        /// </summary>
        [Category("Appearance"), Description("获取或设置软件是否推荐")]
		public int IsCommend
		{
			get{ return GetRequestInt("isCommend",this._isCommend);}
			set{ this._isCommend = value;}
		}

        /// <summary>
        /// 获取或设置软件是否热门
        /// </summary>
        [Category("Appearance"), Description("获取或设置软件是否热门")]
        public int IsHot
        {
            get { return GetRequestInt("isHot", this._isHot); }
            set { this._isHot = value; }
        }

        /// <summary>
        /// 获取或设置软件搜索类型
        /// </summary>
        [Description("获取或设置软件搜索类型")]
        [Category("Appearance")]
        public string SearchType
		{
			get{ return GetRequestString("SearchType",this._sSearchType);}
			set{ this._sSearchType = value;}
		}

        /// <summary>
        /// 获取或设置软件搜索关键字
        /// </summary>
        [Category("Appearance"), Description("获取或设置软件搜索关键字")]
        public string Keyword
        {
            get { return GetRequestString("Keyword", this._sKeyword); }
            set { this._sKeyword = value; }
        }

		/// <summary>
		/// 获取或设置软件浏览页路径
		/// </summary>
		[Category("Appearance"),Description("获取或设置软件浏览页路径")]
		public string SoftViewPath
		{
			get{ return this._sSoftViewPath;}
			set{ this._sSoftViewPath = value;}
		}

		/// <summary>
		/// 获取排位的循环HTML代码
		/// </summary>
		[Category("Appearance"),Description("获取或设置软件星级的循环HTML")]
		public string RankHtml
		{
			// Escaped angle brackets are turned back into markup, so the star HTML can be given in
			// an encoded attribute value.
			get{return this._sRankHtml.Replace("&lt;","<").Replace("&gt;",">");}
			set{this._sRankHtml=value;}
		}

        /// <summary>
        /// 设置排序方式
        /// </summary>
        [Description("设置排序方式")]
        [Category("Appearance")]
        public JcSoftRSet.OrderOptions OrderType
		{
			// OrderType, NewHourSpan, the icon paths and HotHitsSpan are write-only and are read
			// only by the list code above.
			set{this._orderOption = value;}
		}

		/// <summary>
		/// 设置软件多少小时内添加的有new图标
		/// </summary>
		/// <value>开始显示的小时数</value>
		[Category("Appearance"),Description("设置文章多少小时内添加的有New图标")]
		public int NewHourSpan
		{
			set{this._NewHourSpan = value;}
		}

        /// <summary>
        /// 设置新发布软件图标地址
        /// </summary>
        [Description("设置New图标路径")]
        [Category("Appearance")]
        public string NewIcoPath
		{
			set{this._sNewIcoPath = value;}
		}

		/// <summary>
		/// 设置热门软件图标地址
		/// </summary>
		[Category("Appearance"),Description("设置Hot图标路径")]
		public string HotIcoPath
		{
			set{this._sHotIcoPath = value;}
		}

		/// <summary>
		/// 设置置顶软件图标地址
		/// </summary>
		[Description("设置Top图标路径"),Category("Appearance")]
		public string TopIcoPath
		{
			set{this._sTopIcoPath = value;}
		}

		/// <summary>
		/// 设置推荐的软件图标地址
		/// </summary>
		[Category("Appearance"),Description("设置Commend图标路径")]
		public string CommendIcoPath
		{
			set{this._sCommendIcoPath = value;}
		}

		/// <summary>
		/// 设置软件下载数达到该数 自动设置为热门
		/// </summary>
		[Description("设置热门图标所需下载数"),Category("Appearance")]
		public int HotHitsSpan
		{
			set{this._HotHitsSpan = value;}
		}
		#endregion
	}
}
