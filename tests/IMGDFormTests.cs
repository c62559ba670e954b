/*
 * Drives the IMGD plugin form through the calls the host makes. Open saves a route before building
 * the form. Moves logs one browser entry per navigation, and Pump runs the message loop until a
 * condition holds. Modal dialogs are answered by a timer set up in Answer before the blocking
 * call, with any error kept in the static m_Failure. The tests share the saved settings, and the
 * assembly attribute puts every test in one collection so none run in parallel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using AxSHDocVw;
using com.obvolor.EPCF.IMGD.Data;
using com.obvolor.EPCF.IMGD.UI;
using com.obvolor.EPCF.IMGD.Utility;
using MsHtmHstInterop;
using Xunit;

[assembly: CollectionBehavior(CollectionBehavior.CollectionPerAssembly)]

namespace com.obvolor.EPCF.IMGD.Tests
{
	/// <summary>
	/// 经由宿主的调用方式测试插件窗体
	/// </summary>
	public class IMGDFormTests
	{
		private const string VPN_URL = "http://192.168.129.22/winxportal/login.html?selectedapp=IMGD";
		private const string INTERNET_URL = "http://www.singlewindow.sh.cn/winxportal/login.html?selectedapp=IMGD";

		private MainHandler m_MainHandler = new MainHandler("tester");
		private static Exception m_Failure = null;		//作答时的失败

		//按宿主的方式创建并初始化插件
		private IMGDForm Open(string strIsVPN)
		{
			// The route goes only into the saved settings, not to the form, so the address the
			// form later opens shows that it read them itself.
			IMGDData data = new IMGDData();
			data.Init();
			data.IsVPN = strIsVPN;
			IMGDForm form = new IMGDForm();
			form.Initialize(m_MainHandler);
			return form;
		}

		private static AxWebBrowser Browser(IMGDForm form)
		{
			return form.Controls.OfType<AxWebBrowser>().Single();
		}

		//记下浏览器的每一次导航，不在界面线程上的导航另作标记
		private static List<string> Moves(IMGDForm form)
		{
			List<string> moves = new List<string>();
			AxWebBrowser browser = Browser(form);
			// The browser raises CommandStateChange twice per navigation, back then forward, so
			// keeping only the back event gives one entry per move.
			browser.CommandStateChange += delegate(object sender, DWebBrowserEvents2_CommandStateChangeEvent e)
			{
				if (e.command == (int)SHDocVw.CommandStateChangeConstants.CSC_NAVIGATEBACK)
				{
					moves.Add((browser.InvokeRequired ? "非界面线程: " : "") + browser.LocationURL);
				}
			};
			return moves;
		}

		private static void Pump(Func<bool> bDone)
		{
			// Gives up after ten seconds and then asserts, so a hang fails the test rather than
			// blocking it.
			DateTime dtEnd = DateTime.Now.AddSeconds(10);
			while (!bDone() && DateTime.Now < dtEnd)
			{
				Application.DoEvents();
				Thread.Sleep(10);
			}
			Assert.True(bDone());
		}

		//显示窗体，等到它第一次被激活后打开门户
		private static void Show(IMGDForm form, List<string> moves)
		{
			form.Show();
			Pump(() => moves.Count >= 2);
		}

		//模态对话框出现后由 answer 作答，作答失败则关闭对话框
		private static void Answer<T>(Action<T> answer) where T : Form
		{
			// This timer ticks on the UI thread inside the modal dialog's own message loop, so it
			// must start before the call that shows the dialog and blocks.
			System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
			timer.Interval = 50;
			timer.Tick += delegate
			{
				T dialog = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible);
				if (dialog != null)
				{
					timer.Stop();
					try
					{
						answer(dialog);
					}
					catch (Exception e)
					{
						// Closing the dialog lets the blocking call return, and the test then
						// asserts that m_Failure is still null.
						m_Failure = e;
						dialog.Close();
					}
				}
			};
			timer.Start();
		}

		private static T Find<T>(Control parent, string strText) where T : Control
		{
			return parent.Controls.OfType<T>().Single(c => c.Text == strText);
		}

		private static void Click(ToolBar toolBar, string strTag)
		{
			// Reflection reaches the protected OnButtonClick, raising ButtonClick as a user click
			// would, without the tool bar being shown or hosted.
			typeof(ToolBar).GetMethod("OnButtonClick", BindingFlags.NonPublic | BindingFlags.Instance)
				.Invoke(toolBar, new object[] { new ToolBarButtonClickEventArgs(Button(toolBar, strTag)) });
		}

		private static ToolBarButton Button(ToolBar toolBar, string strTag)
		{
			return toolBar.Buttons.Cast<ToolBarButton>().Single(b => (string)b.Tag == strTag);
		}

		[Fact]
		public void IdentityForTheHost()
		{
			IMGDForm form = Open("1");
			Assert.Equal("IMGD", form.GetPluginInfo().Name);
			com.obvolor.EPCF.PlugInterface.ProductInfo proInfo = form.GetVersions();
			// The version must match the built IMGD.dll in the host's plugin folder, so that file
			// has to be there.
			string strDll = m_MainHandler.GetEPCFUserInfo().GetPlugInSysPath("IMGD") + "IMGD.dll";
			string strVer = AssemblyName.GetAssemblyName(strDll).Version.ToString();
			Assert.Equal(new[] { "IMGD", "一次申报", strVer }, new[] { proInfo.ID, proInfo.Name, proInfo.Ver });
			Assert.Equal(strVer, ((com.obvolor.EPCF.PlugInterface.UnitInfo)proInfo.UnitList.Cast<object>().Single()).Ver);
		}

		[Fact]
		public void SubLoginSavesTheRouteOnlyWhenAnsweredOK()
		{
			IMGDForm form = Open("1");
			Answer<RoutingOptionForm>(dialog =>
			{
				Find<RadioButton>(dialog, "互联网").Checked = true;
				Find<Button>(dialog, "确定").PerformClick();
			});
			// Answer is armed first because SubLogin blocks while the route dialog is open; OK on
			// internet returns 1 and saves "0", and Cancel below returns 0 and keeps it.
			Assert.Equal(1, form.SubLogin("tester", "secret"));
			Assert.Null(m_Failure);
			IMGDData data = new IMGDData();
			data.Init();
			Assert.Equal("0", data.IsVPN);

			Answer<RoutingOptionForm>(dialog =>
			{
				Find<RadioButton>(dialog, "VPN 专线").Checked = true;
				Find<Button>(dialog, "取消").PerformClick();
			});
			Assert.Equal(0, form.SubLogin("tester", "secret"));
			Assert.Null(m_Failure);
			Assert.Equal("0", data.IsVPN);
		}

		[Fact]
		public void FirstActivationAndPUpdateOpenTheSavedRoute()
		{
			IMGDForm form = Open("1");
			List<string> moves = Moves(form);
			Show(form, moves);
			Assert.Equal(new[] { "about:blank", VPN_URL }, moves);

			IMGDData data = new IMGDData();
			data.Init();
			data.IsVPN = "0";
			moves.Clear();
			form.PUpdate();
			// PUpdate picks up the route changed through another IMGDData; Take(2) ignores later
			// moves such as the error page.
			Assert.Equal(new[] { "about:blank", INTERNET_URL }, moves.Take(2));
			form.Close();
		}

		[Fact]
		public void ToolBarBrowsesTheHistory()
		{
			IMGDForm form = Open("1");
			List<string> moves = Moves(form);
			ToolBar toolBar = (ToolBar)form.GetToolControl();
			Show(form, moves);
			Assert.True(Button(toolBar, "GoBack").Enabled);
			Assert.False(Button(toolBar, "GoForward").Enabled);

			// History is about:blank then the VPN address, so one step back reaches the first
			// entry and swaps which buttons are enabled.
			Click(toolBar, "GoBack");
			Assert.Equal("about:blank", Browser(form).LocationURL);
			Assert.False(Button(toolBar, "GoBack").Enabled);
			Assert.True(Button(toolBar, "GoForward").Enabled);

			moves.Clear();
			Click(toolBar, "GoForward");
			Assert.Equal(VPN_URL, moves[0]);

			moves.Clear();
			Click(toolBar, "Stop");
			Assert.Empty(moves);

			// Pump lets these finish after Click returns; each reloads about:blank and then the
			// VPN address.
			foreach (string strTag in new[] { "Home", "Refesh" })
			{
				moves.Clear();
				Click(toolBar, strTag);
				Pump(() => moves.Count >= 2);
				Assert.Equal(new[] { "about:blank", VPN_URL }, moves.Take(2));
			}

			Click(toolBar, "Exit");
			Assert.True(form.IsDisposed);
		}

		[Fact]
		public void OnlyALaterFailedNavigationShowsTheErrorPage()
		{
			IMGDForm form = Open("1");
			List<string> moves = Moves(form);
			Show(form, moves);
			// The VPN address fails in the browser, yet the first load keeps it instead of
			// switching to the error page.
			Assert.Equal(VPN_URL, Browser(form).LocationURL);

			form.PUpdate();
			// A failed navigation after PUpdate ends on action.html from the host's plugin folder.
			Assert.Equal(m_MainHandler.GetEPCFUserInfo().GetPlugInSysPath("IMGD") + "action.html", Browser(form).LocationURL);
			form.Close();
		}

		[Fact]
		public void OnlyTheFirstDocumentGetsTheUIHandler()
		{
			IMGDForm form = Open("1");
			List<string> moves = Moves(form);
			Show(form, moves);
			HTMLDocument firstDocument = (HTMLDocument)Browser(form).Document;
			Assert.IsType<TFClientHandler>(firstDocument.UIHandler);

			form.PUpdate();
			Assert.NotSame(firstDocument, Browser(form).Document);
			// Each completed load yields a new document, and only the first was given the
			// TFClientHandler.
			Assert.Null(((HTMLDocument)Browser(form).Document).UIHandler);
			form.Close();
		}

		[Fact]
		public void LoginSettingsMenuSavesOnlyWhenAnsweredOK()
		{
			IMGDForm form = Open("1");
			IMGDData data = new IMGDData();
			data.Init();
			data.LoginId = "old";
			data.Password = "oldpw";

			Answer<SystemOptionForm>(dialog =>
			{
				// The fields are found by the saved "old" and "oldpw", which shows the dialog
				// opened with the saved values.
				Find<TextBox>(dialog, "old").Text = "user1";
				Find<TextBox>(dialog, "oldpw").Text = "pw1";
				Find<Button>(dialog, "确定").PerformClick();
			});
			form.Menu.MenuItems[0].PerformClick();
			Assert.Null(m_Failure);
			IMGDData later = new IMGDData();
			later.Init();
			Assert.Equal(new[] { "user1", "pw1" }, new[] { later.LoginId, later.Password });

			Answer<SystemOptionForm>(dialog =>
			{
				Find<TextBox>(dialog, "user1").Text = "user2";
				Find<Button>(dialog, "取消").PerformClick();
			});
			form.Menu.MenuItems[0].PerformClick();
			Assert.Null(m_Failure);
			Assert.Equal(new[] { "user1", "pw1" }, new[] { later.LoginId, later.Password });
		}
	}
}
