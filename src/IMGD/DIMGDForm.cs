/*
 * Hosts a web portal inside a plugin window. The host framework calls the overridden plugin entry
 * points. Initialize reads the user and the error-page path and loads the local settings. On the
 * first activation, the embedded browser goes to one of two portal login addresses, picked by the
 * stored VPN flag. Toolbar buttons are handed to the host through GetToolControl and routed by
 * their Tag string to back, forward, stop, reload and exit actions. The browser's command-state
 * events keep back and forward enabled only when history allows. SubLogin instead shows a routing
 * dialog and may open the portal in an external browser.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using com.obvolor.EPCF.IMGD.Utility;
using com.obvolor.EPCF.IMGD.UI;
using com.obvolor.EPCF.PlugInterface;
using com.obvolor.EPCF.PluginBase;

namespace com.obvolor.EPCF.IMGD
{
	/// <summary>
	/// IMGDForm 的摘要说明。
	/// </summary>
	public class IMGDForm : PluginBase.PluginBase
	{
		
		private AxSHDocVw.AxWebBrowser BanneraxWebBrowser;
        /// <summary>
        /// These are the two portal login addresses. GetBannerAddress and SubLogin use HOST_URL2
        /// only when the stored VPN flag is exactly "0", and HOST_URL1 otherwise, including when
        /// the flag is missing and reads as an empty string.
        /// </summary>
        private static string HOST_URL1 = "http://192.168.129.22/winxportal/login.html?selectedapp=IMGD";
        private static string HOST_URL2 = "http://www.singlewindow.sh.cn/winxportal/login.html?selectedapp=IMGD";
		private System.Windows.Forms.ToolBar BannertoolBar;
		private System.Windows.Forms.ToolBarButton toolBarGoBack;
		private System.Windows.Forms.ToolBarButton toolBarForward;
		private System.Windows.Forms.ToolBarButton toolBarHome;
		private System.Windows.Forms.ToolBarButton toolBarStop;
		private System.Windows.Forms.ToolBarButton toolBarRefesh;
		private System.Windows.Forms.ImageList imageList1;
		private System.Windows.Forms.ToolBarButton toolBarExit;
		private System.Windows.Forms.Timer timer1;
        private System.Windows.Forms.ImageList imageList2;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.PictureBox pictureBox2;

        private delegate void DelGoUrl(string Url);		//访问网址的异步计时器处理函数的定义
        private delegate void DelInit();
        private delegate void DelShowForm(string Message);

        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.MenuItem menuItem1;
		private System.ComponentModel.IContainer components = null;

		private string m_strUrl = "about:blank";
		/// <summary>
		/// This stays null and is passed by reference for each optional argument of Navigate, so
		/// those arguments carry no value.
		/// </summary>
		private object m_objTemp = null;
        private string m_strStatusMessage = "开始...";
        private string m_strUserID = "No Name";
        private string m_strPasswd = "No Name";
		private com.obvolor.EPCF.IMGD.Data.IMGDData m_Data = new com.obvolor.EPCF.IMGD.Data.IMGDData();
		
		private string m_strEPCFID = string.Empty;
		private string m_strErrorPage = string.Empty;
        /// <summary>
        /// This is the helper thread started by GoHome and DoRefesh. The previous thread is aborted
        /// before a new one is created, and DoExit aborts it before closing.
        /// </summary>
        private System.Threading.Thread th = null;
        /// <summary>
        /// Set on the first Activated event so the portal page loads once, not on every refocus.
        /// </summary>
        private bool actived = false;		//是否激活
		private bool m_bEnter = false;
		/// <summary>
		/// Becomes true on the first navigation error. Nothing here clears it, so from then on
		/// every error redirects to m_strErrorPage.
		/// </summary>
		private bool m_Error = false;

        public IMGDForm()
		{
			InitializeComponent();
			m_Data = new com.obvolor.EPCF.IMGD.Data.IMGDData();
		}
		/// <summary> 
		/// 清理所有正在使用的资源。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Windows 窗体设计器生成的代码

		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(IMGDForm));
            this.BanneraxWebBrowser = new AxSHDocVw.AxWebBrowser();
            this.BannertoolBar = new System.Windows.Forms.ToolBar();
            this.toolBarHome = new System.Windows.Forms.ToolBarButton();
            this.toolBarGoBack = new System.Windows.Forms.ToolBarButton();
            this.toolBarForward = new System.Windows.Forms.ToolBarButton();
            this.toolBarStop = new System.Windows.Forms.ToolBarButton();
            this.toolBarRefesh = new System.Windows.Forms.ToolBarButton();
            this.toolBarExit = new System.Windows.Forms.ToolBarButton();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.imageList2 = new System.Windows.Forms.ImageList(this.components);
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            ((System.ComponentModel.ISupportInitialize)(this.BanneraxWebBrowser)).BeginInit();
            this.SuspendLayout();
            // 
            // BanneraxWebBrowser
            // 
            this.BanneraxWebBrowser.Dock = System.Windows.Forms.DockStyle.Fill;
            this.BanneraxWebBrowser.Enabled = true;
            this.BanneraxWebBrowser.Location = new System.Drawing.Point(0, 0);
            this.BanneraxWebBrowser.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("BanneraxWebBrowser.OcxState")));
            this.BanneraxWebBrowser.Size = new System.Drawing.Size(846, 602);
            this.BanneraxWebBrowser.TabIndex = 0;
            this.BanneraxWebBrowser.DocumentComplete += new AxSHDocVw.DWebBrowserEvents2_DocumentCompleteEventHandler(this.BanneraxWebBrowser_DocumentComplete);
            this.BanneraxWebBrowser.StatusTextChange += new AxSHDocVw.DWebBrowserEvents2_StatusTextChangeEventHandler(this.BanneraxWebBrowser_StatusTextChange);
            this.BanneraxWebBrowser.CommandStateChange += new AxSHDocVw.DWebBrowserEvents2_CommandStateChangeEventHandler(this.BanneraxWebBrowser_CommandStateChange);
            this.BanneraxWebBrowser.NavigateError += new AxSHDocVw.DWebBrowserEvents2_NavigateErrorEventHandler(this.BanneraxWebBrowser_NavigateError);
            // 
            // BannertoolBar
            // 
            this.BannertoolBar.Appearance = System.Windows.Forms.ToolBarAppearance.Flat;
            this.BannertoolBar.AutoSize = false;
            this.BannertoolBar.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
            this.toolBarHome,
            this.toolBarGoBack,
            this.toolBarForward,
            this.toolBarStop,
            this.toolBarRefesh,
            this.toolBarExit});
            this.BannertoolBar.DropDownArrows = true;
            this.BannertoolBar.ImageList = this.imageList1;
            this.BannertoolBar.Location = new System.Drawing.Point(0, 0);
            this.BannertoolBar.Name = "BannertoolBar";
            this.BannertoolBar.ShowToolTips = true;
            this.BannertoolBar.Size = new System.Drawing.Size(846, 36);
            this.BannertoolBar.TabIndex = 1;
            this.BannertoolBar.TextAlign = System.Windows.Forms.ToolBarTextAlign.Right;
            this.BannertoolBar.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.BannertoolBar_ButtonClick);
            // 
            // toolBarHome
            // 
            this.toolBarHome.ImageIndex = 0;
            this.toolBarHome.Tag = "Home";
            this.toolBarHome.Text = "主页";
            this.toolBarHome.ToolTipText = "主页";
            // 
            // toolBarGoBack
            // 
            this.toolBarGoBack.ImageIndex = 1;
            this.toolBarGoBack.Tag = "GoBack";
            this.toolBarGoBack.Text = "后退";
            this.toolBarGoBack.ToolTipText = "后退";
            // 
            // toolBarForward
            // 
            this.toolBarForward.ImageIndex = 2;
            this.toolBarForward.Tag = "GoForward";
            this.toolBarForward.Text = "前进";
            this.toolBarForward.ToolTipText = "前进";
            // 
            // toolBarStop
            // 
            this.toolBarStop.ImageIndex = 3;
            this.toolBarStop.Tag = "Stop";
            this.toolBarStop.Text = "停止";
            this.toolBarStop.ToolTipText = "停止";
            // 
            // toolBarRefesh
            // 
            this.toolBarRefesh.ImageIndex = 4;
            this.toolBarRefesh.Tag = "Refesh";
            this.toolBarRefesh.Text = "刷新";
            this.toolBarRefesh.ToolTipText = "刷新";
            // 
            // toolBarExit
            // 
            this.toolBarExit.ImageIndex = 5;
            this.toolBarExit.Tag = "Exit";
            this.toolBarExit.Text = "退出";
            this.toolBarExit.ToolTipText = "退出";
            // 
            // imageList1
            // 
            this.imageList1.ImageSize = new System.Drawing.Size(24, 24);
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // timer1
            // 
            this.timer1.Interval = 300000;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // imageList2
            // 
            this.imageList2.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.imageList2.ImageSize = new System.Drawing.Size(16, 16);
            this.imageList2.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList2.ImageStream")));
            this.imageList2.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Location = new System.Drawing.Point(158, 70);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(284, 112);
            this.pictureBox1.TabIndex = 1;
            this.pictureBox1.TabStop = false;
            this.pictureBox1.Visible = false;
            // 
            // pictureBox2
            // 
            this.pictureBox2.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox2.Image")));
            this.pictureBox2.Location = new System.Drawing.Point(348, 220);
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.TabIndex = 2;
            this.pictureBox2.TabStop = false;
            this.pictureBox2.Visible = false;
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItem1});
            // 
            // menuItem1
            // 
            this.menuItem1.Index = 0;
            this.menuItem1.Text = "登录设置";
            this.menuItem1.Click += new System.EventHandler(this.menuItem1_Click_1);
            // 
            // IMGDForm
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
            this.ClientSize = new System.Drawing.Size(846, 602);
            this.Controls.Add(this.pictureBox2);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.BanneraxWebBrowser);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Menu = this.mainMenu1;
            this.Name = "IMGDForm";
            this.Text = "一次申报";
            this.Load += new System.EventHandler(this.BannerForm_Load);
            this.Activated += new System.EventHandler(this.IMGDForm_Activated);
            ((System.ComponentModel.ISupportInitialize)(this.BanneraxWebBrowser)).EndInit();
            this.ResumeLayout(false);

		}

		#endregion

        #region 插件的标准函数们

        /// <summary>
        /// 获得插件的版本
        /// </summary>
        /// <returns></returns>
        public override ProductInfo GetVersions()
        {
            ProductInfo proInfo = new ProductInfo();
            ArrayList unitList = new ArrayList();
            proInfo.ID = "IMGD";//产品代码(控制唯一性)
            proInfo.LUPTime = DateTime.Now.ToString();//最后更新时间
            proInfo.Name = "一次申报";
            proInfo.Type = "false";
            // The DLL is located under PlugIn\IMGD beside the entry executable, e.g. an executable
            // in <dir> gives <dir>\PlugIn\IMGD\IMGD.dll. A missing file makes GetAssemblyName
            // throw out of this method.
            string strLocation = System.Reflection.Assembly.GetEntryAssembly().Location;
            strLocation = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(strLocation), "PlugIn", "IMGD") + System.IO.Path.DirectorySeparatorChar;
            System.Reflection.AssemblyName dllName = System.Reflection.AssemblyName.GetAssemblyName(strLocation + "IMGD.dll");
            proInfo.Ver = dllName.Version.ToString();	//产品版本号
            System.IO.FileInfo fInfo = new System.IO.FileInfo(strLocation + "IMGD.dll");
            // Overwrites the current time set above with the DLL's last write date, so the product
            // and the unit both report the file's date.
            proInfo.LUPTime = fInfo.LastWriteTime.ToShortDateString();
       
            UnitInfo unitInfo1 = new UnitInfo();
            unitInfo1.Name = "IMGD";
            unitInfo1.Ver = dllName.Version.ToString();		//子单元版本号
            unitInfo1.LUPDate = fInfo.LastWriteTime.ToShortDateString();
            unitList.Add(unitInfo1);
            proInfo.UnitList = unitList;
            return proInfo;
        }

        /// <summary>
        /// 获得插件的名字
        /// </summary>
        /// <returns></returns>
        public override PluginInfo GetPluginInfo()
        {
            PluginInfo pluginInfo = new PluginInfo();
            pluginInfo.Name = "IMGD";
            pluginInfo.PlugIcon = this.Icon;
            pluginInfo.TypeName = "false";
            return pluginInfo;
        }

        /// <summary>
        /// 产品换肤后接口会被调用,处理产品换肤后的自己的绘图问题
        /// </summary>
        public override void PUpdate()
        {
            RefeshBanner();
        }

        /// <summary>
        /// 插件内注册函数 如果有更多的入口，请将方法加在…里面，完成后return 0;
        /// 如果不允许进入系统，并且不想要给出提示信息，则返回1
        /// 如果不允许进入系统，并且提示用户允许失败原因，则返回2，并且给定一个message
        /// </summary>
        /// <param name="logName"></param>
        /// <param name="Password"></param>
        /// <returns></returns>
        public override int SubLogin(string logName, string Password)
        {
            m_strUserID = logName;
            m_strPasswd = Password;

            RoutingOptionForm routingOptionForm = new RoutingOptionForm();
            routingOptionForm.Init();
            // An OK result returns 1, which the summary above defines as refusing entry without a
            // message. Any other result falls through and opens the portal in an external Internet
            // Explorer process.
            if (DialogResult.OK == routingOptionForm.ShowDialog(this))
            {
                return 1;
            }
            try
            {
                // A fresh settings object reads the VPN flag as the file stands after the dialog,
                // e.g. a stored "0" opens HOST_URL2.
                com.obvolor.EPCF.IMGD.Data.IMGDData data = new com.obvolor.EPCF.IMGD.Data.IMGDData();
                data.Init();
                if (data.IsVPN == "0")
                {
                    System.Diagnostics.Process.Start("iexplore.exe", HOST_URL2);
                }
                else
                { 
                    System.Diagnostics.Process.Start("iexplore.exe", HOST_URL1);
                }
                return 0;
            }
            catch
            {
                // A failure to read the settings or to start the process still reports 0 to the
                // host.
                return 0;
            }

        }

        /// <summary>
        /// 插件初始化入口
        /// </summary>
        /// <param name="m_MainHandler"></param>
        public override void Initialize(IMainHandler m_MainHandler)
        {
            m_strEPCFID = m_MainHandler.GetEPCFUserInfo().UserID;
            m_strErrorPage = m_MainHandler.GetEPCFUserInfo().GetPlugInSysPath("IMGD") + "action.html";
            // Must run before any read of IsVPN, because Init turns the bare config name into the
            // full path under the plugin directory.
            m_Data.Init();
        }

        /// <summary>
        /// 插件的工具条提供函数（工具栏按钮加到公共工具栏上）
        /// </summary>
        /// <returns></returns>
        public override Control GetToolControl()
        {
            // The host places this toolbar on its common toolbar, but clicks still arrive at
            // BannertoolBar_ButtonClick on this form.
            return this.BannertoolBar;
        }

        #endregion

        private void GoUrl(string Url)
        {
			RefeshBanner(Url);
        }

		/// <summary>
		/// Shows the browser and first navigates to about:blank with zero flags and empty frame and
		/// post data. It then navigates to Url with null optional arguments.
		/// </summary>
		private void RefeshBanner(string Url)
		{
                this.BanneraxWebBrowser.Visible = true;
                object flag = 0x00;
                object oTempString = string.Empty;
                object targetFrameName = string.Empty;
                object postData = string.Empty;
                this.BanneraxWebBrowser.Navigate("about:blank", ref flag, ref oTempString, ref targetFrameName, ref postData);
                this.BanneraxWebBrowser.Navigate(Url, ref m_objTemp, ref m_objTemp, ref m_objTemp, ref m_objTemp);
        }

		private void RefeshBanner()
		{
            // Re-reads the VPN flag on each call, so a changed setting takes effect on the next
            // Home, Refresh, skin update or first activation.
            m_strUrl = GetBannerAddress();
			GoUrl(m_strUrl);
		}

		private void DoBack()
		{
			this.BanneraxWebBrowser.GoBack();
		}

        private void DoForward()
		{
			this.BanneraxWebBrowser.GoForward();
		}

		private string GetStatusMessage()
		{
			return m_strStatusMessage;
		}
		private void GoHome()
		{
            // The background thread does no navigation itself. It only posts RefeshBanner back to
            // the form's own thread.
            if (th != null)
            {
                th.Abort();
            }
            th = new System.Threading.Thread(delegate() { this.BeginInvoke(new MethodInvoker(RefeshBanner)); });	//浏览器控件只在界面线程上导航
            th.IsBackground = true;
            th.Start();
		}

		private void DoStop()
		{
			this.BanneraxWebBrowser.Stop();
		}

        /// <summary>
        /// Like GoHome, this reloads the address from GetBannerAddress rather than the browser's
        /// current page.
        /// </summary>
        private void DoRefesh()
		{
            if (th != null)
            {
                th.Abort();
            }
            th = new System.Threading.Thread(delegate() { this.BeginInvoke(new MethodInvoker(RefeshBanner)); });	//浏览器控件只在界面线程上导航
            th.IsBackground = true;
            th.Start();
		}

        private void DoExit()
		{
            if (th != null)
            {
                th.Abort();
            }
            this.Close();
		}

		private string GetBannerAddress()
		{
			if (m_Data.IsVPN == "0")
			{
                return HOST_URL2;
			}
			else 
			{
                return HOST_URL1;
			}
		}

        private void BanneraxWebBrowser_DocumentComplete(object sender, AxSHDocVw.DWebBrowserEvents2_DocumentCompleteEvent e)
		{
			// TFClientHandler is given the document's ICustomDoc interface and this form on the
			// first completed document only. Later documents, including frames, do not attach it
			// again.
			if (m_bEnter == false)
			{
                com.obvolor.EPCF.IMGD.Utility.TFClientHandler clientHandler = new com.obvolor.EPCF.IMGD.Utility.TFClientHandler();
				MsHtmHstInterop.ICustomDoc iCustomDoc = (MsHtmHstInterop.ICustomDoc)BanneraxWebBrowser.Document;
				clientHandler.Init(iCustomDoc, this);
			}
			m_bEnter = true;
		}

        private void BanneraxWebBrowser_NavigateError(object sender, AxSHDocVw.DWebBrowserEvents2_NavigateErrorEvent e)
        {
			// The first error is tolerated without action. The second and each later error load
			// the local error page, e.g. two failed loads in a row land on action.html.
			if (m_Error == true)
			{
				RefeshBanner(m_strErrorPage);
			}
			else
			{
				m_Error = true;
			}
        }

		private void BanneraxWebBrowser_StatusTextChange(object sender, AxSHDocVw.DWebBrowserEvents2_StatusTextChangeEvent e)
		{
		}

		private void BanneraxWebBrowser_CommandStateChange(object sender, AxSHDocVw.DWebBrowserEvents2_CommandStateChangeEvent e)
		{
			// Buttons follow the browser's history: forward and back availability arrive as
			// separate commands, and other commands are ignored.
			if (e.command == (int)SHDocVw.CommandStateChangeConstants.CSC_NAVIGATEFORWARD)
			{
				this.toolBarForward.Enabled = e.enable;
			}
			if (e.command == (int)SHDocVw.CommandStateChangeConstants.CSC_NAVIGATEBACK)
			{
				this.toolBarGoBack.Enabled = e.enable;
			}
		}

		private void BannertoolBar_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{
			// Dispatch uses the Tag strings set in InitializeComponent, so a tag must match
			// exactly, including the spelling "Refesh". An untagged or unknown button does
			// nothing.
			string button = e.Button.Tag as string;
			switch(button)
			{
				case "GoBack":
					DoBack();
					break;
				case "GoForward":
					DoForward();
					break;
				case "Home":
					GoHome();
					break;
				case "Stop":
					DoStop();
					break;
				case "Refesh":
					DoRefesh();
					break;
				case "Exit":
					DoExit();
					break;
			}
		}

		private void timer1_Tick(object sender, System.EventArgs e)
		{
		}

		private void BannerForm_Load(object sender, System.EventArgs e)
		{
			// Both buttons start disabled until CommandStateChange reports that history exists.
			this.toolBarForward.Enabled = false;
			this.toolBarGoBack.Enabled = false;
		}

		private void menuItem1_Click(object sender, System.EventArgs e)
		{
		}

		private void menuItem1_Click_1(object sender, System.EventArgs e)
		{
			// Opens the settings dialog modally. The banner is not reloaded afterwards, so changes
			// apply on the next Home or Refresh.
			SystemOptionForm systemOptionForm = new SystemOptionForm();
			systemOptionForm.Init();
			systemOptionForm.ShowDialog();						
		}

        private void IMGDForm_Activated(object sender, System.EventArgs e)
        {
            if (actived == true)
            {
                return;
            }
            // Setting the flag first means only the first Activated event ever calls RefeshBanner.
            actived = true;
            RefeshBanner();
        }
    }
}
