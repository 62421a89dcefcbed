/*
 * Serves a verification-code image: JcImageCode's bytes are written to the response, and its
 * RndNum is stored in the session under "VerifyImageText".
 */
using System;
using Just.Drawing;
using Just.Web;

namespace RalviRio.IxdeLor
{
    public class VerifyImage : System.Web.UI.Page
    {
        /// <summary>
        /// 输出验证码图片
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">EventArgs</param>
        protected void Page_Load(object sender, EventArgs e)
        {
            JcImageCode jcImageCode = new JcImageCode();
            Response.BinaryWrite(jcImageCode.GetCheckCode());
            JcWeb.SetSession("VerifyImageText", jcImageCode.RndNum);
        }
    }
}
