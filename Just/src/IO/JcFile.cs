/*
 * Provides thin static wrappers over System.IO.Path that split a path into file name, name without
 * extension, extension and directory. A further helper writes a string to a new file in a named
 * encoding.
 */
using System;
using System.IO;

namespace Just.IO
{
    /// <summary>
    /// 文件类
    /// C：2010-03-02 16:13
    /// </summary>
    public class JcFile
    {
        /// <summary>
        /// 构造器
        /// </summary>
        public JcFile()
        {
        }

        /// <summary>
        /// 文件名（包括扩展名）
        /// </summary>
        /// <param name="path">文件路径</param>
        /// <returns>文件名（包括扩展名）</returns>
        public static string GetFileNameEx(string path)
        {
            return Path.GetFileName(path);
        }

        /// <summary>
        /// 文件名（不包括扩展名）
        /// </summary>
        /// <param name="path">文件路径</param>
        /// <returns>文件名（不包括扩展名）</returns>
        public static string GetFileName(string path)
        {
            return Path.GetFileNameWithoutExtension(path);
        }

        /// <summary>
        /// 文件扩展名
        /// </summary>
        /// <param name="path">文件全路径</param>
        /// <returns>文件扩展名</returns>
        public static string GetFileEx(string path)
        {
            // Path.GetExtension includes the leading dot, so "report.pdf" gives ".pdf".
            return Path.GetExtension(path);
        }

        /// <summary>
        /// 文件路径（不包括文件本身）
        /// </summary>
        /// <param name="path">文件全路径</param>
        /// <returns>文件路径（不包括文件本身）</returns>
        public static string GetFilePath(string path)
        {
            // For "C:\docs\a.txt" this returns "C:\docs", without a trailing separator.
            return Path.GetDirectoryName(path);
        }
        /// <summary>
        /// 在指定的路径下创建新文件
        /// </summary>
        /// <param name="sPath">文件路径名</param>
        /// <param name="sContent">要写入文件的内容</param>
        /// <param name="sEncoding">编码方式</param>
        public static void CreateFile(string sPath, string sContent, string sEncoding) 
        {
            FileStream fileStream = null;
            try
            {
                // File.Create replaces any existing file at sPath.
                fileStream = File.Create(sPath);
                // An unknown encoding name makes GetEncoding throw ArgumentException, which the
                // catch below wraps. GetBytes writes no byte-order mark.
                byte[] bContent = System.Text.Encoding.GetEncoding(sEncoding).GetBytes(sContent);
                fileStream.Write(bContent, 0, bContent.Length);
                fileStream.Close();
            }
            catch (Exception e)
            {
                // The original exception type is lost; callers see a plain Exception with the
                // message appended.
                throw new Exception("建立新文件时出现异常：" + e.Message);
            }
            finally 
            {
                if (null != fileStream) 
                {
                    // Closing again after the close in the try block is harmless, and it also
                    // releases the file when writing failed.
                    fileStream.Close();
                }
            }
        }
    }
}
