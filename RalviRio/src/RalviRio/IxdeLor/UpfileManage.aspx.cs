/*
 * Admin file browser for the upload area. The type query value picks a subfolder of RootPath plus
 * "Upfile/" and its allowed extensions. The page lists that folder, uploads into it, creates
 * folders under it and deletes from it. Page_Load sets sUploadPath and sAllowType on every request
 * before any button handler runs, and the handlers use them as the root that a requested Path must
 * start with. InitUpfileList rebuilds the listing, title, parent link and view links from the Path
 * and View values, and each handler calls it afterwards to show the change. GetFileIcon and
 * GetFileMiniImage build each entry's HTML for the text and thumbnail views.
 */
using System;
using System.Data;
using Just.CmsKenel;
using Just.CmsKenel.Cache;
using Just.CmsKenel.Upload;
using Just.Web;
using Just.WebControls;
using Just.DataBase;
using System.IO;
using System.Web;
using System.Web.UI.WebControls;
using Just.Utility;
 

namespace RalviRio.IxdeLor
{
    public partial class UpfileManage : JcPage 
    {
        /// <summary>
        /// Set fresh for each page instance, so the subfolder Page_Load appends never stacks across
        /// requests. For example, RootPath "/" gives "/Upfile/", which becomes "/Upfile/file/" for
        /// type=file.
        /// </summary>
        string sUploadPath = JcGlobalMessage.GetMessage().RootPath + "Upfile/";

        /// <summary>
        /// Comma-separated extensions passed to the uploader as its allowed list.
        /// </summary>
        string sAllowType = "";


        protected void Page_Load(object sender, EventArgs e)
        {
            CheckAdminPage("");

            string sType = Request.QueryString["type"];
            // A missing or unknown type falls back to the image folder and image extensions, the
            // same as type=image.
            switch (sType)
            {
                case "image":
                    sUploadPath = sUploadPath + "image/";
                    sAllowType = "jpg,gif,png,jpeg,bmp";
                    break;
                case "file":
                    sUploadPath = sUploadPath + "file/";
                    sAllowType = "rar,txt,doc,zip";
                    break;
                case "flash":
                    sUploadPath = sUploadPath + "flash/";
                    sAllowType = "swf";
                    break;
                case "media":
                    sUploadPath = sUploadPath + "media/";
                    sAllowType = "avi,rm,wmv,cd,rmvb,dvd,mp3,wma,wav";
                    break;
                default:
                    sAllowType = "jpg,gif,png,jpeg,bmp";
                    sUploadPath = sUploadPath + "image/";
                    break;
            }
            // Only the first request builds the list here; on postbacks the handlers rebuild it
            // after they act.
            if(!IsPostBack)
            {
                InitUpfileList();
            }
        }

        private void InitUpfileList()
        {
            // Example with sUploadPath "/Upfile/file/": Path "/Upfile/file/docs" becomes
            // "/Upfile/file/docs/". Path "/Other/", or any path holding "..", falls back to the
            // upload root. The prefix test ignores case.
            string sCurPath = base.GetRequestString("Path", sUploadPath);
            if (!sCurPath.EndsWith("/") && !sCurPath.EndsWith("\\"))
            {
                sCurPath = sCurPath + "/";
            }
            if (!sCurPath.StartsWith(sUploadPath, StringComparison.CurrentCultureIgnoreCase) || sCurPath.Contains(".."))
            {
                sCurPath = sUploadPath;
            }
            DataTable dtbData;
            if (sCurPath.Length > 0)
            {
                spnFileManageTitle.Text = "当前目录: " + HttpUtility.HtmlEncode(sCurPath);
                JcUpfileManage fm3 = new JcUpfileManage();
                dtbData = fm3.GetFilesByDirectory(sCurPath, sUploadPath);

                // The parent link appears only below the root; this Equals check is
                // case-sensitive, unlike the prefix test above.
                if (!sCurPath.Equals(sUploadPath))
                {
                    // Drops the trailing slash, then keeps everything up to the last '/'. For
                    // example, "/Upfile/file/docs/" becomes "/Upfile/file/docs" and then
                    // "/Upfile/file/".
                    string sParentPath = sCurPath.Substring(0, sCurPath.Length - 1);
                    spnParent.Text = string.Format("<a href=\"?type={3}&View={2}&Path={1}\"><img src=\"{0}skin/just/fileicon/parent.gif\" alt=\"返回上一层\"></a>"
                        , JcGlobalMessage.GetMessage().RootPath
                        , HttpUtility.UrlEncode(sParentPath.Substring(0, sParentPath.LastIndexOf("/") + 1))
                        , HttpUtility.UrlEncode(base.GetRequestString("View", "Text"))
                        , HttpUtility.UrlEncode(base.GetRequestString("type", "image"))
                        );

                }
            }
            else
            {
                spnFileManageTitle.Text = "当前目录: " + HttpUtility.HtmlEncode(sUploadPath);
                JcUpfileManage fm3 = new JcUpfileManage();
                dtbData = fm3.GetFilesByDirectory(sUploadPath, sUploadPath);
            }

            // MiniImage selects the thumbnail list; any other View value, including none, uses the
            // text list.
            if (base.GetRequestString("View", "").Equals("MiniImage"))
            {
                dlFileList2.DataSource = dtbData;
                dlFileList2.DataBind();
            }
            else
            {
                dlFileList.DataSource = dtbData;
                dlFileList.DataBind();
            }

            // Both links carry the current type and path, so switching views stays in the same
            // folder.
            divViewMode.InnerHtml = string.Format("[<a href=\"?type={0}&View=Text&Path={1}\">文字</a>] &nbsp; &nbsp; [<a href=\"?type={0}&View=MiniImage&Path={1}\">缩略图</a>]",
                HttpUtility.UrlEncode(base.GetRequestString("type", "image")),
                HttpUtility.UrlEncode(sCurPath));
        }

