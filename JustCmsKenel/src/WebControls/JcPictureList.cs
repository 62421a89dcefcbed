/*
 * A web control that lists pictures in pages, built on JcCmsListBase. Its properties hold filters,
 * sort order and icon settings, and several getters read through GetRequestInt or GetRequestString
 * with a request key and the configured field. GetRenderHtml either calls GetListHtml directly
 * when IsMakeHtml is set, or passes it as a delegate to GetCacheHtml along with the current page
 * and filter values. InitRecordSet runs the picture search, stores the page count and data table,
 * and builds the query string used for paging links. InitTagList fills the tags for each row, and
 * its "完整图片" tag is a deferred delegate to GetOneImage, which reads the iRecordID field set by
 * InitTagList.
 */
using System;
using System.Data;
using System.Text;
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using Just.CmsKenel;
using Just.CmsKenel.DAL.Picture;
using Just.CmsKenel.TagsParser;
using Just.CmsKenel.DAL.Utility;
using Just.CmsKenel.Html;
using Just.CmsKenel.Model;

namespace Just.CmsKenel.WebControls
{
/// <summary>
/// Render a JcPictureList WebControl 
/// </summary>
/// <remarks> the exception in GetRenderHtml won't be catch ,developer will know what's error! </remarks>
[ToolboxData("<{0}:JcPictureList runat=server></{0}:JcPictureList>")]
public class JcPictureList : JcCmsListBase
{
	/// <summary>
	/// Default sort order; only the write-only OrderType property changes it, and it goes straight
	/// to SearchPicture.
	/// </summary>
	private JcPictureRSet.OrderOptions _orderOption=JcPictureRSet.OrderOptions.AddTimeDesc;
	private int _iChannelID=-1;
	/// <summary>
	/// -1 means unset: InitRecordSet leaves ClassID out of the paging link when it is -1.
	/// </summary>
	private int _iClassID=-1;
	/// <summary>
	/// Comma-separated class IDs passed as-is to SearchPicture; it has no request key and never
	/// appears in the paging link.
	/// </summary>
	private string _sClassIDList="";
	/// <summary>
	/// Unlike the other flags, IsChecked has no request key and is never added to the paging link.
	/// </summary>
	private int _isChecked=1;
	/// <summary>
	/// For IsTop, IsCommend and IsHot, -1 means unset, and the paging link carries the flag only
	/// when it differs from -1.
	/// </summary>
	private int _isTop=-1;
	private int _isCommend=-1;
	private int _isHot=-1;
	private string _sKeyword="";
	/// <summary>
	/// Mapped to a search enum by JcPictureRSet.GetSearchType; the paging link carries it only when
	/// that result is not Title.
	/// </summary>
	private string _sSearchType="Title";
	/// <summary>
	/// Format pattern with a {0} placeholder, prefixed by the site root path.
	/// </summary>
	private string _sPictureViewPath = JcGlobalMessage.GetMessage().RootPath + "PictureView/{0}.aspx";
	
	/// <summary>
	/// ID of the row most recently passed to InitTagList; GetOneImage reads it when the deferred
	/// tag is evaluated.
	/// </summary>
	private int iRecordID=-1;
	
