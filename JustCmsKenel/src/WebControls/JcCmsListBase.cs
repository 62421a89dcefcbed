/*
 * Renders a data-bound list by splitting a template around {JustSubList}...{/JustSubList},
 * repeating the inner part once per DataRow, and running the result through the tag parser.
 * GetListHtml calls InitRecordSet, which must set sTemplate and _dtDataSource, and then
 * InitTagList(DataRow) for each row. Paging state lives in fields that GetCacheHtml restores from
 * the cache's extra parameters, so a cached list still reports paging values through the
 * IPageButton getters.
 */
using System;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Text;
using System.Text.RegularExpressions;
using Just.Web;
using Just.Security;
using Just.WebControls;
using Just.DataBase;
using Just.CmsKenel.Cache;
using Just.CmsKenel.Model;
using Just.CmsKenel.TagsParser;
namespace Just.CmsKenel.WebControls
{
	/// <summary>
	/// 列表控件基类
	/// </summary>
	public abstract class JcCmsListBase : JcCmsControlBase, IPageButton
	{
		/// <summary>
		/// 数据源表,继承类中赋值
		/// </summary>
		protected DataTable _dtDataSource = null;
		#region 分页相关

		protected bool isAllowPaging = false;
		public bool AllowPaging
		{
			get { return isAllowPaging; }
			set { isAllowPaging = value; }
		}
		protected int iPage = 1;
		/// <summary>
		/// The getter passes the iPage field to GetRequestInt as its fallback, while the setter
		/// writes only that field; Rows and Cols below follow the same pattern.
		/// </summary>
		public int CurrPage
		{
			get { return GetRequestInt("Page", iPage); }
			set { iPage = value; }
		}

		protected int iRows = 20;
		public int Rows
		{
			get { return GetRequestInt("Rows", iRows); }
			set { iRows = value; }
		}
		protected int iCols = 1;
		public int Cols
		{
			get { return GetRequestInt("Cols", iCols); }
			set { iCols = value; }
		}

		protected string sLinkPath = "";

		/// <summary>
		/// 获取当前页
		/// </summary>
		/// <returns>当前页</returns>
		public int GetCurrPage()
		{
			return CurrPage;
		}

		protected int iPageCount = 0;
		/// <summary>
		/// 获取总页数
		/// </summary>
		/// <returns>总页数</returns>
		public int GetPageCount()
		{
			return iPageCount;
		}
		/// <summary>
		/// 获取分页链接的公共部分
		/// </summary>
		/// <returns>分页链接的公共部分</returns>
		public string GetLinkPath()
		{
			return sLinkPath;
		}
		#endregion

		/// <summary>
		/// 继承类设置标签的方法
		/// </summary>
		/// <param name="row">数据行</param>
		protected abstract void InitTagList(DataRow row);

        protected override void InitTagList()
        {
        }
        /// <summary>
        /// 继承类RecordSet的方法
        /// </summary>
		protected abstract void InitRecordSet();
		#region 列表内容主方法

		#region 全局定义的变量
		protected string sAppendTopHtml = "";
		protected string sAppendBottomHtml = "";
		protected Hashtable htListGlobalTag = new Hashtable();
		protected Dictionary<string, JcTagsModel.GetTagValue> htListGlobalDeferTags = new Dictionary<string, JcTagsModel.GetTagValue>();
		#endregion

