// 代替 EPCF 客户端的宿主程序：只做宿主对插件 IMGD 的那一部分。
// 用法：EPCF.exe 用户名 密码
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using com.obvolor.EPCF.PlugInterface;

namespace com.obvolor.EPCF
{
	/// <summary>
	/// 宿主交给插件的接口实现
	/// </summary>
	public class MainHandler : IMainHandler
	{
		private EPCFUserInfo m_UserInfo = new EPCFUserInfo();

		public MainHandler(string strUserID)
		{
			m_UserInfo.UserID = strUserID;
		}

		public EPCFUserInfo GetEPCFUserInfo()
		{
			return m_UserInfo;
		}
	}

	public class Program
	{
		[STAThread]
		public static void Main(string[] args)
		{
			string strUser = args.Length > 0 ? args[0] : string.Empty;
			string strPasswd = args.Length > 1 ? args[1] : string.Empty;
			MainHandler mainHandler = new MainHandler(strUser);

			//载入 PlugIn\IMGD\IMGD.dll 并创建插件
			Assembly assembly = Assembly.LoadFrom(mainHandler.GetEPCFUserInfo().GetPlugInSysPath("IMGD") + "IMGD.dll");
			Type type = assembly.GetTypes().First(t => t.IsSubclassOf(typeof(PluginBase.PluginBase)));
			PluginBase.PluginBase plugin = (PluginBase.PluginBase)Activator.CreateInstance(type);
			plugin.Initialize(mainHandler);

			Console.WriteLine("插件: " + plugin.GetPluginInfo().Name);
			ProductInfo proInfo = plugin.GetVersions();
			Console.WriteLine("产品: " + proInfo.ID + " " + proInfo.Name + " " + proInfo.Ver + " " + proInfo.LUPTime);
			foreach (UnitInfo unitInfo in proInfo.UnitList)
			{
				Console.WriteLine("单元: " + unitInfo.Name + " " + unitInfo.Ver + " " + unitInfo.LUPDate);
			}

			if (plugin.SubLogin(strUser, strPasswd) != 0)
			{
				return;
			}
			Control toolControl = plugin.GetToolControl();
			toolControl.Dock = DockStyle.Top;
			plugin.Controls.Add(toolControl);
			Application.Run(plugin);
		}
	}
}
