/*
 * Serializable holder for a menu entry's name and channel ID, both kept as strings without checks.
 */
using System;

namespace Just.CmsKenel.Model
{
	/// <summary>
	/// 前台导航菜单类
	/// </summary>
	[Serializable]
    public class JcMenu
	{
		private string _menuname;
		private string _channelid;
		
		public JcMenu()
		{

		}
		
		public string MenuName
		{
			get { return _menuname; }
			set { _menuname = value; }
		}
		
		public string ChannelID
		{
			get { return _channelid; }
			set { _channelid = value; }
		}
	}
}
