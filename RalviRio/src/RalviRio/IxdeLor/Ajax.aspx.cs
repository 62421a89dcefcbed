/*
 * Answers an AJAX request for the sub-classes of a channel. When the query "type" is "subclass" in
 * any letter case, it reads ChannelID and ParentID (each -1 if absent). It then writes the
 * matching rows from JcClassRSet.GetClassByParentID to the response as a JavaScript array literal.
 * For any other or missing type, this code writes nothing.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Text;
using Just.CmsKenel;
using Just.DataBase;

namespace RalviRio.IxdeLor
{
    public class AjaxHandler : JcPage
    {
        /// <summary>
        /// 页面载入事件
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">EventArgs</param>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (Request.QueryString["type"] != null)
            {
                switch (Request.QueryString["type"].ToLower())
                {
                    case "subclass":  //子栏目AJAX加载及输出
                        OutputSubClass(GetRequestInt("ChannelID", -1), GetRequestInt("ParentID",-1));
                        break;
                    default:
                        break;
                }
            }
        }

        private void OutputSubClass(int iChannelID, int iParentID)
        {
            StringBuilder sbReturn = new StringBuilder();
            sbReturn.Append("[");
            DataTable dtTmp = JcClassRSet.GetClassByParentID(iChannelID, iParentID);
            for (int i = 0; i < dtTmp.Rows.Count; i++)
            {
                // A comma goes before every element except the first, so the array has no trailing
                // comma.
                if (i > 0)
                {
                    sbReturn.Append(",");
                }
                // Each row becomes something like {ClassID:5, ClassTitle:'News', ParentID:2}, with
                // the doubled braces giving literal braces. The keys are unquoted, so the output
                // is a JavaScript literal rather than strict JSON. The title is escaped by
                // JavaScriptStringEncode so that quotes inside it cannot end the single-quoted
                // string.
                sbReturn.AppendFormat("{{ClassID:{0}, ClassTitle:'{1}', ParentID:{2}}}",
                    dtTmp.Rows[i]["ID"], HttpUtility.JavaScriptStringEncode(Convert.ToString(dtTmp.Rows[i]["Title"])), dtTmp.Rows[i]["ParentID"]);
            }
            sbReturn.Append("]");
            Response.Write(sbReturn.ToString());
        }
    }
}
