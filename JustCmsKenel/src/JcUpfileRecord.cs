/*
 * Logs uploaded files in JT_Upfile. AddUpfileLog fills a new record with key 0, sets the path,
 * uploader, time, extension, original name and type columns, and inserts it. Any failure is
 * rethrown with a message saying it happened while logging the upload.
 */
using System;

using Just.DataBase;
using Just.CmsKenel.DAL.Member;

namespace Just.CmsKenel {
    public class JcUpfileRecord:JcRecord {
        public JcUpfileRecord(int iID) {
            JKeyValue = iID;
            JTableName = "JT_Upfile";
        }
        public static void AddUpfileLog(string sFilePath,string sAdder,DateTime tAddTime,string sFileExt,string sOldName,int iFileType) {
            try {
                JcUpfileRecord ur = new JcUpfileRecord(0);
                ur.FillTable();
                ur["FilePath"] = sFilePath;
                ur["Adder"] = sAdder;
                ur["AddTime"] = tAddTime;
                ur["FileExt"] = sFileExt;
                ur["OldName"] = sOldName;
                ur["FileType"] = iFileType;
                ur.Insert();
            } catch (Exception e) {
                throw (new Exception("添加上传日志时出错：" + e.Message));
            }
        }
    }
}
