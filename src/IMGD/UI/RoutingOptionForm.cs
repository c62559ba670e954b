/*
 * Dialog for choosing between a VPN line and the internet. Init calls IMGDData.Init and then shows
 * its IsVPN flag in the two radio buttons. The OK click writes the choice back, so Init should run
 * before the dialog is shown.
 */
using System.Windows.Forms;
using com.obvolor.EPCF.IMGD.Data;

namespace com.obvolor.EPCF.IMGD.UI
{
	/// <summary>
	/// 线路选择：VPN 专线或互联网。
	/// </summary>
	public class RoutingOptionForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.RadioButton radioVPN;
		private System.Windows.Forms.RadioButton radioInternet;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonCancel;

		private IMGDData m_Data = new IMGDData();

		public RoutingOptionForm()
		{
			InitializeComponent();
		}

		#region Windows 窗体设计器生成的代码

		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{
			this.radioVPN = new System.Windows.Forms.RadioButton();
			this.radioInternet = new System.Windows.Forms.RadioButton();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// radioVPN
			// 
			this.radioVPN.Location = new System.Drawing.Point(24, 16);
			this.radioVPN.Name = "radioVPN";
			this.radioVPN.Size = new System.Drawing.Size(200, 24);
			this.radioVPN.TabIndex = 0;
			this.radioVPN.Text = "VPN 专线";
			// 
			// radioInternet
			// 
			this.radioInternet.Location = new System.Drawing.Point(24, 48);
			this.radioInternet.Name = "radioInternet";
			this.radioInternet.Size = new System.Drawing.Size(200, 24);
			this.radioInternet.TabIndex = 1;
			this.radioInternet.Text = "互联网";
			// 
			// buttonOK
			// 
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOK.Location = new System.Drawing.Point(48, 88);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.TabIndex = 2;
			this.buttonOK.Text = "确定";
			this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
			// 
			// buttonCancel
			// 
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(136, 88);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.TabIndex = 3;
			this.buttonCancel.Text = "取消";
			// 
			// RoutingOptionForm
			// 
			this.AcceptButton = this.buttonOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(250, 128);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.radioInternet);
			this.Controls.Add(this.radioVPN);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "RoutingOptionForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "线路选择";
			this.ResumeLayout(false);

		}

		#endregion

		/// <summary>
		/// 读取并显示已保存的线路
		/// </summary>
		public void Init()
		{
			m_Data.Init();
			// Only the string "0" selects the internet; any other value, null included, leaves VPN
			// checked.
			this.radioInternet.Checked = (m_Data.IsVPN == "0");
			this.radioVPN.Checked = !this.radioInternet.Checked;
		}

		private void buttonOK_Click(object sender, System.EventArgs e)
		{
			// Stores "1" or "0". Cancel skips this handler, so m_Data keeps the loaded value.
			m_Data.IsVPN = this.radioVPN.Checked ? "1" : "0";
		}
	}
}
