/*
 * Drives static page generation for a picture channel. The list methods read the channel's page
 * sizes and run a picture search only to learn how many pages exist. They then call the per-page
 * list builders once for each page, and can do the same for every class of the channel. The view
 * methods resolve single IDs, ID lists, class lists or whole channels to picture records and pass
 * each one to MakeViewHtml along with its channel and add time. Each public method wraps failures
 * in a JcHtmlException tagged with its context.
 */
using System;

namespace Just.CmsKenel.Html
{
    using DAL.Article;
    using DAL.Picture;
    using CmsKenel;
    using DataBase;

    /// <summary>
    /// 图片生成Html类.
    /// @file JcPictureHtml.cs
    /// @date 2008-07-12 23:08:45
    /// </summary>
    public class JcPictureHtml : JcChannelHtmlBase, IChannelHtmlBuild
    {
        #region 生成列表的相关方法
        /// <summary>
        /// 生成频道id为iChannelID的列表和分页列表
        /// </summary>
        /// <param name="iChannelID">频道id</param>
        /// <param name="isMakeAllClass">是否需要同时生成类别的列表和分页列表</param>
        public void MakeList(int iChannelID, bool isMakeAllClass)
        {
            try
            {
                //获取频道配置项
                var channel = JcChannelProvider.Current.GetChannelInfo(iChannelID);
                //得到图片频道列表
                var picture = new JcPictureRSet()
                {
                    AllowPaging = true,
                    PageSize = channel.PageSize
                };
                // This search is run only for its PageCount, using the channel's list page size.
                // No class is given, and the results are ordered newest first.
                picture.SearchPicture(iChannelID, "", JcPictureRSet.SearchOptions.Adder,
                    "", -1, -1, -1, -1, -1, JcPictureRSet.OrderOptions.AddTimeDesc);

                //开始生成列表
                for (int i = 1; i <= picture.PageCount; i++)
                {
                    // Pages are numbered from 1 to PageCount inclusive. For example, a PageCount
                    // of 3 builds pages 1, 2 and 3.
                    MakeList(iChannelID, i);
                }

                // Class lists use ClassPageSize instead of PageSize, so a class can have a
                // different page count from the channel list.
                if (isMakeAllClass)
                {
                    var cl = new JcClassRSet();
                    // Only classes whose ChannelID equals this channel are visited.
                    cl.LoadWith("ChannelID=" + iChannelID.ToString(), "");
                    while (cl.MoveNext())
                    {
                        var picture1 = new JcPictureRSet()
                        {
                            AllowPaging = true,
                            PageSize = channel.ClassPageSize
                        };
                        // A fresh record set is created for each class so that class's own page
                        // count is computed.
                        picture1.SearchPicture(iChannelID, "", JcPictureRSet.SearchOptions.Adder,
                                                "", cl["ID"].ToInt(), -1, -1, -1, -1, JcPictureRSet.OrderOptions.AddTimeDesc);
                        //开始生成列表
                        for (int i = 1; i <= picture1.PageCount; i++)
                        {
                            MakeClassList(iChannelID, cl["ID"].ToInt(), i);
                        }
                    }
                }
            }
            catch (Exception err)
            {
                throw new JcHtmlException("[JcPictureHtml->MakePictureList]:" + err.Message);
            }
        }

        /// <summary>
        /// 生成频道id为iChannelID.类别ID为iClassID的列表和分页列表
        /// </summary>
        /// <param name="iChannelID">频道id</param>
        public void MakeClassList(int iChannelID, int iClassID)
        {
            try
            {
                //获取频道配置项
                var channel = JcChannelProvider.Current.GetChannelInfo(iChannelID);
                // This repeats the class branch of MakeList for a single class without looping
                // over the channel's classes.
                var picture = new JcPictureRSet()
                {
                    AllowPaging = true,
                    PageSize = channel.ClassPageSize
                };
                picture.SearchPicture(iChannelID, "", JcPictureRSet.SearchOptions.Adder,
                        "", iClassID, -1, -1, -1, -1, JcPictureRSet.OrderOptions.AddTimeDesc);

                //开始生成列表
                for (int i = 1; i <= picture.PageCount; i++)
                {
                    MakeClassList(iChannelID, iClassID, i);
                }
            }
            catch (Exception err)
            {
                throw new JcHtmlException("[JcPictureHtml->MakePictureClassList]:" + err.Message);
            }
        }
        #endregion

