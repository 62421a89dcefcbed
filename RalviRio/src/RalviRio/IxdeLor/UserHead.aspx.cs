/*
 * Builds the avatar picker by listing every file in the skin's head folder under the site root
 * path. Each file name, without its extension, becomes one "Head" row bound to dlHeadList.
 */
using System;
using System.Data;
using System.IO;
using Just.CmsKenel;

namespace RalviRio.IxdeLor
{
	public class UserHead : JcPage
	{
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.WebControls.DataList dlHeadList;


        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                DataTable dtblHeadTemp = new DataTable();
                dtblHeadTemp.Columns.Add("Head", typeof(string));

                // GetFiles throws if the folder is missing; the catch then logs it and the list
                // stays unbound.
                string[] sPhotoArry = System.IO.Directory.GetFiles(Server.MapPath(JcGlobalMessage.GetMessage().RootPath + "skin/just/head/"));

                for (int i = 0; i < sPhotoArry.Length; i++)
                {
                    DataRow row = dtblHeadTemp.NewRow();
                    // Only the bare name is kept, so "a.gif" and "a.png" would both give "a".
                    row["Head"] = Path.GetFileNameWithoutExtension(sPhotoArry[i]);
                    dtblHeadTemp.Rows.Add(row);
                }

                this.dlHeadList.DataSource =dtblHeadTemp;
                this.dlHeadList.DataBind();

            }
            catch (Exception err)
            {
                WriteLog("载入用户头像列表时出现异常:" + err.Message, LogType.Error);
            }
        }

	}
}//Namespace
