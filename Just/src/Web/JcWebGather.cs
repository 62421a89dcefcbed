/*
 * Fetches web pages with WebRequest. The static methods download a page as decoded text, copy its
 * raw bytes to a file, or POST form data and return the decoded reply. An instance holds one URL
 * and encoding, and its GetWebHtml calls the static version and keeps the result in
 * LastWebContent. On failure it stores the error text and returns an empty string instead of
 * throwing, while the static methods rethrow every failure as a plain Exception carrying only the
 * original message.
 */
using System;
using System.Text;
using System.Net;
using System.IO;
using System.Web;


namespace Just.Web
{
    /// <summary>
    /// JcWebGather 可模拟浏览器，提供Http Get、Post
    /// </summary>
    public class JcWebGather
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="url">要采集的网址</param>
        /// <param name="encode">事先设定好的编码</param>
        public JcWebGather(string url, string encode)
        {
            this.url = url;
            this.encode = encode;
        }

        /// <summary>
        /// 获取网页Html源代码
        /// </summary>
        /// <returns>网页源代码</returns>
        public string GetWebHtml()
        {

            try
            {

                string strResult = GetWebHtml(url, encode);
                this.lastWebContent = strResult;
                return strResult;

            }
            catch (Exception e)
            {

                // lastWebContent is cleared here so it never keeps an earlier page after a failed
                // fetch.
                this.errMsg = e.Message;
                this.lastWebContent = "";
                return "";

            }

        }

        #region 静态方法GetWebHtml(string url, string encode)

        /// <summary>
        /// 获取Web页面的Html
        /// 
        /// </summary>
        /// <param name="url">要获取的网页URL</param>
        /// <param name="encode">正确显示Html文件的编码</param>
        /// <returns>Html文本</returns>
        public static string GetWebHtml(string url, string encode)
        {
            try
            {

                WebRequest myWebRequest = WebRequest.Create(url);
                using (WebResponse myWebResponse = myWebRequest.GetResponse())
                using (Stream ReceiveStream = myWebResponse.GetResponseStream())
                {
                string strResult = "";

                byte[] read = new byte[512];
                // The response is read in 512-byte chunks until Read returns 0.
                Int32 bytes = ReceiveStream.Read(read, 0, read.Length);

                System.Text.Encoding ed = System.Text.Encoding.GetEncoding(encode);
                // One Decoder keeps its state across chunks, so a multi-byte character split
                // between two reads still decodes correctly.
                System.Text.Decoder dc = ed.GetDecoder();
                // Sized by GetMaxCharCount(512), the most characters one 512-byte chunk can decode
                // to.
                char[] chars = new char[ed.GetMaxCharCount(512)];

                while (bytes > 0)
                {

                    strResult += new string(chars, 0, dc.GetChars(read, 0, bytes, chars, 0));

                    bytes = ReceiveStream.Read(read, 0, 512);
                }
                // The final call with zero bytes and flush set to true emits whatever bytes the
                // decoder still holds from the last chunk.
                strResult += new string(chars, 0, dc.GetChars(read, 0, 0, chars, 0, true));

                return strResult;
                }

            }
            catch (Exception error)
            {
                throw new Exception("获取指定页面HTML出现异常" + error.Message);
            }
        }

        #endregion

        #region 静态方法SaveWebHtml(string url, string sPath)

        /// <summary>
        /// 将WEB页面HTML保存于指定路径。
        /// </summary>
        /// <param name="url">要获取的网页URL</param>
        /// <param name="sPath">保存网页的路径</param>
        public static void SaveWebHtml(string url, string sPath)
        {
            try
            {

                WebRequest myWebRequest = WebRequest.Create(url);
                WebResponse myWebResponse = myWebRequest.GetResponse();
                using (Stream fileStream = myWebResponse.GetResponseStream())
                {

                    // FileMode.Create replaces any existing file at sPath. The bytes are copied
                    // unchanged, so no encoding is involved.
                    using (FileStream newFile = new FileStream(sPath, FileMode.Create))
                    {
                        byte[] fileData = new byte[512];
                        Int32 bytes = fileStream.Read(fileData, 0, fileData.Length);
                        while (bytes > 0)
                        {
                            newFile.Write(fileData, 0, bytes);
                            bytes = fileStream.Read(fileData, 0, fileData.Length);
                        }

                    }
                }

            }
            catch (Exception error)
            {

                throw new Exception("获取指定页面HTML出现异常" + error.Message);

            }
        }

        #endregion

        #region 静态方法PostDataIntoUrl(string url, string sData)
        /// <summary>
        ///  将字符串sData以POST方式直接提交至页面url，并返回页面的HTML。
        ///  <para>sData的格式可以为：p1=v1&amp;p2=v2</para>
        /// </summary>
        /// <param name="url">Web页面URL</param>
        /// <param name="sData">为要Post的Html格式的字符串</param>
        /// <param name="encode">正确显示Html文件的编码</param>
        /// <returns>Html文本</returns>
        public static string PostDataIntoUrl(string url, string sData, string encode)
        {
            try
            {
                // The body uses the same encoding that later decodes the reply. sData is sent as
                // given, so its values must already be URL-encoded.
                byte[] DataArray = System.Text.Encoding.GetEncoding(encode).GetBytes(sData);

                WebRequest myWebRequest = WebRequest.Create(url);

                myWebRequest.Method = "POST";
                myWebRequest.ContentType = "application/x-www-form-urlencoded";
                // ContentLength is the encoded byte count, which can differ from the string length
                // under multi-byte encodings.
                myWebRequest.ContentLength = DataArray.Length;
                // Timeout is in milliseconds, so this request gives up after 5 seconds, while
                // GetWebHtml keeps the default timeout.
                myWebRequest.Timeout = 5000;

                //将目标数据写入request
                Stream RequestStream = myWebRequest.GetRequestStream();
                RequestStream.Write(DataArray, 0, DataArray.Length);
                // The request stream is closed before GetResponse so the whole body has been
                // written when the reply is requested.
                RequestStream.Close();


                //开始接收返回的HTML数据       
                using (WebResponse myWebResponse = myWebRequest.GetResponse())
                using (Stream ReceiveStream = myWebResponse.GetResponseStream())
                {
                string strResult = "";

                byte[] read = new byte[512];
                Int32 bytes = ReceiveStream.Read(read, 0, 512);

                System.Text.Encoding ed = System.Text.Encoding.GetEncoding(encode);
                System.Text.Decoder dc = ed.GetDecoder();
                char[] chars = new char[ed.GetMaxCharCount(512)];

                while (bytes > 0)
                {

                    strResult += new string(chars, 0, dc.GetChars(read, 0, bytes, chars, 0));

                    bytes = ReceiveStream.Read(read, 0, 512);
                }
                strResult += new string(chars, 0, dc.GetChars(read, 0, 0, chars, 0, true));

                return strResult;
                }
            }
            catch (Exception error)
            {
                throw new Exception("提交Post数据至指定页面时出现异常" + error.Message);
            }
        }

        #endregion



        /// <summary>
        /// 获取最近一次采集的网页内容
        /// </summary>
        public string LastWebContent
        {
            get { return this.lastWebContent; }
        }


        #region 相关变量
        /// <summary>
        /// 当前采集页面URL
        /// </summary>
        private string url;

        /// <summary>
        /// 最近一次采集的页面内容
        /// </summary>
        private string lastWebContent;

        /// <summary>
        /// 当前采集页面编码
        /// </summary>
        private string encode;

        /// <summary>
        /// 出错信息
        /// </summary>
        private string errMsg;
        #endregion
    }
}
