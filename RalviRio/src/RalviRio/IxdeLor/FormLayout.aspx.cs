/*
 * Lets a user pick hidden optional form-layout elements and turn them back on. Page_Load maps the
 * "layout" query code to a layout option, loads that option's elements for the channel, and binds
 * those that are invisible but optional. On postback Page_Load runs again before btnMore_Click, so
 * the option and channel fields are rebuilt from the query string. The click handler then saves
 * the selected names as visible.
 */
using System;
using System.Collections.Generic;
using System.Web.UI;

using Just.CmsKenel;
using Just.CmsKenel.Model;

namespace RalviRio.IxdeLor
{
    public partial class FormLayout : JcPage
    {
        /// <summary>
        /// Article stays the default when "layout" is missing or holds an unlisted code.
        /// </summary>
        private JcLayoutOption euOption = JcLayoutOption.Article;
        private int iChannelID = 0;

        protected void Page_Load(object sender, EventArgs e)
        {
            #region 参数判断

            if (Request.QueryString["layout"] != null)
            {
                string layout = Request.QueryString["layout"];
                iChannelID = GetRequestInt("channelid", 0);

                // Codes 1 to 4 choose the read layouts and 100 to 400 the matching write layouts.
                // For example, "300" picks ImageWrite.
                switch (layout)
                {
                    case "1":
                        euOption = JcLayoutOption.Article;
                        break;
                    case "100":
                        euOption = JcLayoutOption.ArticleWrite;
                        break;
                    case "2":
                        euOption = JcLayoutOption.Content;
                        break;
                    case "200":
                        euOption = JcLayoutOption.ContentWrite;
                        break;
                    case "3":
                        euOption = JcLayoutOption.Image;
                        break;
                    case "300":
                        euOption = JcLayoutOption.ImageWrite;
                        break;
                    case "4":
                        euOption = JcLayoutOption.Download;
                        break;
                    case "400":
                        euOption = JcLayoutOption.DownloadWrite;
                        break;
                }
            }
            #endregion

            List<JcLayoutElement> elements = JcLayoutConfig.LoadElements(euOption, iChannelID);

            // Only elements that are both hidden and optional are offered. lblCount shows how many
            // there are.
            List<JcLayoutElement> invElements = elements.FindAll(element => {
                    if (!element.Visible && element.Optional) return true;
                    else return false;
                }
                );

            dlLayout.DataSource = invElements;
            dlLayout.DataBind();
            lblCount.Text = invElements.Count.ToString();
        }

        protected void btnMore_Click(object sender, EventArgs e)
        {
            // hidLayout holds element names separated by '|'. For example, "|Title|Author|" trims
            // to "Title|Author" and becomes {Title: true, Author: true}.
            string invLayout = hidLayout.Value;

            invLayout = invLayout.Trim('|');

            if (invLayout != string.Empty)
            {
                string[] Layout = invLayout.Split('|');

                Dictionary<string, bool> newValue = new Dictionary<string, bool>();
                foreach (string item in Layout)
                {
                    // Dictionary.Add throws on a repeated name, so a duplicate in hidLayout stops
                    // the update.
                    newValue.Add(item, true);
                }

                JcLayoutConfig.Update(euOption, newValue, iChannelID);

                // After saving, the script alerts, reloads the opener passed through
                // dialogArguments and closes the dialog. An empty selection skips both the save
                // and the script.
                ClientScript.RegisterStartupScript(GetType(), "key", "<script language=javascript>alert('追加表单成功');window.dialogArguments.location.reload();window.close();</script>");
            }
        }
    }
}