        /// <summary>
        /// Compares full physical paths, each given exactly one trailing separator. This stops a
        /// sibling such as ...\image2\ from passing as inside ...\image\. The comparison ignores
        /// case.
        /// </summary>
        private bool IsInUploadPath(string sPhysicalPath)
        {
            string sBase = System.IO.Path.GetFullPath(Server.MapPath(sUploadPath)).TrimEnd(System.IO.Path.DirectorySeparatorChar) + System.IO.Path.DirectorySeparatorChar;
            string sFull = System.IO.Path.GetFullPath(sPhysicalPath).TrimEnd(System.IO.Path.DirectorySeparatorChar) + System.IO.Path.DirectorySeparatorChar;
            return sFull.StartsWith(sBase, StringComparison.OrdinalIgnoreCase);
        }


        /// <summary>
        /// Builds one text-view entry. An entry whose extension is "dir" links back to this page
        /// with Path set to its relative path. A file links to the OpenFile script with its
        /// relative path. The icon is the gif named after the extension.
        /// </summary>
        protected string GetFileIcon(string sFileExt,string sFileName,string sRelativePath)
        {
            string sContent = "";
            if (sFileExt.Equals("dir"))
            {
                sContent = string.Format("<a href=\"?type={5}&View={4}&Path={3}\"><img src=\"{0}skin/just/fileicon/{1}.gif\" alt=\"单击打开目录\" class=\"btnIcon\" />&nbsp;{2}</a>"
                                , JcGlobalMessage.GetMessage().RootPath
                                , sFileExt
                                , sFileName
                                , sRelativePath
                                , HttpUtility.UrlEncode(base.GetRequestString("View", "Text"))
                                , HttpUtility.UrlEncode(base.GetRequestString("type", "image"))
                                );
            }
            else
            {
                sContent = string.Format("<a href=\"#;\" onclick=\"OpenFile('{3}')\"><img src=\"{0}skin/just/fileicon/{1}.gif\" style=\"margin-bottom:-3px\" />&nbsp;{2}</a>"
                                , JcGlobalMessage.GetMessage().RootPath
                                , sFileExt
                                , sFileName
                                , sRelativePath
                                );
            }
            return sContent;
        }

