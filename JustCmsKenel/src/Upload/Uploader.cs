/*
 * Receives a file posted as NewFile, saves it under the user files directory and replies with a
 * script that calls window.parent.OnUploadCompleted. OnLoad answers 202 for a missing or empty
 * file or a refused name, and 203 when no member is logged in. Otherwise it picks a free file
 * name, saves the file and reports 0, or 201 when the name had to change. Every reply goes through
 * SendResults, which ends the response.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;

namespace Just.CmsKenel.Upload {
    public class Uploader : FileWorkerBase {
        protected override void OnLoad(EventArgs e) {
            System.Web.HttpPostedFile oFile = Request.Files["NewFile"];

            //验证文件是否已上传
            if (oFile == null || oFile.ContentLength == 0) {
                SendResults(202);
            } else {
                int iErrorNumber = 0;
                string sFileUrl = "";
                string sType = "";
                // Path.GetFileName drops any client-supplied directory part, so only the bare name
                // is used for saving.
                string sFileName =Path.GetFileName(oFile.FileName);
                if (!DAL.Member.JcMemberRecord.IsLogin())
                {
                    SendResults(203);
                    return;
                }
                if (IsDeniedFileName(sFileName))
                {
                    SendResults(202);
                    return;
                }
                
               
                //允许上传多个同名文件
                //那么为了区分文件之间的不同
                //发送不同的错误信息201
                int i = 0;
                // Each pass tries the current name, and an existing file bumps the counter and
                // retries, e.g. a.txt then a(1).txt then a(2).txt; the loop ends only once a file
                // is saved under a free name.
                while (true)
                {
                    string sFilePath = "";
                    if (Request.QueryString["Type"] != null)
                    {
                        // The Type query value is stripped of every non-word character and used as
                        // a subfolder, e.g. Image becomes Image/; without it, files go straight
                        // into the base directory.
                        sType = new Regex(@"[^\w]", RegexOptions.Compiled).Replace(Request.QueryString["Type"], "") + @"/";
                    }
                    sFilePath = Path.Combine(UserFilesDirectory + sType, sFileName);
                    //检查文件是否已存在
                    //如果文件已存在则重新命名
                    if (File.Exists(sFilePath))
                    {
                        i++;
                        sFileName = Path.GetFileNameWithoutExtension(oFile.FileName) + "(" + i + ")" +
                                Path.GetExtension(oFile.FileName);
                        // 201 tells the caller that the saved name differs from the one sent.
                        iErrorNumber = 201;
                    }
                    else
                    {
                        oFile.SaveAs(sFilePath);
                        // The URL is built from the public path while the save used the directory
                        // path; both share the same subfolder and name.
                        sFileUrl = UserFilesPath + sType + sFileName;
                        break;
                    }
                }
                    SendResults(iErrorNumber, sFileUrl, sFileName);
           }
        }
        private static readonly string[] DeniedExtensions = {
            ".aspx", ".asp", ".ashx", ".asmx", ".ascx", ".asax", ".asa", ".axd", ".svc", ".soap", ".rem",
            ".master", ".config", ".cs", ".vb", ".cshtml", ".vbhtml", ".shtml", ".shtm", ".stm", ".cer",
            ".cdx", ".htr", ".idc", ".php", ".jsp", ".exe", ".dll", ".bat", ".cmd", ".com", ".pl", ".cgi"
        };
        private static bool IsDeniedFileName(string fileName)
        {
            // Names containing a semicolon or colon, or ending in a dot or space, are refused
            // before the extension is checked.
            if (fileName.IndexOfAny(new[] { ';', ':' }) >= 0 || fileName.EndsWith(".") || fileName.EndsWith(" "))
                return true;
            // The extension is compared in lower case, so Page.ASPX matches .aspx; a name without
            // an extension gives an empty string, which is not in the list.
            string ext = Path.GetExtension(fileName).ToLowerInvariant();
            return Array.IndexOf(DeniedExtensions, ext) >= 0;
        }
        void SendResults(int errorNumber)
        {
            SendResults(errorNumber, "", "", "");
        }
        void SendResults(int errorNumber, string fileUrl, string fileName)
        {
            SendResults(errorNumber, fileUrl, fileName, "");
        }
        void SendResults(int errorNumber, string fileUrl, string fileName, string customMsg)
        {
                Response.Clear();
                Response.Write(@"<script type=""text/javascript"">");
                // Single quotes in the arguments are escaped with a backslash, so each value stays
                // inside its JavaScript string literal.
                Response.Write("window.parent.OnUploadCompleted(" + errorNumber + ",'" +
                    fileUrl.Replace("'", "\\'") +
                    "','" + fileName.Replace("'", "\\'") + "','" + customMsg.Replace("'", "\\'") + "') ;");
                Response.Write(@"</script>");
                // Response.End stops the page, so nothing else is written after the script.
                Response.End();
        }
    }
}