	/// <summary>
	/// Hours after AddTime during which a row gets the New icon: added at 09:00 with 12 means the
	/// icon shows until 21:00.
	/// </summary>
	private int _NewHourSpan=12;
	private string _sNewIcoPath= JcGlobalMessage.GetMessage().RootPath + "skin/just/icon/new.gif";
	private string _sHotIcoPath= JcGlobalMessage.GetMessage().RootPath + "skin/just/icon/hot.gif";
	private string _sTopIcoPath= JcGlobalMessage.GetMessage().RootPath + "skin/just/icon/top.gif";
	private string _sCommendIcoPath = JcGlobalMessage.GetMessage().RootPath + "skin/just/icon/commend.gif";
	/// <summary>
	/// Hit count that must be strictly exceeded for the Hot icon: 500 hits does not qualify, 501
	/// does.
	/// </summary>
	private int _HotHitsSpan=500;
	/// <summary>
	/// 构造函数
	/// </summary>
	public JcPictureList()
	{
		this.TemplateName="PictureList";
		
	}
	/// <summary>
	/// 获取或设置图片类别
	/// </summary>
	/// <value>图片类别</value>
	[Description("获取或设置图片类别"),Category("Appearance")]
	public int ClassID
	{
		get
		{
			// Reads through GetRequestInt with key "ClassID", passing _iClassID as the default.
			return this.GetRequestInt("ClassID",this._iClassID);
		}
		set
		{
			this._iClassID=value;
		}
	}
	/// <summary>
	/// 设置图片列表所属类别,可以是多个,用,间隔
	/// </summary>
	/// <value>图片类别ID列表</value>
	[Description("设置图片列表所属类别,可以是多个,用,间隔"),Category("Appearance")]
	public string ClassIDList
	{
		set{this._sClassIDList=value;}
	}
	/// <summary>
	/// 获取或设置图片是否审核
	/// </summary>
	/// <value>图片是否审核</value>
	[Description("获取或设置图片是否审核"),Category("Appearance")]
	public int IsChecked
	{
		get{return this._isChecked;}
		set{this._isChecked=value;}
	}
	/// <summary>
	/// 获取或设置图片是否置顶
	/// </summary>
	/// <value>图片是否置顶</value>
	[Description("获取或设置图片是否置顶"),Category("Appearance")]
	public int IsTop
	{
		get
		{
			return this.GetRequestInt("isTop",this._isTop);
		}
		set
		{
			this._isTop=value;
		}
	}
	/// <summary>
	/// 获取或设置图片是否推荐
	/// </summary>
	/// <value>图片是否推荐</value>
	[Description("获取或设置图片是否推荐"),Category("Appearance")]
	public int IsCommend
	{
		get
		{
			return this.GetRequestInt("isCommend",this._isCommend);
		}
		set
		{
			this._isCommend=value;
		}
	}
	/// <summary>
	/// 获取或设置图片是否热门
	/// </summary>
	/// <value>图片是否热门</value>
	[Description("获取或设置图片是否热门"),Category("Appearance")]
	public int IsHot
	{
		get
		{
			return this.GetRequestInt("isHot",this._isHot);
		}
		set
		{
			this._isHot=value;
		}
	}
	/// <summary>
	/// 获取或设置图片搜索类型
	/// </summary>
	/// <value>图片搜索类型</value>
	[Description("获取或设置图片搜索类型"),Category("Appearance")]
	public string SearchType
	{
		set
		{
			this._sSearchType=value;
		}
		get
		{
			return this.GetRequestString("SearchType",this._sSearchType);
		}
	}
	/// <summary>
	/// 获取或设置图片搜索关键字
	/// </summary>
	/// <value>图片搜索关键字</value>
	[Description("获取或设置图片搜索关键字"),Category("Appearance")]
	public string Keyword
	{
		get
		{
			return this.GetRequestString("Keyword",this._sKeyword);
		}
		set
		{
			this._sKeyword=value;
		}
	}
	/// <summary>
	/// 获取或设置图片浏览页路径
	/// </summary>
	/// <value>图片浏览页路径</value>
	[Description("获取或设置图片浏览页路径"),Category("Appearance")]
	public string PictureViewPath
	{
		get
		{
			return this._sPictureViewPath;
		}
		set
		{
			this._sPictureViewPath=value;
		}
	}

	/// <summary>
	/// 设置排序方式
	/// </summary>
	[Description("设置排序方式"),Category("Appearance")]
	public JcPictureRSet.OrderOptions OrderType
	{
		set
		{
			this._orderOption=value;
		}
	}

	/// <summary>
	/// 设置文章多少小时内添加的有New图标
	/// </summary>
	[Description("设置文章多少小时内添加的有New图标"),Category("Appearance")]
	public int NewHourSpan
	{
		set
		{
			this._NewHourSpan=value;
		}
	}
	/// <summary>
	/// 设置New图标路径
	/// </summary>
	[Description("设置New图标路径"),Category("Appearance")]
	public string NewIcoPath
	{
		set
		{
			this._sNewIcoPath=value;
		}
	}

	/// <summary>
	/// 设置Hot图标路径
	/// </summary>
	[Description("设置Hot图标路径"),Category("Appearance")]
	public string HotIcoPath
	{
		set
		{
			this._sHotIcoPath=value;
		}
	}

	/// <summary>
	/// 设置Top图标路径
	/// </summary>
	[Description("设置Top图标路径"),Category("Appearance")]
	public string TopIcoPath
	{
		set
		{
			this._sTopIcoPath=value;
		}
	}
	
	/// <summary>
	/// 设置Commend图标路径
	/// </summary>
	[Description("设置Commend图标路径"),Category("Appearance")]
	public string CommendIcoPath
	{
		set
		{
			this._sCommendIcoPath=value;
		}
	}
	/// <summary>
	/// 设置热门图标所需点击数
	/// </summary>
	[Description("设置热门图标所需点击数"),Category("Appearance")]
	public int HotHitsSpan
	{
		set
		{
			this._HotHitsSpan=value;
		}
	}