        /// <summary>
        /// Thumbnail counterpart of GetFileIcon, drawn at 120x90. Folders show dir.gif. A file
        /// shows itself when JcString.Instr finds its extension in the image list, and otherwise
        /// shows its extension's icon. Clicking a file calls OpenFile.
        /// </summary>
        protected string GetFileMiniImage(string sFileExt, string sFileName, string sRelativePath)
        {
            string sContent = "";
            if (sFileExt.Equals("dir"))
            {
                sContent = string.Format("<a href=\"?type={5}&View={4}&Path={3}\"><img src=\"{0}skin/just/fileicon/dir.gif\" alt=\"单击打开目录\" class=\"btnIcon\" width=\"120\" height=\"90\" /></a>"
                                , JcGlobalMessage.GetMessage().RootPath
                                , sFileExt
                                , sFileName
                                , sRelativePath
                                , HttpUtility.UrlEncode(base.GetRequestString("View", "Text"))
                                , HttpUtility.UrlEncode(base.GetRequestString("type", "image"))
                                );
            }
            else
            {
                sContent = string.Format("<a href=\"#;\" onclick=\"OpenFile('{4}')\"><img src=\"{3}\" style=\"margin-bottom:-3px\" width=\"120\" height=\"90\" /></a>"
                                , JcGlobalMessage.GetMessage().RootPath
                                , sFileExt
                                , sFileName
                                , JcString.Instr("jpg,gif,png,jpeg,bmp", sFileExt) ? sRelativePath : JcGlobalMessage.GetMessage().RootPath + "skin/just/fileicon/" + sFileExt + ".gif"
                                , sRelativePath
                                );
            }
            return sContent;
        }

        protected void btnUploadNew_Click(object sender, EventArgs e)
        {
            
            try
            {
                JcFileUpload jfu = new JcFileUpload(FileUpload1.PostedFile);
                // Removes every dot from the requested path, adds a trailing slash, and falls back
                // to the upload root when the result does not start with sUploadPath.
                string sCurPath = base.GetRequestString("Path", sUploadPath).Replace(".","");
                if (!sCurPath.EndsWith("/") && !sCurPath.EndsWith("\\"))
                {
                    sCurPath = sCurPath + "/";
                }
                if (!sCurPath.StartsWith(sUploadPath, StringComparison.CurrentCultureIgnoreCase))
                {
                    sCurPath = sUploadPath;
                }
                // Checks the file against the current type's extensions and saves it under a GUID
                // name in the current folder. Only JcFileUploadException is caught and shown; any
                // other exception leaves the handler.
                jfu.AllowedFileExt = sAllowType;
                jfu.NamingType = JcFileUpload.FileNamingOption.AutoGuid;
                jfu.SavePath = sCurPath;
                jfu.Upload();
                JcMessageBox.Show(this.Page, "文件上传成功！");
                InitUpfileList();
            }
            catch (JcFileUploadException ex)
            {
                JcMessageBox.Show(this.Page, ex.Message);
            }
        }
 
        protected void btnCreateNewFolder_Click(object sender, EventArgs e)
        {
            // Uses the same path handling as the upload handler: dots removed, trailing slash
            // added, then the fallback to the root.
            string sCurPath = base.GetRequestString("Path", sUploadPath).Replace(".", "");
            if (!sCurPath.EndsWith("/") && !sCurPath.EndsWith("\\"))
            {
                sCurPath = sCurPath + "/";
            }
            if (!sCurPath.StartsWith(sUploadPath, StringComparison.CurrentCultureIgnoreCase))
            {
                sCurPath = sUploadPath;
            }
            // Joins the typed name onto the current folder, maps it to disk, and checks the
            // physical result with IsInUploadPath. When the result lies outside the root, nothing
            // is created and the list is refreshed with no message.
            string s = Server.MapPath(sCurPath + txtNewFolderName.Text + "/");
            if (!IsInUploadPath(s))
            {
                InitUpfileList();
                return;
            }
            // An existing folder is left as it is, and the success message below still appears.
            if(!Directory.Exists(s))
            {
                Directory.CreateDirectory(s);
            }
            InitUpfileList();
            JcMessageBox.Show(this.Page, "创建目录成功！");
        }
        protected void btnDel_Command(object sender, CommandEventArgs e)
        {
            // The argument is the entry's virtual path, and it is deleted only when it starts with
            // sUploadPath, ignoring case. A command name of "dir" deletes the folder and all its
            // contents; any other name deletes a single file.
            string sPath = Convert.ToString(e.CommandArgument);
            if (sPath.StartsWith(sUploadPath, StringComparison.CurrentCultureIgnoreCase))
            {
                if (e.CommandName.Equals("dir", StringComparison.CurrentCultureIgnoreCase))
                {
                    Directory.Delete(Server.MapPath(sPath),true);
                }
                else
                {
                    File.Delete(Server.MapPath(sPath));
                }
            }
            // The refresh and message run whether or not the prefix check allowed the delete.
            InitUpfileList();
            JcMessageBox.Show(this.Page, "删除[" + sPath + "]成功！");
        }
 
    }
}
