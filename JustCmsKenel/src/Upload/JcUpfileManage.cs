/*
 * Lists the directories, then the files, directly inside a web path kept under a limit path, as
 * DataTable rows with name, size in KB, extension, creation time and path. Directories come first,
 * with extension "dir" and size 0.
 */
using System;
using System.Data;
using System.IO;
using System.Web;
using Just.CmsKenel;

namespace Just.CmsKenel.Upload
{
    /// <summary>
    /// 后台磁盘文件管理
    /// </summary>
    public class JcUpfileManage
    {
        public JcUpfileManage()
        {
        }

        /// <summary>
        /// 获取磁盘文件列表
        /// </summary>
        /// <param name="sPath">相对路径</param>
        /// <param name="sLimitPath">管理的根目录</param>
        /// <returns></returns>
        public DataTable GetFilesByDirectory(string sPath, string sLimitPath)
        {
            //防止通过 ".." 返回父目录
            sPath = sPath.Replace(".", "");
            // Ensures a trailing separator so that the relative paths built below join as sPath +
            // name.
            if (!(sPath.EndsWith("/") || sPath.EndsWith("\\")))
            {
                sPath = sPath + "/";
            }

            //判断目录是否在被限制的目录上,如果不是限制目录,强制使用被限制目录
            if (!sPath.StartsWith(sLimitPath, StringComparison.CurrentCultureIgnoreCase))
            {
                // The comparison ignores case; e.g. with limit "/upload/" a request for "/bin/"
                // lists "/upload/" instead.
                sPath = sLimitPath;
            }

            // Directory.GetDirectories and GetFiles throw when the mapped folder doesn't exist;
            // nothing here catches that.
            string str = HttpContext.Current.Server.MapPath(sPath);
            string[] dirs = Directory.GetDirectories(str, "*.*", SearchOption.TopDirectoryOnly);
            string[] files = Directory.GetFiles(str, "*.*", SearchOption.TopDirectoryOnly);
            DataTable dt = new DataTable();
            dt.Columns.Add("FileName", typeof(string));
            dt.Columns.Add("FileSize", typeof(double));
            dt.Columns.Add("FileExt", typeof(string));
            dt.Columns.Add("UploadTime", typeof(string));
            dt.Columns.Add("RelativePath", typeof(string));
            int num = 1;
            foreach (string dir in dirs)
            {
                DataRow row = dt.NewRow();
                DirectoryInfo info = new DirectoryInfo(dir);
                // The name is the full path minus the mapped folder path.
                row["FileName"] = dir.Substring(str.Length, dir.Length - str.Length);
                row["FileExt"] = "dir";
                row["FileSize"] = 0;
                row["UploadTime"] = info.CreationTime;
                row["RelativePath"] = sPath + dir.Substring(str.Length, dir.Length - str.Length);
                dt.Rows.Add(row);
            }
            foreach (string file in files)
            {
                DataRow row2 = dt.NewRow();
                FileInfo info2 = new FileInfo(file);
                row2["FileName"] = Path.GetFileName(file);
                string sExt = Path.GetExtension(file);
                // Extension without its dot, e.g. ".jpg" gives "jpg"; a file without an extension
                // gives "".
                row2["FileExt"] = sExt.Length > 0 ? sExt.Substring(1, sExt.Length - 1) : "";
                // Bytes to KB with two decimals: 1536 bytes gives 1.5.
                row2["FileSize"] = System.Math.Round(((info2.Length / 1024.0)), 2);
                row2["UploadTime"] = info2.CreationTime;
                row2["RelativePath"] = sPath + Path.GetFileName(file);
                dt.Rows.Add(row2);
            }

            return dt;
        }

    }
}
