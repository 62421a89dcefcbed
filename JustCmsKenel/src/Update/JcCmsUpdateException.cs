/*
 * Exception type that only passes its message to Exception and adds no fields.
 */
using System;

namespace Just.CmsKenel.Update
{
	/// <summary>
	/// 数据库升级异常类
	/// </summary>
	public class JcCmsUpdateException : Exception
	{
		public JcCmsUpdateException(string sErrMessage)
			: base(sErrMessage)
		{
 
		}
	}
}
