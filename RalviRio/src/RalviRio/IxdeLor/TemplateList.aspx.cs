/*
 * Admin file browser for the site's Template folder. On the first load, it takes the directory
 * from the Path query value (default RootPath + "Template/"), gets its entries from
 * JcUpfileManage.GetFilesByDirectory, and binds them to dlFileList. When the directory is below
 * the root, it also builds an "up one level" link. GetFileIcon and GetFileMiniImage turn one entry
 * into HTML, as an icon link or as a 120x90 thumbnail. Directory links point back to this page
 * with a new Path and carry the View and type query values along, so the chosen view survives
 * navigation. File links call a client-side OpenFile function instead.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Just.Web;
using Just.WebControls;
using Just.CmsKenel;
using Just.CmsKenel.Upload;
using Just.Utility;

namespace RalviRio.IxdeLor
{
    public class TemplateList : JcPage
    {
        protected HtmlForm form1;
        protected JcSpan spnFileManageTitle;
        protected JcSpan spnParent;
        protected DataList dlFileList;

        /// <summary>
        /// The Template root is also the default Path. Comparing against it decides whether a
        /// parent link is shown.
        /// </summary>
        private string sUploadPath = JcGlobalMessage.GetMessage().RootPath + "Template/";
        private string sAllowType = "";

        /// <summary>
        /// 页面载入事件
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">EventArgs</param>
        protected void Page_Load(object sender, EventArgs e)
        {
            CheckAdminPage("");
            if (!IsPostBack)
            {
                InitUpfileList();
            }
        }

        /// <summary>
        /// 初始化动态文件列表
        /// </summary>
        private void InitUpfileList()
        {
            string sPath = GetRequestString("Path",sUploadPath);
            // A trailing slash is added so that "/Template/css" and "/Template/css/" behave alike
            // in the root comparison and in the parent-path step below.
            if (!sPath.EndsWith("/") && !sPath.EndsWith("\\"))
            {
                sPath = sPath + "/";
            }
            if (sPath.Length > 0)
            {
                spnFileManageTitle.Text = "当前目录: " + HttpUtility.HtmlEncode(sPath);
                JcUpfileManage jcUpfileManage = new JcUpfileManage();
                DataTable dtFileList = jcUpfileManage.GetFilesByDirectory(sPath, sUploadPath);
                if (!sPath.Equals(sUploadPath))
                {
                    // Worked example: "/Template/css/img/" loses its final slash to become
                    // "/Template/css/img". Cutting after the last "/" then gives the parent
                    // "/Template/css/".
                    string sParentPath = sPath.Substring(0, sPath.Length - 1);
                    // Placeholders: {0} is the site root for the icon, {1} is the parent path, {2}
                    // is View (default "Text"), and {3} is type (default "image"). All of them
                    // except the root are URL-encoded.
                    spnParent.Text = string.Format(
                        "<a href=\"?type={3}&View={2}&Path={1}\"><img src=\"{0}skin/just/fileicon/parent.gif\" alt=\"返回上一层\"></a>", 
                        JcGlobalMessage.GetMessage().RootPath,
                        HttpUtility.UrlEncode(sParentPath.Substring(0, sParentPath.LastIndexOf("/") + 1)),
                        HttpUtility.UrlEncode(GetRequestString("View", "Text")),
                        HttpUtility.UrlEncode(GetRequestString("type","image")));
                }
                dlFileList.DataSource = dtFileList;
                dlFileList.DataBind();
            }
            else
            {
                spnFileManageTitle.Text = "当前目录: " + sUploadPath;
                JcUpfileManage jcUpfileManage = new JcUpfileManage();
                DataTable dtFileList = jcUpfileManage.GetFilesByDirectory(sUploadPath, sUploadPath);
                dlFileList.DataSource = dtFileList;
                dlFileList.DataBind();
            }
        }

        /// <summary>
        /// For a "dir" entry (case-sensitive match), this builds a link that reopens the page at
        /// sRelativePath. For any other entry, it shows the icon named after the extension, such as
        /// fileicon/css.gif, and calls OpenFile.
        /// </summary>
        protected string GetFileIcon(string sFileExt, string sFileName, string sRelativePath)
        {
            string sBacktext = "";
            if (sFileExt.Equals("dir"))  //判断是否为目录
            {
                string sFileIcon = "<a href=\"?type={5}&View={4}&Path={3}\"><img src=\"{0}skin/just/fileicon/{1}.gif\" alt=\"单击打开目录\" class=\"btnIcon\" />&nbsp;{2}</a>";
                sBacktext = string.Format(sFileIcon, 
                    JcGlobalMessage.GetMessage().RootPath,
                    sFileExt,
                    sFileName,
                    sRelativePath,
                    HttpUtility.UrlEncode(GetRequestString("View","Text")),
                    HttpUtility.UrlEncode(GetRequestString("type","image")));
            }
            else
            {
                string sFileIcon = "<a href=\"#;\" onclick=\"OpenFile('{3}')\"><img src=\"{0}skin/just/fileicon/{1}.gif\" style=\"margin-bottom:-3px\" />&nbsp;{2}</a>";
                sBacktext = string.Format(sFileIcon, 
                    JcGlobalMessage.GetMessage().RootPath,
                    sFileExt,
                    sFileName,
                    sRelativePath.Replace(JcGlobalMessage.GetMessage().RootPath + "Template/","")); //目录文件夹属性
            }
            return sBacktext;
        }
 
        /// <summary>
        /// Same directory handling as GetFileIcon, but drawn at 120x90. For files, OpenFile gets
        /// the full sRelativePath here, without the Template prefix removed.
        /// </summary>
        protected string GetFileMiniImage(string sFileExt, string sFileName, string sRelativePath)
        {
            string sBacktext = "";
            if (sFileExt.Equals("dir"))  //判断是否为目录
            {
                string sFileIcon = "<a href=\"?type={5}&View={4}&Path={3}\"><img src=\"{0}skin/just/fileicon/dir.gif\" alt=\"单击打开目录\" class=\"btnIcon\" width=\"120\" height=\"90\" /></a>";
                sBacktext = string.Format(sFileIcon,
                    JcGlobalMessage.GetMessage().RootPath,
                    sFileExt,
                    sFileName,
                    sRelativePath,
                    HttpUtility.UrlEncode(GetRequestString("View", "Text")), 
                    HttpUtility.UrlEncode(GetRequestString("type", "image")));
            }
            else //判断是否为目录文件夹属性
            {
                string sFileIcon = "<a href=\"#;\" onclick=\"OpenFile('{4}')\"><img src=\"{3}\" style=\"margin-bottom:-3px\" width=\"120\" height=\"90\" /></a>";
                sBacktext = string.Format(sFileIcon,
                    JcGlobalMessage.GetMessage().RootPath,
                    sFileExt,
                    sFileName,
                    JcString.Instr("jpg,gif,png,jpeg,bmp", sFileExt) ?  sRelativePath : (JcGlobalMessage.GetMessage().RootPath + "skin/just/fileicon/" + sFileExt + ".gif"),
                    sRelativePath); //目录文件夹属性
            }
            return sBacktext;
        }
 
    }
}
