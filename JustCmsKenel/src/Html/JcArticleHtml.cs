/*
 * Drives static HTML generation for articles: list pages per channel and per class, and one view
 * page per article. Each list method runs a paged article search only to read its page count, then
 * asks the base class to render every page number from 1 to that count. The view methods resolve
 * article IDs from one ID, a comma list, a class list or a whole channel, and all of them end in
 * MakeViewHtml with the article's channel and add time. Errors are rewrapped in JcHtmlException
 * with the input in the message.
 */
using System;
using System.Text.RegularExpressions;

using Just;
using Just.Web;
using Just.DataBase;

using Just.CmsKenel.DAL.Article;

namespace Just.CmsKenel.Html
{
	/// <summary>
	/// 文章内容的HTML生成类
	/// </summary>
	public class JcArticleHtml : JcChannelHtmlBase, IChannelHtmlBuild
	{
		#region 生成频道列表的Html

        /// <summary>
        /// 生成指定频道下文章列表页的Html，并可以按文章栏目分列表页
        /// </summary>
        public void MakeList(int iChannelID, bool isMakeAllClass)
        {
            try
            {
                Model.JcChannelInfo ci = JcChannelProvider.Current.GetChannelInfo(iChannelID);

                JcArticleRSet rs = new JcArticleRSet();
                rs.AllowPaging = true;
                rs.PageSize = ci.PageSize;
                // Only rs.PageCount is used after the search. If it is 3, pages 1, 2 and 3 are
                // built; if it is 0, no list page is built.
                rs.SearchArticle(iChannelID, "", JcArticleRSet.SearchOptions.Adder, "", -1, -1, -1, -1, -1, JcArticleRSet.OrderOptions.AddTimeDesc);

                for (int i = 1; i <= rs.PageCount; i++)
                {
                    base.MakeList(iChannelID, i);
                }

                if (isMakeAllClass)
                {
                    JcClassRSet crs = new JcClassRSet();
                    // Loads every class row of this channel. Each class gets its own paged search
                    // sized by ClassPageSize, which can differ from the channel's PageSize.
                    crs.LoadWith("ChannelID=" + iChannelID.ToString(), "");

                    while (crs.MoveNext())
                    {
                        JcArticleRSet classRs = new JcArticleRSet();
                        classRs.AllowPaging = true;
                        classRs.PageSize = ci.ClassPageSize;
                        classRs.SearchArticle(iChannelID, "", JcArticleRSet.SearchOptions.Adder, "", crs["ID"].ToInt(), -1, -1, -1, -1, JcArticleRSet.OrderOptions.AddTimeDesc);

                        for (int i = 1; i <= classRs.PageCount; i++)
                        {
                            base.MakeClassList(iChannelID, crs["ID"].ToInt(), i);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw new JcHtmlException("[JcArticleHtml->MakeArticleList]:" + e.Message);
            }
        }

        /// <summary>
        /// 生成指定栏目下文章列表页的Html
        /// </summary>
        public void MakeClassList(int iChannelID, int iClassID)
        {
            try
            {
                Model.JcChannelInfo ci = JcChannelProvider.Current.GetChannelInfo(iChannelID);

                //文章列表生成
                JcArticleRSet rs = new JcArticleRSet();
                rs.AllowPaging = true;
                rs.PageSize = ci.ClassPageSize;
                // This is the channel search filtered to iClassID, so the class's own page count
                // decides how many class pages are rendered.
                rs.SearchArticle(iChannelID, "", JcArticleRSet.SearchOptions.Adder, "", iClassID, -1, -1, -1, -1, JcArticleRSet.OrderOptions.AddTimeDesc);

                for (int i = 1; i <= rs.PageCount; i++)
                {
                    base.MakeClassList(iChannelID, iClassID, i);
                }
            }
            catch (Exception e)
            {
                throw new JcHtmlException("[JcArticleHtml->MakeArticleClassList]:" + e.Message);
            }
        }
		#endregion
		
		#region 生成频道实体内容的Html

        /// <summary>
        /// 生成一个篇号的文章Html文件
        /// </summary>
        /// <param name="iArticleID">文章ID</param>
        public void MakeView(int iArticleID)
        {
			try
			{
				JcArticleRecord rs = new JcArticleRecord(iArticleID);
				rs.FillTable();
				// An ID with no matching row is skipped without raising an error.
				if (!rs.EOF)
				{
					//按指定篇号生成HTML文件
					MakeViewHtml(Convert.ToInt32(rs["ChannelID"]), iArticleID, Convert.ToDateTime(rs["AddTime"]));
				}
            }
			catch (Exception e)
			{
				throw new JcHtmlException("生成篇号<span>[" + iArticleID.ToString() + "]</span>文章HTML文件时出现异常:" + e.Message);
            }
		}

        /// <summary>
        /// 按给定的篇号序列生成文章Html文件
        /// </summary>
        /// <param name="sIDList">文章ID列表</param>
        public void MakeView(string sIDList)
        {
			try
			{
				// Digits, whitespace and commas are allowed. "3, 7" splits into "3" and " 7", and
				// Convert.ToInt32 accepts the spaces. An empty piece, as in "3,,7", fails
				// conversion and ends in the catch below.
				if (System.Text.RegularExpressions.Regex.IsMatch(sIDList,@"^[\d\s\,]+$"))
				{
					//按篇号生成Html
					string[] ltID = sIDList.Split(',');
					for (int i = 0; i < ltID.Length; i++)
					{
						// One failing ID stops the rest, and its message is wrapped a second time
						// by this method's catch.
						MakeView(Convert.ToInt32(ltID[i]));
					}
				}
				else
				{
					// This is caught just below and wrapped again, so the final message carries
					// both texts.
					throw new JcHtmlException(sIDList + "，非法的参数列表！");
                }
            }
			catch (Exception e)
			{
				throw new JcHtmlException("生成篇号<span>[" + sIDList + "]</span>文章HTML文件时出现异常:" + e.Message);
            }
		}

        /// <summary>
        /// 按给定的栏目序列生成该栏目下文章Html文件
        /// </summary>
        /// <param name="sClassIDList">栏目ID列表</param>
        public void MakeAllView(string sClassIDList)
        {
			try
			{
				JcArticleRSet cs = new JcArticleRSet();
				cs.SearchArticle("", sClassIDList);
				// Rebuilds the view page of every article the search returned, one at a time.
				while (cs.MoveNext())
				{
					MakeView(cs["ID"].ToInt());
				}
            }
			catch (Exception e)
			{
				throw new JcHtmlException("生成类别为[" + sClassIDList + "]文章HTML文件时出现异常:" + e.Message);
            }
		}

        /// <summary>
        /// 生成一个频道下所有文章Html文件
        /// </summary>
        public void MakeAllView(int iChannelID)
        {
			try
			{
				JcArticleRSet cs = new JcArticleRSet();
				// Uses the same search arguments as MakeList without setting paging, then walks
				// the rows and rebuilds each article's view page.
				cs.SearchArticle(iChannelID, "", JcArticleRSet.SearchOptions.Adder, "", -1, -1, -1, -1, -1, JcArticleRSet.OrderOptions.AddTimeDesc);
				while (cs.MoveNext())
				{
					MakeView(cs["ID"].ToInt());
				}
            }
			catch (Exception e)
			{
				throw new JcHtmlException("生成频道为[" + iChannelID.ToString() + "]文章HTML文件时出现异常:" + e.Message);
            }
		}
		#endregion
	}
}