        #region 生成图片内容的相关方法
        /// <summary>
        /// 生成图片篇号为图片ID的view.aspx
        /// </summary>
        /// <param name="iPictureID">需要生成图片的ID篇号</param>
        public void MakeView(int iPictureID)
        {
            try
            {
                var rd = new JcPictureRecord(iPictureID);
                rd.FillTable();
                // A missing picture ID produces no output and no error.
                if (!rd.EOF)
                {
                    // The channel and add time are taken from the stored record rather than from
                    // the caller.
                    MakeViewHtml(Convert.ToInt32(rd["ChannelID"]), iPictureID, Convert.ToDateTime(rd["AddTime"]));
                }
            }
            catch (Exception ex)
            {
                throw new JcHtmlException("生成篇号<span>[" + iPictureID.ToString() + "]</span>图片HTML文件时出现异常:" + ex.Message);
            }
        }
        /// <summary>
        /// 生成图片篇号列表为sIDList批量生成view.aspx
        /// </summary>
        /// <param name="sIDList">需要生成图片的篇号列表</param>
        public void MakeView(string sIDList)
        {
            try
            {
                // The pattern allows whitespace, and Convert.ToInt32 accepts surrounding spaces,
                // so "3, 5" builds pictures 3 and 5.
                if (System.Text.RegularExpressions.Regex.IsMatch(sIDList, @"^[\d\s\,]+$"))
                {
                    string[] arr = sIDList.Split(',');
                    for (int i = 0; i < arr.Length; i++)
                    {
                        MakeView(Convert.ToInt32(arr[i]));
                    }
                }
                else
                {
                    // This exception is thrown inside the try, so the catch below wraps it again
                    // and the message nests both texts.
                    throw new JcHtmlException(sIDList + "，非法的参数列表！");
                }
            }
            catch (Exception ex)
            {
                throw new JcHtmlException("生成篇号<span>[" + sIDList + "]</span>图片HTML文件时出现异常:" + ex.Message);
            }
        }
        /// <summary>
        /// 根据图片类别ID列表批量生成view.aspx
        /// </summary>
        /// <param name="sClassIDList">需要生成图片的类别ID列表</param>
        public void MakeAllView(string sClassIDList)
        {
            try
            {
                var rd = new JcPictureRSet();
                // Each found picture goes through MakeView(int), which loads its record again
                // before generating.
                rd.SearchPicture("", sClassIDList);
                while (rd.MoveNext())
                {
                    MakeView(rd["ID"].ToInt());
                }
            }
            catch (Exception ex)
            {
                throw new JcHtmlException("生成类别为[" + sClassIDList + "]图片HTML文件时出现异常:" + ex.Message);
            }
        }
        /// <summary>
        /// 根据频道ID iChannelID批量生成view.aspx
        /// </summary>
        /// <param name="iChannelID">需要生成图片的频道ID</param>
        public void MakeAllView(int iChannelID)
        {
            try
            {
                var rd = new JcPictureRSet();
                // Every picture in the channel is visited in newest-first order, and each one
                // reloads its own record in MakeView.
                rd.SearchPicture(iChannelID, "", DAL.Picture.JcPictureRSet.SearchOptions.Adder, "", -1
                    , -1, -1, -1, -1, JcPictureRSet.OrderOptions.AddTimeDesc);
                while (rd.MoveNext())
                {
                    MakeView(rd["ID"].ToInt());
                }
            }
            catch (Exception ex)
            {
                throw new JcHtmlException("生成频道为[" + iChannelID.ToString() + "]图片HTML文件时出现异常:" + ex.Message);
            }
        }
        #endregion
    }
}
