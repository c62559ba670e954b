// 代替 Internet Explorer 的 ActiveX 浏览器控件 (AxSHDocVw.AxWebBrowser) 及其互操作类型。
// 不联网：about:blank 和已有的本地文件可以载入，其余地址报导航错误；
// 记录历史，显示当前地址，每次导航和事件都写一行到标准输出。
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using MsHtmHstInterop;

namespace AxSHDocVw
{
	public delegate void DWebBrowserEvents2_DocumentCompleteEventHandler(object sender, DWebBrowserEvents2_DocumentCompleteEvent e);
	public delegate void DWebBrowserEvents2_StatusTextChangeEventHandler(object sender, DWebBrowserEvents2_StatusTextChangeEvent e);
	public delegate void DWebBrowserEvents2_CommandStateChangeEventHandler(object sender, DWebBrowserEvents2_CommandStateChangeEvent e);
	public delegate void DWebBrowserEvents2_NavigateErrorEventHandler(object sender, DWebBrowserEvents2_NavigateErrorEvent e);

	public class DWebBrowserEvents2_DocumentCompleteEvent { }
	public class DWebBrowserEvents2_StatusTextChangeEvent { }
	public class DWebBrowserEvents2_NavigateErrorEvent { }

	public class DWebBrowserEvents2_CommandStateChangeEvent
	{
		public int command;
		public bool enable;
	}

	/// <summary>
	/// 浏览器控件
	/// </summary>
	public class AxWebBrowser : Control, ISupportInitialize
	{
		private List<string> m_History = new List<string>();
		private int m_iIndex = -1;

		public event DWebBrowserEvents2_DocumentCompleteEventHandler DocumentComplete;
#pragma warning disable 67
		public event DWebBrowserEvents2_StatusTextChangeEventHandler StatusTextChange;
#pragma warning restore 67
		public event DWebBrowserEvents2_CommandStateChangeEventHandler CommandStateChange;
		public event DWebBrowserEvents2_NavigateErrorEventHandler NavigateError;

		public AxWebBrowser()
		{
			this.BackColor = Color.White;
		}

		public AxHost.State OcxState { get; set; }

		/// <summary>
		/// 已载入的页面
		/// </summary>
		public object Document { get; private set; }

		public string LocationURL { get; private set; } = string.Empty;

		public void BeginInit() { }

		public void EndInit() { }

		/// <summary>
		/// Flags, TargetFrameName, PostData and Headers are ignored, and the load and its events
		/// all happen inside this call, whereas the real control returns at once and raises them
		/// later.
		/// </summary>
		public void Navigate(string URL, ref object Flags, ref object TargetFrameName, ref object PostData, ref object Headers)
		{
			m_History.RemoveRange(m_iIndex + 1, m_History.Count - m_iIndex - 1);
			m_History.Add(URL);
			Go(m_History.Count - 1);
		}

		public void GoBack()
		{
			Go(m_iIndex - 1);
		}

		public void GoForward()
		{
			Go(m_iIndex + 1);
		}

		/// <summary>
		/// Only logs here; the real control cancels a pending navigation.
		/// </summary>
		public void Stop()
		{
			Console.WriteLine("AxWebBrowser: 停止（没有进行中的导航）");
		}

		private void Go(int iIndex)
		{
			if (iIndex < 0 || iIndex >= m_History.Count)
			{
				return;
			}
			m_iIndex = iIndex;
			LocationURL = m_History[iIndex];
			Console.WriteLine("AxWebBrowser: 导航 " + LocationURL);
			Invalidate();
			RaiseCommandStateChange((int)SHDocVw.CommandStateChangeConstants.CSC_NAVIGATEBACK, m_iIndex > 0);
			RaiseCommandStateChange((int)SHDocVw.CommandStateChangeConstants.CSC_NAVIGATEFORWARD, m_iIndex < m_History.Count - 1);

			string strPath = LocationURL.StartsWith("file:") ? new Uri(LocationURL).LocalPath : LocationURL;
			// Only about:blank and existing local files load; every other address raises
			// NavigateError instead of being fetched as the real control would.
			if (LocationURL == "about:blank" || File.Exists(strPath))
			{
				Document = new HTMLDocument();
				Console.WriteLine("AxWebBrowser: DocumentComplete " + LocationURL);
				if (DocumentComplete != null)
				{
					DocumentComplete(this, new DWebBrowserEvents2_DocumentCompleteEvent());
				}
			}
			else
			{
				Console.WriteLine("AxWebBrowser: NavigateError " + LocationURL);
				if (NavigateError != null)
				{
					NavigateError(this, new DWebBrowserEvents2_NavigateErrorEvent());
				}
			}
		}

		private void RaiseCommandStateChange(int command, bool enable)
		{
			Console.WriteLine("AxWebBrowser: CommandStateChange " + command + " " + enable);
			if (CommandStateChange != null)
			{
				DWebBrowserEvents2_CommandStateChangeEvent e = new DWebBrowserEvents2_CommandStateChangeEvent();
				e.command = command;
				e.enable = enable;
				CommandStateChange(this, e);
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			e.Graphics.DrawString(LocationURL, this.Font, Brushes.Black, 4, 4);
			base.OnPaint(e);
		}
	}
}

namespace SHDocVw
{
	public enum CommandStateChangeConstants
	{
		CSC_NAVIGATEFORWARD = 1,
		CSC_NAVIGATEBACK = 2
	}
}

namespace MsHtmHstInterop
{
	public interface IDocHostUIHandler
	{
	}

	public interface ICustomDoc
	{
		void SetUIHandler(IDocHostUIHandler pUIHandler);
	}

	/// <summary>
	/// 载入的页面，保存交给它的界面处理器
	/// </summary>
	public class HTMLDocument : ICustomDoc
	{
		public IDocHostUIHandler UIHandler;

		public void SetUIHandler(IDocHostUIHandler pUIHandler)
		{
			UIHandler = pUIHandler;
		}
	}
}
