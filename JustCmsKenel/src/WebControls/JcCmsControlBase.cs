/*
 * Provides a base for CMS web controls that build their whole HTML output during OnInit and write
 * it unchanged in Render. A subclass implements GetRenderHtml, usually by passing a render
 * delegate to GetCacheHtml, which either calls it directly or hands it to the cache manager under
 * a key built from the page and control ids. The usual delegate, GetSingleHtml, calls the
 * overridable InitTagList, where subclasses fill sTemplate and add tags to htCommonTags and
 * htDeferTags, then passes those to the common tag parser. Helpers read request values, resolve
 * power, list and sub-template blocks, find the channel and write admin log rows.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using Just.CmsKenel;
using Just.CmsKenel.Cache;
using Just.CmsKenel.DAL.Member;
using Just.CmsKenel.TagsParser;
using Just.Security;
using Just.Web;
using Just.WebControls;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.XPath;
using System.Text;
using Just.DataBase;
using System.Text.RegularExpressions;

namespace Just.CmsKenel.WebControls
{
	/// <summary>
	/// 基础控件,这个控件主要是提供控件模板机制和缓存机制。
	/// </summary>
	[PersistChildren(false), ParseChildren(true, "TemplateHtml"), DefaultProperty("TemplateHtml")]
	public abstract class JcCmsControlBase : Just.WebControls.JcWebControlBase
	{
		/// <summary>
		/// Stays -1 until ChannelID is set; any value above -1 is returned by ChannelID without a
		/// lookup.
		/// </summary>
		private int iChannelID = -1;
		public enum CacheStatusOptions
		{
            /// <summary>
            /// 不启用缓存
            /// </summary>
			NoCache,
            /// <summary>
            /// 永久缓存
            /// </summary>
			Forever,
            /// <summary>
            /// 根据缓存刷新时间刷新缓存
            /// </summary>
			TimeSpan,
			/// <summary>
			/// Alias of NoCache; both switch caching off in GetCacheHtml.
			/// </summary>
			Off = NoCache
		}

		/// <summary>
		/// WriteLog的日志类型(JT_AdminLog.Status:3为异常)
		/// </summary>
		protected static class WarnLevel
		{
			public const int Exception = 3;
		}

		/// <summary>
		/// sTemplateName backs TemplateName; sTemplate is the working template text that subclasses
		/// assign in InitTagList and GetSingleHtml parses.
		/// </summary>
		protected string sTemplateName = "";
		protected string sTemplate = "";
		/// <summary>
		/// 设置模板名字
		/// </summary>
		[
		Description( "获取或设置模板名字" ),
		Category( "Data" )
		]
		public string TemplateName
		{
			get
			{
				return sTemplateName;
			}
			set
			{
				sTemplateName = value;
			}
		}

		public enum TemplateOptions
		{
            /// <summary>
            /// 自动
            /// </summary>
			Auto,
            /// <summary>
            /// 模板名字
            /// </summary>
			TemplateName,
            /// <summary>
            /// 模板内容
            /// </summary>
			TemplateHtml
		}
		/// <summary>
		/// Chooses where TemplateHtml gets its text; Auto prefers inline markup and falls back to
		/// the named template.
		/// </summary>
		protected	TemplateOptions	templateOption = TemplateOptions.Auto;
		private string sTemplateHtml = "";
		/// <summary>
		/// 获取或设置模板内容
		/// </summary>
		[
		Description( "获取或设置模板内容" ),
		Category( "Data" ),
		PersistenceMode( PersistenceMode.EncodedInnerDefaultProperty ),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
		NotifyParentProperty( true )
		]
		public string TemplateHtml
		{
			get
			{
				// The trim is written back to the field, so whitespace-only inline markup counts
				// as empty and, under Auto, the named template is loaded instead.
				sTemplateHtml = sTemplateHtml.Trim();
				if ( templateOption == TemplateOptions.Auto )
				{
					if ( sTemplateHtml.Length > 0 )
						return sTemplateHtml;
					else
						return JcTemplate.GetTemplate( TemplateName, SkinName );
				}
				else if ( templateOption == TemplateOptions.TemplateHtml )
				{
					return sTemplateHtml;
				}
				else
				{
					// TemplateName option: inline markup is ignored and the template is looked up
					// by TemplateName and SkinName.
					return JcTemplate.GetTemplate( TemplateName, SkinName );
				}
			}
			set
			{
				sTemplateHtml = value;
			}
		}
		/// <summary>
		/// 设置模板选项,默认为自动
		/// </summary>
		[
		Description( "设置模板选项,默认为自动" ),
		Category( "Data" )
		]
		public TemplateOptions TemplateOption
		{
			set
			{
				templateOption = value;
			}
		}

		/// <summary>
		/// Filled once in OnInit and written as is by Render.
		/// </summary>
		protected	string	sRenderHtml = "";
		
		/// <summary>
		/// 取得呈现HTML
		/// </summary>
		/// <returns></returns>
		public abstract string GetRenderHtml();

		/// <summary>
		/// 是否接收URL参数
		/// </summary>
		private	bool	enableRequestParam = true;
		/// <summary>
		/// 设置是否接收URL参数
		/// </summary>
		[
		Description( "设置是否接收URL参数" ),
		Category( "Data" )
		]
		public bool EnableRequestParam
		{
			set
			{
				enableRequestParam = value;
			}
		}

		private	bool	enableSubControl = false;
		/// <summary>
		/// 设置是否开启子控件解析
		/// </summary>
		[
		Description( "设置是否开启子控件解析" ),
		Category( "Data" )
		]
		public bool EnableSubControl
		{
			set
			{
				enableSubControl = value;
			}
		}

		private	bool	enableSubTag = false;
		public bool EnableSubTag
		{
			set
			{
				enableSubTag = value;
			}
		}

		protected string sNoneRecordMessage = "<div style=\"padding:5px;\">很抱歉,找不到列表记录</div>" ;
		public string NoneRecordMessage
		{
			set{sNoneRecordMessage = value;}
		}
		
		/// <summary>
		/// Output is built during Init, so only property values set before Init, such as those in
		/// the control's markup, affect it; values set later in the page lifecycle, for example in
		/// Page_Load, are not seen.
		/// </summary>
		protected override void OnInit(EventArgs e)
		{
			base.OnInit( e );
			sRenderHtml = GetRenderHtml();
		}

		/// <summary>
		/// 控件呈现方法
		/// </summary>
		/// <param name="output"></param>
		protected override void Render(HtmlTextWriter output)
		{
			output.Write( sRenderHtml );
		}

		protected CacheStatusOptions _CacheStatus = CacheStatusOptions.TimeSpan;
		/// <summary>
		/// 设置控件呈现内容的缓存时间
		/// </summary>
		[
		Description( "设置控件呈现内容的缓存时间" ),
		Category( "Data" )
		]
		public double CacheRefreshTimeSpan
		{
			set
			{
				_CacheRefreshTimeSpan = value;
			}
		}
		/// <summary>
		/// Read from the global settings when the control is constructed; the CacheRefreshTimeSpan
		/// setter overrides it for one control.
		/// </summary>
		protected double _CacheRefreshTimeSpan = JcGlobalMessage.GetMessage().CacheRefreshTimeSpan;
		/// <summary>
		/// 设置控件缓存刷新状态,默认为根据时间时隔来刷新
		/// </summary>
		[
		Description( "设置控件缓存刷新状态,默认为根据时间时隔来刷新" ),
		Category( "Data" )
		]
		public CacheStatusOptions CacheStatus
		{
			set
			{
				_CacheStatus = value;
			}
		}

		/// <summary>
		/// 如果页Page属性不存在则实时呈现
		/// </summary>
		/// <param name="GetHtml"></param>
		/// <returns></returns>
		protected virtual string GetCacheHtml(OnRenderHtml GetHtml)
		{
			// The key is the page's ToString text plus '_' plus UniqueID, so two instances on one
			// page get separate entries; without a Page nothing is cached.
			if ( Page != null )
			{
				string sCacheKey = Page.ToString() + "_" + this.UniqueID;
				return GetCacheHtml( sCacheKey, GetHtml );
			}
			else
				return GetHtml();
		}

		protected delegate string OnRenderHtml();
		/// <summary>
		/// Like the one-argument form but appends each extra value to the key, so output that
		/// depends on request values is cached per value; e.g. params "5" and "2" give page + "_" +
		/// UniqueID + "_5_2".
		/// </summary>
		protected virtual string GetCacheHtml(OnRenderHtml GetHtml, params string[] arrParam)
		{
			string sCacheKey = "";
			if ( Page != null )
			{
				sCacheKey = Page.ToString();
			}
			else
			{
				return GetHtml();
			}
			StringBuilder sbCacheKey = new StringBuilder(sCacheKey);
			sbCacheKey.Append("_");
			if(UniqueID != null)
				sbCacheKey.Append(UniqueID);
			for(int i = 0;i < arrParam.Length;i++)
			{
				sbCacheKey.Append("_");
				sbCacheKey.Append(arrParam[i]);
			}
			return GetCacheHtml( sbCacheKey.ToString(), GetHtml );
		}

		protected virtual string GetCacheHtml(string sCacheKey , OnRenderHtml GetHtml)
		{
		    
			 // The cast applies to the span before the multiply, so fractions are truncated: 2.5
			 // gives 2 * 60 = 120.
			 int currentSec=(int)_CacheRefreshTimeSpan*60;
			// Caching needs both this control's status and the global IsOpenCache switch;
			// otherwise the delegate runs on every call.
			if ( _CacheStatus != CacheStatusOptions.NoCache && JcGlobalMessage.GetMessage().IsOpenCache )
			{
				if ( _CacheStatus == CacheStatusOptions.Forever )
				{
					// Forever replaces the computed lifetime with a fixed, very large one.
					currentSec=1892160000;
				}

				// The raw key is Base64-encoded before it reaches the cache manager, which
				// receives the lifetime and the delegate as its refresh handler.
				sCacheKey = JcStringEncode.EncodeBase64( sCacheKey );
				return JcCacheFactory.CreateCacheManager().GetCacheContent( sCacheKey, currentSec, new JcCacheUnit.CacheContentRefreshHandler( GetHtml ) );
			}
			else
				return GetHtml();
		}

		public int ChannelID
		{
			get
			{
				// An explicitly set ID wins; the lookup below runs again on every get because its
				// result is not stored.
				if ( iChannelID > -1 ) return iChannelID;

				string sPath = Page.Request.Path;

				foreach ( Just.CmsKenel.Model.JcChannelInfo itmChannel in JcChannelProvider.Current.ChannelList )
				{
					// The first channel whose RootPath + Catalog + '/' prefixes the request path,
					// ignoring case, is taken; e.g. with RootPath '/' and Catalog 'news',
					// '/News/list.aspx' matches.
					if ( sPath.StartsWith( JcGlobalMessage.GetMessage().RootPath + itmChannel.Catalog + "/", StringComparison.CurrentCultureIgnoreCase ) )
						return itmChannel.ChannelID;
				}
				//不在频道目录下(如短地址的列表页)时,取请求中类别所属的频道
				int iClassID = GetRequestInt( "ClassID", 0 );
				// Falls back to the channel of the ClassID request value; a missing, zero,
				// non-numeric or unknown ClassID leaves the result at iChannelID, -1 by default.
				if ( iClassID > 0 )
				{
					JcClassRecord recClass = new JcClassRecord( iClassID );
					recClass.FillTable();
					if ( !recClass.EOF ) return Convert.ToInt32( recClass[ "ChannelID" ] );
				}
				return iChannelID;
			}
			set
			{
				iChannelID = value;
			}
		}

		/// <summary>
		/// Maps tag names to values for the tag parser; Hashtable.Add throws on a duplicate key, so
		/// a subclass cannot add a name the base already added.
		/// </summary>
		protected Hashtable htCommonTags = new Hashtable();
		/// <summary>
		/// Tags whose values come from a delegate instead of a stored value; here only the skin
		/// selector.
		/// </summary>
		protected Dictionary<string, JcTagsModel.GetTagValue> htDeferTags = new Dictionary<string, JcTagsModel.GetTagValue>();
		protected virtual void InitTagList()
		{
			JcGlobalMessage jcMessage = JcGlobalMessage.GetMessage();
			JcMemberLoginInfo loginInfo = JcMemberRecord.GetLoginInfo();

			string sSkinName = jcMessage.SkinName;
			// A non-empty MySkin cookie overrides the configured skin for the template path tag;
			// GetSkinSelect and GetCurrentArea apply the same rule.
			if ( JcWeb.GetCookies( "MySkin" ).Length > 0 )
			{
				sSkinName = JcWeb.GetCookies( "MySkin" );
			}

			// Clearing first lets InitTagList run more than once on one instance without
			// duplicate-key errors.
			htCommonTags.Clear();
			htCommonTags.Add( "网站名称", jcMessage.SiteTitle );
			htCommonTags.Add( "网站路径", jcMessage.RootPath );
			htCommonTags.Add( "模板位置", jcMessage.RootPath + "Template/" + sSkinName + "/" );
			htCommonTags.Add( "当前位置", loginInfo.CurrentAreaTitle );
			htCommonTags.Add( "网站地址", jcMessage.SiteUrl );
			htCommonTags.Add( "当前用户", loginInfo.MemberID );
			htCommonTags.Add( "当前用户金钱", loginInfo.Money );
			htCommonTags.Add( "当前用户积分", loginInfo.Cent );
			htCommonTags.Add( "当前用户部门", loginInfo.MemberGroupInfo.GroupName );
			
			//频道标签
			string sChannelUrl;
			foreach ( Just.CmsKenel.Model.JcChannelInfo itmChannel in JcChannelProvider.Current.ChannelList )
			{
                // Channels with IsCreateHtml equal to 1 link to the generated static index, others
                // to Index.aspx; e.g. RootPath '/', Catalog 'news' and extension 'html' give
                // '/news/Index.html'.
                sChannelUrl = (itmChannel.IsCreateHtml == 1) ? JcGlobalMessage.GetMessage().RootPath + itmChannel.Catalog + "/Index." + itmChannel.BuildRuleIndexExtend : JcGlobalMessage.GetMessage().RootPath + itmChannel.Catalog + "/Index.aspx";
				// Each channel adds two tags keyed by its ChannelID: the link URL and a ready
				// anchor showing its title.
				htCommonTags.Add( "频道" + itmChannel.ChannelID + "链接", sChannelUrl );
				htCommonTags.Add( "频道" + itmChannel.ChannelID, String.Format("<a href=\"{0}\">{1}</a>",sChannelUrl,itmChannel.Title) );
			}

			#region 延时呈现
			htDeferTags.Clear();
			htDeferTags.Add( "风格选择", new JcTagsModel.GetTagValue( GetSkinSelect ) );
			#endregion
		}

		public bool IsMakeHtml
		{
			get
			{
				// True only when the MakeHtml query value equals 'true' ignoring case; a missing
				// value or any other text gives false.
				if(Page.Request.QueryString["MakeHtml"] != null && Page.Request.QueryString["MakeHtml"].Equals("true",StringComparison.CurrentCultureIgnoreCase))
					return true ;
				else
					return false;
			}
		}

		protected virtual string GetSingleHtml()
		{
			string endHtml = "";
			// InitTagList must run before sTemplate is read, because subclasses assign the
			// template inside it.
			InitTagList();
			JcTagsModel tagsModel = new JcTagsModel();
			tagsModel.DeferTags = htDeferTags;
			tagsModel.Tags = htCommonTags;
			tagsModel.Template = sTemplate;
			tagsModel.TagPrevName = "JustTag";
			// With EnableSubTag the parser looks for the JustSubTag prefix instead of JustTag.
			if (enableSubTag)
				tagsModel.TagPrevName = "JustSubTag"; //子栏目内容模板
			JcCommonTagsParser sParser = new JcCommonTagsParser( tagsModel );//建立标签处理对象

			endHtml = sParser.ParseTag();
			if ( enableSubControl )
			{
				JcSubControlsParser sControlParser = new JcSubControlsParser();
				endHtml = sControlParser.ParseTag( endHtml );
			}

			return endHtml;

		}

		/// <summary>
		/// TemplateHtml uses this to pick the template's skin; unlike the skin tags it ignores the
		/// MySkin cookie, and it is null until set.
		/// </summary>
		public string SkinName
		{
			get { return sSkinName; }
			set { sSkinName = value; }
		}
		private string sSkinName;
		/// <summary>
		/// 风格选择
		/// </summary>
		/// <returns></returns>
		private string GetSkinSelect()
		{
			StringBuilder sb = new StringBuilder("<select");
			if( CssClass.Length>0 )
			{
				sb.Append( " class=" + CssClass );
			}
			
			// The current address gets '&MySkin=' or '?MySkin=' depending on whether the request
			// has a query; any MySkin pair already in it is removed first so the parameter is not
			// repeated, then the address is escaped for the single-quoted script string.
			if( Page.Request.Url.Query.Length > 0 )
			{
				sb.AppendFormat( " onchange=\"window.location.href='{0}&MySkin=' + this.options[this.selectedIndex].value\">", ScriptStringEncode( GetCurrentArea().Replace( "&MySkin=" + GetRequestString( "MySkin", "" ), "" ) ) );
			}
			else
			{
				sb.AppendFormat( " onchange=\"window.location.href='{0}?MySkin=' + this.options[this.selectedIndex].value\">", ScriptStringEncode( GetCurrentArea().Replace( "?MySkin=" + GetRequestString( "MySkin", "" ), "" ) ) );
			}

			// Each directory under Template/ is treated as a skin and must contain
			// SkinConfig.config; XmlReader.Create throws when that file is missing.
			string[] arrSkin = Directory.GetDirectories( Page.Server.MapPath( JcGlobalMessage.GetMessage().RootPath + "Template/" ) );
			
			string sSkinName = JcGlobalMessage.GetMessage().SkinName;
			if ( JcWeb.GetCookies( "MySkin" ).Length > 0 )
			{
				sSkinName = JcWeb.GetCookies( "MySkin" );
			}
			for(int i = 0;i < arrSkin.Length;i++)
			{
				XmlReaderSettings xsettings = new XmlReaderSettings();
				// DTDs are ignored and no resolver is set, so no external resources are loaded
				// while reading the file.
				xsettings.DtdProcessing = DtdProcessing.Ignore;
				xsettings.XmlResolver = null;
				XPathDocument xdoc;
				using (XmlReader xreader = XmlReader.Create(arrSkin[ i ] + "/SkinConfig.config", xsettings))
				{
					xdoc = new XPathDocument(xreader);
				}
				XPathNavigator xnav = xdoc.CreateNavigator();
				// The option value is the folder name, taken as the last segment after splitting
				// on backslash; the text is the Skin/SkinName node, empty if absent; the option is
				// selected when the folder name matches the current skin ignoring case.
				sb.AppendFormat("<option value=\"{0}\"{2}>{1}</option>",arrSkin[i].Split('\\')[arrSkin[i].Split('\\').Length-1],xnav.SelectSingleNode("Skin/SkinName"),(sSkinName.Equals(arrSkin[i].Split('\\')[arrSkin[i].Split('\\').Length-1],StringComparison.CurrentCultureIgnoreCase)  ? " selected" : ""));
			}

			sb.Append("</select>");
			return sb.ToString();
		}

		private static string ScriptStringEncode( string sValue )
		{
			StringBuilder sb = new StringBuilder( sValue.Length );
			foreach ( char c in sValue )
			{
				if ( c == '\'' || c == '"' || c == '\\' || c == '<' || c == '>' || c == '&' || c < ' ' || c == '\u2028' || c == '\u2029' )
					sb.AppendFormat( "\\u{0:x4}", (int)c );
				else
					sb.Append( c );
			}
			return sb.ToString();
		}

		protected string GetSubTemplate(string sFromHtml ,string sTagPreName)
		{
			// Returns the text between the first {JustSub:name} and the nearest following
			// {/JustSub:name}, ignoring case, or an empty string; the name enters the pattern
			// unescaped, so regex characters in it keep their regex meaning.
			Match match = Regex.Match( sFromHtml, "\\{JustSub:" + sTagPreName + "\\}([\\s\\S]*?)\\{/JustSub:" + sTagPreName + "\\}" ,RegexOptions.Compiled | RegexOptions.IgnoreCase);
			if ( match.Success )
			{
				return match.Groups[1].Value;
			}
			else
				return "";
		}

		protected string ReplaceSubTemplate(string sFromHtml ,string sSubHtml, string sTagPreName)
		{
			// Replaces every such block, markers included, with sSubHtml; '$' sequences in
			// sSubHtml are read as regex substitutions.
			return Regex.Replace( sFromHtml, "\\{JustSub:" + sTagPreName + "\\}([\\s\\S]*?)\\{/JustSub:" + sTagPreName + "\\}", sSubHtml, RegexOptions.Compiled | RegexOptions.IgnoreCase );
		}

		#region 格式化权限块标签
		protected virtual string FormatPowerTag( string sHtml )
		{
			MatchEvaluator matchEvaluator = new MatchEvaluator(this.ReplacePowerTag);
			// A block is {JustPower:X}...{/JustPower:X} with an optional {JustPower:Else} part;
			// the backreference requires the closing name to match the opening one, and
			// ReplacePowerTag resolves each match.
			return Regex.Replace( sHtml, @"\{JustPower:(?<Power>[^\}]*?)\}(?<PowerHtml>[\s\S]*?)(\{JustPower:Else\}(?<ElseHtml>[\s\S]*?))?\{\/JustPower:\k<Power>\}", matchEvaluator, RegexOptions.Compiled | RegexOptions.IgnoreCase );
		}

		private string ReplacePowerTag( Match match )
		{
			string sHtml = "";
			
			try
			{
				if ( match.Success )
				{
					// An all-digit name is a minimum member group level, so {JustPower:3} shows
					// its content at level 3 or more; any other name is a power passed to
					// CheckMemberPower.
					if ( Regex.IsMatch( match.Groups["Power"].Value, "^\\d+$", RegexOptions.Compiled | RegexOptions.IgnoreCase ) )
					{
						
						if ( JcMemberRecord.GetLoginInfo().MemberGroupInfo.Level >= Convert.ToInt32( match.Groups["Power"].Value ) )
						{
							sHtml = match.Groups["PowerHtml"].Value;
						}
						else
						{
							// When access is denied and there is no Else part, the whole block
							// becomes empty.
							if ( match.Groups["ElseHtml"].Success )
							{
								sHtml = match.Groups["ElseHtml"].Value;
							}
						}
					}
					else
					{
						if ( JcMemberRecord.CheckMemberPower( match.Groups["Power"].Value ) == JcMemberLoginInfo.LoginStatus.Success )
						{
							sHtml = match.Groups["PowerHtml"].Value;
						}
						else
						{
							if( match.Groups["ElseHtml"].Success )
							{
								sHtml = match.Groups["ElseHtml"].Value;
							}
						}
					}
				}
			}
			catch( Exception ex)
			{
				// Any failure, including a digit string too large for Int32, is rethrown as a new
				// exception carrying only the original message.
				throw new Exception( "替换权限标签时出现异常(JcCmsControlBase.ReplacePowerTag):" + ex.Message );
			}
			return sHtml;
		}
		#endregion

		#region 格式化列表标签

		protected delegate string ReplaceListTag( Match match );
		
		protected virtual string FormatListTag( string sTemplate, string sTagPrevName, ReplaceListTag ReplaceList )
		{
			MatchEvaluator matchEvaluator = new MatchEvaluator( ReplaceList );
			// ListParam may hold only commas, whitespace and word characters, so a tag with
			// anything else after the prefix stays in the output unchanged; each match goes to the
			// caller's ReplaceList, which returns that block's HTML.
			return Regex.Replace( sTemplate, "\\{JustList:" + sTagPrevName + @"(?<ListParam>[\,\s\w]*?)\}(?<ListHtml>[\s\S]*?)\{\/JustList:" + sTagPrevName + "\\}", matchEvaluator, RegexOptions.Compiled | RegexOptions.IgnoreCase );
		}
		#endregion

		protected void AddQuery()
		{
			JcMemberLoginInfo loginInfo = JcMemberRecord.GetLoginInfo();
			loginInfo.Queries++;
		}

		protected string GetCurrentArea()
		{
			string sSkinName = JcGlobalMessage.GetMessage().SkinName;
			if ( JcWeb.GetCookies( "MySkin" ).Length > 0 )
			{
				sSkinName = JcWeb.GetCookies( "MySkin" );
			}
			string sCurrArea = JcWeb.GetCurrentArea();
			// Removes the skin's 'www/<skin>/aspx/' segment; e.g. with skin 'Blue',
			// 'www/Blue/aspx/list.aspx?id=1' becomes 'list.aspx?id=1'.
			sCurrArea = sCurrArea.Replace( "www/" + sSkinName + "/aspx/", "" );
			return sCurrArea;
		}

		/// <summary>
		/// 取得URL传过来的值
		/// </summary>
		/// <param name="sKey"></param>
		/// <param name="iDefaultValue"></param>
		/// <returns></returns>
		protected int GetRequestInt( string sKey, int iDefaultValue )
		{
			try
			{
				// With EnableRequestParam off, every request reader returns its default.
				if ( enableRequestParam )
				{
					// Request[key] searches the query string, form, cookies and server variables;
					// missing, empty, non-numeric or out-of-range values such as 'abc' or
					// '99999999999' all yield the default.
					if ( Page.Request[ sKey ] != null && Page.Request[ sKey ].Length > 0 )
					{
						return Convert.ToInt32( Page.Request[ sKey ] );
					}
				}
				return iDefaultValue;
			}
			catch
			{
				return iDefaultValue;
			}
		}

		/// <summary>
		/// 取得URL传过来的值
		/// </summary>
		/// <param name="sKey"></param>
		/// <param name="sDefaultValue"></param>
		/// <returns></returns>
		protected string GetRequestString( string sKey, string sDefaultValue )
		{
			try
			{
				if ( enableRequestParam )
				{
					if ( Page.Request[ sKey ] != null && Page.Request[ sKey ].Length > 0 )
					{
						// The value is URL-decoded and single quotes are doubled, so "O'Neil"
						// becomes "O''Neil".
						return HttpUtility.UrlDecode( Convert.ToString( Page.Request[ sKey ] ) ).Replace( "'", "''" );
					}
				}
				return sDefaultValue;
			}
			catch
			{
				return sDefaultValue;
			}
		}

		/// <summary>
		/// 取得form提交过来的值
		/// </summary>
		/// <param name="sKey"></param>
		/// <param name="sDefaultValue"></param>
		/// <returns></returns>
		protected string GetRequestFormStr( string sKey, string sDefaultValue )
		{
			try
			{
				if ( enableRequestParam )
				{
					// Reads the form only and, unlike the other readers, returns an empty posted
					// value instead of the default.
					if ( Page.Request.Form[ sKey ] != null )
					{
						return Page.Request.Form[ sKey ];
					}
				}
				return sDefaultValue;
			}
			catch
			{
				return sDefaultValue;
			}
		}

		/// <summary>
		/// 取得form提交过来的值
		/// </summary>
		/// <param name="sKey"></param>
		/// <param name="iDefaultValue"></param>
		/// <returns></returns>
		protected int GetRequestFormInt( string sKey, int iDefaultValue )
		{
			try
			{
				if ( enableRequestParam )
				{
					// Form-only counterpart of GetRequestInt, with the same fallback to the
					// default.
					if ( Page.Request.Form[ sKey ] != null && Page.Request.Form[ sKey ].Length > 0 )
					{
						return Convert.ToInt32( Page.Request.Form[ sKey ] );
					}
				}
				return iDefaultValue;
			}
			catch
			{
				return iDefaultValue;
			}
		}

		#region 标签解析
		protected virtual void SetPageTitle( string sTitle )
		{
			JcMemberLoginInfo loginInfo = JcMemberRecord.GetLoginInfo();
			// Becomes the 当前位置 tag value the next time InitTagList runs; e.g. 'News' with site
			// title 'My Site' gives 'News - My Site'.
			loginInfo.CurrentAreaTitle = sTitle + " - " + JcGlobalMessage.GetMessage().SiteTitle;
		}
		#endregion

        #region 后台操作日志
        /// <summary>
        /// 后台操作日志
        /// </summary>
        /// <param name="sMessage"></param>
        /// <param name="iStatus"></param>
        protected void WriteLog(string sMessage, int iStatus)
        {
            //按设置天数删除日志
            JcDbFactory.ExecuteNonQuery("delete from JT_AdminLog where AddTime < " + JcDbFactory.GetDBTime(DateTime.Now.AddDays(-1 * JcGlobalMessage.GetMessage().AdminLogDelTimeSpan)));

            //记录日志
            string sqlsyslog = "Insert Into JT_AdminLog (" + "MemberID, " +
                "Description, " +
                "AddTime, " +
                "UserIP, " +
                "CurrArea, " +
                "Status) values (" + "'"
                + SqlText(JcMemberRecord.GetLoginInfo().MemberID) + "', " + "'"
                + sMessage.Replace("'", "''") + "', " + "'"
                + DateTime.Now.ToString() + "', " + "'"
                + SqlText(JcWeb.GetIP()) + "', " + "'"
                + SqlText(JcWeb.GetCurrentArea()) + "', "
                + iStatus.ToString() + ")";
            // Runs after rows older than AdminLogDelTimeSpan days are deleted, so each call trims
            // the log and then adds one row; the message and the SqlText values have single quotes
            // doubled.
            JcDbFactory.ExecuteNonQuery(sqlsyslog);

        }

        private static string SqlText(object oValue)
        {
            // Convert.ToString turns null into an empty string before the quotes are doubled.
            return Convert.ToString(oValue).Replace("'", "''");
        }
        #endregion
    }
}