	/// <summary>
	/// 展现HTML
	/// </summary>
	public override string GetRenderHtml()
	{
		if(this.IsMakeHtml)
		{
			// The generated-HTML path skips the cache, so the list is rebuilt on every call.
			return this.GetListHtml();
		}
		else
		{
			// The key values are read through the getters, so request-driven page, class, flags,
			// keyword and search type all take part in the cache call.
			return this.GetCacheHtml(new OnRenderHtml(this.GetListHtml),new string[]{
				this.CurrPage.ToString(),
				this.ClassID.ToString(),
				this.IsChecked.ToString(),
				this.IsCommend.ToString(),
				this.IsHot.ToString(),
				this.IsTop.ToString(),
				this.Keyword.ToString(),
				this.SearchType
				});
		}
	}

	/// <summary>
	/// 初始化控件数据源
	/// </summary>
	protected override void InitRecordSet()
	{
		JcPictureRSet.SearchOptions eSearchOption=JcPictureRSet.SearchOptions.Title;
		StringBuilder stb=new StringBuilder();

		this.sTemplate=this.TemplateHtml;
		JcPictureRSet ePictureSet=new JcPictureRSet();
		// The same enum drives both the search and the SearchType parameter of the paging link.
		eSearchOption=JcPictureRSet.GetSearchType(this.SearchType);

		ePictureSet.Page=this.CurrPage;
		// PageSize and TopSum are both Rows*Cols: 3 rows by 4 columns gives 12 pictures.
		ePictureSet.PageSize=this.Rows*this.Cols;
		ePictureSet.TopSum=this.Rows*this.Cols;
		ePictureSet.AllowPaging=this.AllowPaging;
		ePictureSet.SearchPicture(this.ChannelID,this.Keyword,eSearchOption,_sClassIDList,this.ClassID,this.IsChecked,this.IsTop,this.IsHot,this.IsCommend,this._orderOption);


		// Every parameter appended after AddQuery starts with "&", and the check below relies on
		// that.
		this.AddQuery();
		if(eSearchOption!=JcPictureRSet.SearchOptions.Title)
			this.sLinkPath+="&SearchType="+eSearchOption.ToString();

		if(this.Keyword.Length>0)
			this.sLinkPath+="&keyword="+HttpUtility.UrlEncode(this.Keyword,this.Context!=null?this.Context.Request.ContentEncoding:Encoding.UTF8);
		if(this.IsTop!=-1)
			this.sLinkPath+="&isTop="+this.IsTop.ToString();
		if(this.IsCommend!=-1)
			this.sLinkPath+="&isCommend="+this.IsCommend.ToString();
		if(this.IsHot!=-1)
			this.sLinkPath+="&isHot="+this.IsHot.ToString();
		if(this.ClassID!=-1)
			this.sLinkPath+="&ClassID="+this.ClassID.ToString();
		
		// Drops the first character and prefixes "?": "&isTop=1&ClassID=5" becomes
		// "?isTop=1&ClassID=5", and an empty path becomes just "?".
		if(this.sLinkPath.Length>0)
			this.sLinkPath="?"+this.sLinkPath.Substring(1,this.sLinkPath.Length-1);
		else
			this.sLinkPath="?";

		this.iPageCount=ePictureSet.PageCount;
		this._dtDataSource=ePictureSet.DataTable;

		// "显示数量" is the number of rows on the current page, not the total across all pages.
		this.htListGlobalTag.Add("显示数量",ePictureSet.DataTable.Rows.Count);
	}

