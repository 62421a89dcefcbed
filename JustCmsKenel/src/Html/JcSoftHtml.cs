/*
 * Generates static HTML for the software channel: paged channel lists, paged class lists, and view
 * pages for one item, an id list, a set of classes or a whole channel. Each bulk method first runs
 * a JcSoftRSet search to learn either the page count or the item ids. It then calls the page-level
 * MakeList and MakeClassList overloads or MakeViewHtml for each page or item. Page sizes come from
 * the channel settings held by JcChannelProvider.Current. Failures are rewrapped as
 * JcHtmlException, with context prepended to the inner message.
 */
using System;

using Just.CmsKenel.DAL.Soft;
using Just.CmsKenel.Model;
using Just.Utility;

namespace Just.CmsKenel.Html
{
    /// <summary>
    /// 软件频道HTML辅助类,可用来生成静态列表和静态访问页面,或者根据条件批量生成静态页面
    /// </summary>
    public class JcSoftHtml : JcChannelHtmlBase, IChannelHtmlBuild
    {
        /// <summary>
        /// The search here only sizes the output: PageCount at the channel's PageSize decides how
        /// many list pages are built, so 45 items at PageSize 20 gives pages 1 to 3.
        /// </summary>
        public void MakeList(int iChannelID, bool isMakeAllClass)
        {
            try
            {
                JcChannelInfo channelInfo = JcChannelProvider.Current.GetChannelInfo(iChannelID);
                JcSoftRSet mySoft = new JcSoftRSet();

                //生成频道列表页
                mySoft.AllowPaging = true;
                // An id that JcChannelProvider has not loaded gives a null channelInfo, so this
                // read throws and reaches the caller as JcHtmlException.
                mySoft.PageSize = channelInfo.PageSize;
                mySoft.SearchSoft(iChannelID, "", JcSoftRSet.SearchOptions.Adder, "", -1, -1, -1, -1, -1, JcSoftRSet.OrderOptions.AddTimeDesc);

                for (int iPageIndex = 1; iPageIndex <= mySoft.PageCount; iPageIndex++)
                {
                    MakeList(iChannelID, iPageIndex);
                }

                //判断是否要生成该频道下每一个的栏目列表页
                if (isMakeAllClass)
                {
                    // Every class row with this ChannelID gets its own search, sized by
                    // ClassPageSize rather than PageSize.
                    JcClassRSet myClassRs = new JcClassRSet();
                    myClassRs.LoadWith("ChannelID=" + iChannelID.ToString(), "");

                    while (myClassRs.MoveNext())
                    {
                        JcSoftRSet mySoftRs = new JcSoftRSet();
                        mySoftRs.AllowPaging = true;
                        mySoftRs.PageSize = channelInfo.ClassPageSize;
                        mySoftRs.SearchSoft(iChannelID, "", JcSoftRSet.SearchOptions.Adder, "", myClassRs["ID"].ToInt(), -1, -1, -1, -1, JcSoftRSet.OrderOptions.AddTimeDesc);

                        for (int iPageIndex = 1; iPageIndex <= mySoftRs.PageCount; iPageIndex++)
                        {
                            MakeClassList(iChannelID, myClassRs["ID"].ToInt(), iPageIndex);
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                throw new JcHtmlException("[JcSoftHtml->MakeSoftList]:" + ex.Message);
            }
        }

        /// <summary>
        /// 生成栏目列表页
        /// </summary>
        /// <param name="iChannelID">软件的频道ID</param>
        /// <param name="iClassID">软件的栏目ID</param>
        public void MakeClassList(int iChannelID, int iClassID)
        {
            try
            {
                //生成栏目列表页
                JcChannelInfo channelInfo = JcChannelProvider.Current.GetChannelInfo(iChannelID);
                JcSoftRSet mySoftRs = new JcSoftRSet();
                mySoftRs.AllowPaging = true;
                mySoftRs.PageSize = channelInfo.ClassPageSize;
                mySoftRs.SearchSoft(iChannelID, "", JcSoftRSet.SearchOptions.Adder, "", iClassID, -1, -1, -1, -1, JcSoftRSet.OrderOptions.AddTimeDesc);

                for (int iPageIndex = 1; iPageIndex <= mySoftRs.PageCount; iPageIndex++)
                {
                    MakeClassList(iChannelID, iClassID, iPageIndex);
                }

            }
            catch (Exception ex)
            {
                throw new JcHtmlException("[JcSoftHtml->MakeSoftClassList]:" + ex.Message);
            }

        }

        /// <summary>
        /// 静态化单个软件
        /// </summary>
        /// <param name="iSoftID">软件编号</param>
        public void MakeView(int iSoftID)
        {
            try
            {
                JcSoftRecord mySoftRecord = new JcSoftRecord(iSoftID);
                // FillTable loads the row for the key; EOF means no such software id, and then
                // nothing is generated and no error is raised.
                mySoftRecord.FillTable();
                if (!mySoftRecord.EOF)
                {
                    // Channel id and add time are read from the stored row, so callers only need
                    // to supply the id.
                    MakeViewHtml(Convert.ToInt32(mySoftRecord["ChannelID"]), iSoftID, Convert.ToDateTime(mySoftRecord["AddTime"]));
                }
            }
            catch (Exception ex)
            {
                throw new JcHtmlException("生成篇号<span>[" + iSoftID.ToString() + "]</span>软件HTML文件时出现异常:" + ex.Message);
            }

        }

        /// <summary>
        /// 静态化编号列表指定的软件
        /// </summary>
        /// <param name="sIDList">IDList</param>
        public void MakeView(string sIDList)
        {
            try
            {
                // Only digits, whitespace and commas pass. Spaces around ids are accepted because
                // Convert.ToInt32 trims them, but an empty entry as in "1,,2" makes it throw. A
                // failure stops the remaining ids.
                if (System.Text.RegularExpressions.Regex.IsMatch(sIDList, @"^[\d\s\,]+$"))
                {
                    string[] arrData = sIDList.Split(',');
                    for (int i = 0; i < arrData.Length; i++)
                    {
                        MakeView(Convert.ToInt32(arrData[i]));
                    }
                }
                else
                {
                    // This is caught just below and wrapped again, so the message carries the list
                    // twice.
                    throw new JcHtmlException(sIDList + "，非法的参数列表！");
                }

            }
            catch (Exception ex)
            {
                throw new JcHtmlException("生成篇号<span>[" + sIDList + "]</span>软件HTML文件时出现异常:" + ex.Message);
            }
        }

        /// <summary>
        /// 静态化栏目列表中的所有软件
        /// </summary>
        /// <param name="sClassIDList">栏目ID列表</param>
        public void MakeAllView(string sClassIDList)
        {
            try
            {
                JcSoftRSet mySoft = new JcSoftRSet();
                // Each id returned for the given class list goes through MakeView, which costs one
                // record query per item.
                mySoft.SearchSoft("", sClassIDList);
                while (mySoft.MoveNext())
                {
                    MakeView(mySoft["ID"].ToInt());
                }

            }
            catch (Exception ex)
            {
                throw new JcHtmlException("生成类别为[" + sClassIDList + "]软件HTML文件时出现异常:" + ex.Message);
            }
        }

        /// <summary>
        /// 静态化指定模型的所有软件
        /// </summary>
        /// <param name="iChannelID">频道ID</param>
        public void MakeAllView(int iChannelID)
        {
            try
            {
                JcSoftRSet mySoft = new JcSoftRSet();
                // Same search as MakeList, but AllowPaging is not set here.
                mySoft.SearchSoft(iChannelID, "", JcSoftRSet.SearchOptions.Adder, "", -1, -1, -1, -1, -1, JcSoftRSet.OrderOptions.AddTimeDesc);
                while (mySoft.MoveNext())
                {
                    MakeView(mySoft["ID"].ToInt());
                }

            }
            catch (Exception ex)
            {
                throw new JcHtmlException("生成频道为[" + iChannelID.ToString() + "]软件HTML文件时出现异常:" + ex.Message);
            }
        }

    }
}
