// 代替 EPCF 插件开发包的 com.obvolor.EPCF.PlugInterface：宿主与插件之间交换的类型。
using System.Collections;
using System.Drawing;
using System.IO;

namespace com.obvolor.EPCF.PlugInterface
{
	/// <summary>
	/// 宿主交给插件的接口
	/// </summary>
	public interface IMainHandler
	{
		EPCFUserInfo GetEPCFUserInfo();
	}

	/// <summary>
	/// EPCF 用户信息
	/// </summary>
	public class EPCFUserInfo
	{
		public string UserID;

		/// <summary>
		/// 宿主的插件目录 PlugIn\名称\，带结尾的分隔符
		/// </summary>
		public string GetPlugInSysPath(string strName)
		{
			return Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "PlugIn", strName) + Path.DirectorySeparatorChar;
		}
	}

	/// <summary>
	/// 产品信息
	/// </summary>
	public class ProductInfo
	{
		public string ID;
		public string Name;
		public string Type;
		public string Ver;
		public string LUPTime;
		public ArrayList UnitList;
	}

	/// <summary>
	/// 子单元信息
	/// </summary>
	public class UnitInfo
	{
		public string Name;
		public string Ver;
		public string LUPDate;
	}

	/// <summary>
	/// 插件信息
	/// </summary>
	public class PluginInfo
	{
		public string Name;
		public Icon PlugIcon;
		public string TypeName;
	}
}