	/// <summary>
	/// 初始化常用标签
	/// </summary>
	/// <param name="row"></param>
	protected override void InitTagList(DataRow row)
	{
		htCommonTags.Add("图片ID",row["ID"]);
		htCommonTags.Add("标题色",row["TitleColor"]);
		// Keyword highlighting applies only to a title search with a non-empty keyword;
		// string.Replace is ordinal and case-sensitive, so only exact matches get the keyword
		// span.
		if(JcPictureRSet.GetSearchType(this.SearchType)==JcPictureRSet.SearchOptions.Title&&this.Keyword.Length>0)
			htCommonTags.Add("图片标题","<span style=\"font-family:"+Convert.ToString(row["TitleFontFace"])+";color:"+Convert.ToString(row["TitleColor"])+";\">"+Convert.ToString(row["Title"]).Replace(this.Keyword,"<span class=\"keyword\">"+this.Keyword+"</span>")+"</span>");
		else
			htCommonTags.Add("图片标题","<span style=\"font-family:"+Convert.ToString(row["TitleFontFace"])+";color:"+Convert.ToString(row["TitleColor"])+";\">"+Convert.ToString(row["Title"])+"</span>");
		htCommonTags.Add("类别ID",row["ClassID"]);
		htCommonTags.Add("类别名字",row["ClassName"]);
		htCommonTags.Add("关键字",row["Keywords"]);
		htCommonTags.Add("图片作者",row["Author"]);
		htCommonTags.Add("图片来源",row["ComeFrom"]);
		htCommonTags.Add("浏览次数",row["Hits"]);
		// An empty MiniPicture falls back to the global NonePicture path.
		htCommonTags.Add("缩略图",Convert.ToString(row["MiniPicture"]).Length>0?Convert.ToString(row["MiniPicture"]):JcGlobalMessage.GetMessage().NonePicture);
		htCommonTags.Add("图片简介",row["Content"]);
		// Only a value of exactly 1 counts as checked; any other value shows the unchecked label.
		htCommonTags.Add("是否审核",Convert.ToInt32(row["isChecked"])==1?"<span class=\"icoChecked\">已审核</span>":"<span class=\"icoNoChecked\">未审核</span>");
		htCommonTags.Add("添加时间",row["Addtime"]);
		htCommonTags.Add("责任编辑",row["Adder"]);

		// Flag icons become empty strings when the flag is not 1, so the tag still exists and
		// renders as nothing.
		htCommonTags.Add("Top图标",Convert.ToInt32(row["isTop"])==1?"<img src=\""+this._sTopIcoPath+"\" alt=\"置顶\" class=\"JustIcon\" />":"");
		htCommonTags.Add("Commend图标",Convert.ToInt32(row["isCommend"])==1?"<img src=\""+this._sCommendIcoPath+"\" alt=\"推荐\" class=\"JustIcon\" />":"");
		htCommonTags.Add("Hot图标",Convert.ToInt32(row["isHot"])==1?"<img src=\""+this._sHotIcoPath+"\" alt=\"热门\" class=\"JustIcon\" />":"");
		// Unlike the flag icons, the New icon key is only added for recent rows and is absent
		// otherwise.
		if(Convert.ToDateTime(row["AddTime"]).AddHours(this._NewHourSpan)>DateTime.Now)
			htCommonTags.Add("New图标","<img src=\""+this._sNewIcoPath+"\" alt=\"新\" class=\"JustIcon\" />");
		// The Hot icon tag was always added above, possibly empty, so a high hit count overwrites
		// it with the icon even when isHot is not 1.
		if(Convert.ToInt32(row["Hits"])>this._HotHitsSpan)
		{
			if(htCommonTags.Contains("Hot图标"))
				htCommonTags["Hot图标"]="<img src=\""+this._sHotIcoPath+"\" alt=\"热门\" class=\"JustIcon\" />";
			else
				htCommonTags.Add("Hot图标","<img src=\""+this._sHotIcoPath+"\" alt=\"热门\" class=\"JustIcon\" />");
		}

		// External pictures link straight to HtmlPath; others get a static view path from channel,
		// ID and add time in HTML mode, or a dynamic path from the provider, called with a fixed
		// first argument of 2.
		if(Convert.ToInt32(row["isExternal"])==1)
		{
			htCommonTags.Add("图片链接",Convert.ToString(row["HtmlPath"]));
		}
		else
		{
			if(this.IsMakeHtml)
			{
				htCommonTags.Add("图片链接",JcChannelHtmlBase.GetChannelViewPath(Convert.ToInt32(row["ChannelID"]),Convert.ToInt32(row["ID"]),Convert.ToDateTime(row["Addtime"])));
			}
			else
			{
				htCommonTags.Add("图片链接",JcChannelProvider.Current.GetChannelDynamicViewPath(2, Convert.ToInt32(row["ChannelID"]), Convert.ToInt32(row["ID"])));
			}
		}
		// Set before registering the deferred tag, because GetOneImage reads the field when the
		// tag is evaluated, not when it is registered.
		this.iRecordID=Convert.ToInt32(row["ID"]);
		htDeferTags.Add("完整图片",new JcTagsModel.GetTagValue(this.GetOneImage));

	}

	/// <summary>
	/// 处理延时生成的标签
	/// </summary>
	private string GetOneImage()
	{
		// Returns the UrlPath of the first extent-URL row for _iChannelID and iRecordID, or
		// NonePicture when there is none.
		JcExtentUrlRSet eExtentSet=new JcExtentUrlRSet();
		
		eExtentSet.LoadWithChannel(this._iChannelID,this.iRecordID);
		if(eExtentSet.MoveNext())
		{
			return eExtentSet["UrlPath"].ToString();
		}
		else
			return JcGlobalMessage.GetMessage().NonePicture;
	}
}
}
