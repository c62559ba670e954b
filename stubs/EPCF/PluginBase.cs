// 代替 EPCF 插件开发包的 com.obvolor.EPCF.PluginBase：插件窗体的基类，宿主经由它调用插件。
using System.Windows.Forms;
using com.obvolor.EPCF.PlugInterface;

namespace com.obvolor.EPCF.PluginBase
{
	/// <summary>
	/// 插件窗体的基类
	/// </summary>
	public class PluginBase : Form
	{
		public virtual ProductInfo GetVersions() { return null; }
		public virtual PluginInfo GetPluginInfo() { return null; }
		public virtual void PUpdate() { }
		public virtual int SubLogin(string logName, string Password) { return 0; }
		public virtual void Initialize(IMainHandler m_MainHandler) { }
		public virtual Control GetToolControl() { return null; }
	}
}
