using System.Windows.Forms;
using MsHtmHstInterop;

namespace com.obvolor.EPCF.IMGD.Utility
{
	/// <summary>
	/// 浏览器文档的界面处理器
	/// </summary>
	public class TFClientHandler : IDocHostUIHandler
	{
		/// <summary>
		/// 把本处理器登记到文档上
		/// </summary>
		/// <param name="iCustomDoc">文档</param>
		/// <param name="form">文档所在的窗体</param>
		public void Init(ICustomDoc iCustomDoc, Form form)
		{
			iCustomDoc.SetUIHandler(this);
		}
	}
}
