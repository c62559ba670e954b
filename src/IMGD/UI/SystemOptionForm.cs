/*
 * Dialog for editing the login name and password held in IMGDData. Init calls IMGDData.Init and
 * loads both values into the text boxes; the OK click copies the edited text back. Cancel closes
 * without touching m_Data.
 */
using System.Windows.Forms;
using com.obvolor.EPCF.IMGD.Data;

namespace com.obvolor.EPCF.IMGD.UI
{
	/// <summary>
	/// 登录设置：用户名和密码。
	/// </summary>
	public class SystemOptionForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label labelLoginId;
		private System.Windows.Forms.Label labelPassword;
		private System.Windows.Forms.TextBox textBoxLoginId;
		private System.Windows.Forms.TextBox textBoxPassword;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonCancel;

		/// <summary>
		/// Each form creates its own instance and calls its Init before reading any field.
		/// </summary>
		private IMGDData m_Data = new IMGDData();

		public SystemOptionForm()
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
			this.labelLoginId = new System.Windows.Forms.Label();
			this.labelPassword = new System.Windows.Forms.Label();
			this.textBoxLoginId = new System.Windows.Forms.TextBox();
			this.textBoxPassword = new System.Windows.Forms.TextBox();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// labelLoginId
			// 
			this.labelLoginId.Location = new System.Drawing.Point(16, 19);
			this.labelLoginId.Name = "labelLoginId";
			this.labelLoginId.Size = new System.Drawing.Size(64, 20);
			this.labelLoginId.TabIndex = 0;
			this.labelLoginId.Text = "用户名";
			// 
			// labelPassword
			// 
			this.labelPassword.Location = new System.Drawing.Point(16, 51);
			this.labelPassword.Name = "labelPassword";
			this.labelPassword.Size = new System.Drawing.Size(64, 20);
			this.labelPassword.TabIndex = 2;
			this.labelPassword.Text = "密码";
			// 
			// textBoxLoginId
			// 
			this.textBoxLoginId.Location = new System.Drawing.Point(88, 16);
			this.textBoxLoginId.Name = "textBoxLoginId";
			this.textBoxLoginId.Size = new System.Drawing.Size(160, 21);
			this.textBoxLoginId.TabIndex = 1;
			// 
			// textBoxPassword
			// 
			this.textBoxPassword.Location = new System.Drawing.Point(88, 48);
			this.textBoxPassword.Name = "textBoxPassword";
			this.textBoxPassword.PasswordChar = '*';
			this.textBoxPassword.Size = new System.Drawing.Size(160, 21);
			this.textBoxPassword.TabIndex = 3;
			// 
			// buttonOK
			// 
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOK.Location = new System.Drawing.Point(88, 88);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.TabIndex = 4;
			this.buttonOK.Text = "确定";
			this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
			// 
			// buttonCancel
			// 
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(176, 88);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.TabIndex = 5;
			this.buttonCancel.Text = "取消";
			// 
			// SystemOptionForm
			// 
			this.AcceptButton = this.buttonOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(272, 128);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.textBoxPassword);
			this.Controls.Add(this.textBoxLoginId);
			this.Controls.Add(this.labelPassword);
			this.Controls.Add(this.labelLoginId);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SystemOptionForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "登录设置";
			this.ResumeLayout(false);

		}

		#endregion

		/// <summary>
		/// 读取并显示已保存的登录设置
		/// </summary>
		public void Init()
		{
			m_Data.Init();
			this.textBoxLoginId.Text = m_Data.LoginId;
			this.textBoxPassword.Text = m_Data.Password;
		}

		private void buttonOK_Click(object sender, System.EventArgs e)
		{
			// Both values are copied exactly as typed, including empty strings; nothing is trimmed
			// or checked.
			m_Data.LoginId = this.textBoxLoginId.Text;
			m_Data.Password = this.textBoxPassword.Text;
		}
	}
}