		public virtual string GetListHtml()
		{
			string sOutput = "";
			try
			{
				StringBuilder sbOut = new StringBuilder();
				//需要处理好多数据，，在子类里面InitRecordSet处理
				InitRecordSet();
				//获取最外围的html
				Match mTemplate = Regex.Match(sTemplate, @"(?<TopHtml>[\s\S]*)\{JustSubList\}(?<InnerHtml>[\s\S]*?)\{/JustSubList\}(?<BottomHtml>[\s\S]*)", RegexOptions.IgnoreCase | RegexOptions.Compiled);
				// The greedy TopHtml group ends at the last {JustSubList} that still has a closing
				// marker after it, and InnerHtml stops at the first {/JustSubList} after that.
				// Without the markers the whole template stays as the per-row template and the top
				// and bottom parts keep their current values.
				if (mTemplate.Success)
				{
					if (mTemplate.Groups["TopHtml"].Success)
					{
						sAppendTopHtml = mTemplate.Groups["TopHtml"].Value;
						sAppendTopHtml = sAppendTopHtml.Replace("{JustTag:网站路径}", JcGlobalMessage.GetMessage().RootPath);
					}
					if (mTemplate.Groups["InnerHtml"].Success)
					{
						sTemplate = mTemplate.Groups["InnerHtml"].Value;
					}
					if (mTemplate.Groups["BottomHtml"].Success)
					{
						sAppendBottomHtml = mTemplate.Groups["BottomHtml"].Value;
						sAppendBottomHtml = sAppendBottomHtml.Replace("{JustTag:网站路径}", JcGlobalMessage.GetMessage().RootPath);
					}
				}
				sbOut.Append(sAppendTopHtml);
				if (Cols == 1)
				{
					if (_dtDataSource.Rows.Count == 0)
					{
						sbOut.Append(sNoneRecordMessage);
					}
					for (int i = 0; i < _dtDataSource.Rows.Count; i++)
					{
						// Hashtable.Add throws if 编号 is already present, so the per-row tag setup
						// must leave that key out; such an exception lands in the catch below and
						// replaces the whole output with the error text.
						base.InitTagList();
						//数据列标签
						InitTagList(_dtDataSource.Rows[i]);
						htCommonTags.Add("编号", (i + 1));
						sbOut.Append(GetSingleHtml());
					}
				}
				else
				{
					sbOut.Append("<table width=\"100%\" border=\"0\" cellspacing=\"0\" cellpadding=\"0\">");
					if (_dtDataSource.Rows.Count == 0)
					{
						sbOut.Append("<tr><td>");
						sbOut.Append(sNoneRecordMessage);
						sbOut.Append("</td></tr>");
					}
					// Cells fill row by row: cell (i, j) takes data row i*iCols + j - 1, so with
					// iCols 3 the second cell of the second grid row (i=1, j=2) shows row 4. Cells
					// past the last row stay empty, and all iRows grid rows are written.
					for (int i = 0; i < iRows; i++)
					{
						sbOut.Append("<tr>");
						for (int j = 1; j <= iCols; j++)
						{
							sbOut.Append("<td>");
							if ((i * iCols + j <= _dtDataSource.Rows.Count))
							{
								htCommonTags.Clear();
								htDeferTags.Clear();
								//数据列标签
								InitTagList(_dtDataSource.Rows[i * iCols + j - 1]);
								htCommonTags.Add("编号", (i + 1));
								sbOut.Append(GetSingleHtml());
							}
							sbOut.Append("</td>");
						}
						sbOut.Append("</tr>");
					}
					sbOut.Append("</table>");
				}
				sbOut.Append(sAppendBottomHtml);
                sOutput = sbOut.ToString();
				//解析标签
				JcTagsModel pTagsModel = new JcTagsModel();
				pTagsModel.DeferTags = htListGlobalDeferTags;
				pTagsModel.Tags = htListGlobalTag;
				pTagsModel.Template = sOutput;
				pTagsModel.TagPrevName = "JustTag";
				JcCommonTagsParser pTagsParser = new JcCommonTagsParser(pTagsModel);
				sOutput = pTagsParser.ParseTag();

			}
			catch (Exception ex)
			{
				sOutput = "GetListHtml(),获取列表html出错" + ex.Message;
			}
			return sOutput;
		}

		#endregion
		#region 缓存相关
		protected override string GetCacheHtml(string sCacheKey, OnRenderHtml GetHtml)
		{
			string sOut = "";
			string[] extentParams = new string[3];
            int iExpriesTime = (int)_CacheRefreshTimeSpan * 60;//转换为秒
            // Caching applies only when this control's status is not Off and the site-wide switch
            // is on; otherwise the HTML is rendered directly and the paging fields are left
            // untouched here.
            if (_CacheStatus != CacheStatusOptions.Off && JcGlobalMessage.GetMessage().IsOpenCache)
			{
                //获取永久缓存
                if (_CacheStatus == CacheStatusOptions.Forever)
                {
                    iExpriesTime = 1892160000;
                }
                sCacheKey = JcStringEncode.EncodeBase64(sCacheKey);
				sOut = JcCacheFactory.CreateCacheManager().GetCacheContent(sCacheKey, iExpriesTime, new JcCacheUnit.CacheContentRefreshHandler(GetHtml), out extentParams, new JcCacheUnit.ExtentParamsRefreshHandler(GetPagingParams));
				// The extra parameters come back in GetPagingParams order (page, page count, link
				// path), which lets a cache hit restore the pager state that was current when the
				// HTML was produced.
				iPage = Convert.ToInt32(extentParams[0]);
				iPageCount = Convert.ToInt32(extentParams[1]);
				sLinkPath = extentParams[2];
				return sOut;
			}
			else
			{
				return GetHtml();
			}
		}

		/// <summary>
		/// Given to the cache manager as the refresh handler for the extra parameters, so its array
		/// order must match the reads in GetCacheHtml.
		/// </summary>
		protected string[] GetPagingParams()
		{
			return new string[] { iPage.ToString(), iPageCount.ToString(), sLinkPath };
		}
		#endregion


	}
}
