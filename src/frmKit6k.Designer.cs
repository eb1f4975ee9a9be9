namespace SoldaLin
{
	[global::Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
	public partial class frmKit6k : System.Windows.Forms.Form
	{
		//Form overrides dispose to clean up the component list.
		[System.Diagnostics.DebuggerNonUserCode()]
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private System.ComponentModel.IContainer components;

		//NOTE: The following procedure is required by the Windows Form Designer
		//It can be modified using the Windows Form Designer.  
		//Do not modify it using the code editor.
		[System.Diagnostics.DebuggerStepThrough()]
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmKit6k));
			this.buttonopen = new System.Windows.Forms.Button();
			this.label_updateavailable = new System.Windows.Forms.Label();
			this.buttoncheckupdates = new System.Windows.Forms.Button();
			this.serialPort1 = new System.IO.Ports.SerialPort(this.components);
			this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
			this.listBox1 = new System.Windows.Forms.ListBox();
			this.buttonrun = new System.Windows.Forms.Button();
			this.comboBoxCMDfilename = new System.Windows.Forms.ComboBox();
			this.SuspendLayout();
			//
			//buttonopen
			//
			this.buttonopen.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.buttonopen.Location = new System.Drawing.Point(290, 247);
			this.buttonopen.Name = "buttonopen";
			this.buttonopen.Size = new System.Drawing.Size(117, 24);
			this.buttonopen.TabIndex = 20;
			this.buttonopen.Text = "Select CMD File";
			this.buttonopen.UseVisualStyleBackColor = true;
			this.buttonopen.Click += new System.EventHandler(this.buttonopen_Click);
			//
			//label_updateavailable
			//
			this.label_updateavailable.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			this.label_updateavailable.AutoSize = true;
			this.label_updateavailable.BackColor = System.Drawing.Color.FromArgb(255, 255, 192);
			this.label_updateavailable.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label_updateavailable.Location = new System.Drawing.Point(108, 279);
			this.label_updateavailable.Name = "label_updateavailable";
			this.label_updateavailable.Size = new System.Drawing.Size(171, 13);
			this.label_updateavailable.TabIndex = 54;
			this.label_updateavailable.Text = "-- A Program Update is Available -- ";
			this.label_updateavailable.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.label_updateavailable.Visible = false;
			//
			//buttoncheckupdates
			//
			this.buttoncheckupdates.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			this.buttoncheckupdates.Location = new System.Drawing.Point(12, 273);
			this.buttoncheckupdates.Name = "buttoncheckupdates";
			this.buttoncheckupdates.Size = new System.Drawing.Size(90, 24);
			this.buttoncheckupdates.TabIndex = 55;
			this.buttoncheckupdates.Text = "Check Updates";
			this.buttoncheckupdates.UseVisualStyleBackColor = true;
			this.buttoncheckupdates.Click += new System.EventHandler(this.buttoncheckupdates_Click);
			//
			//serialPort1
			// 
			this.serialPort1.DataReceived += new System.IO.Ports.SerialDataReceivedEventHandler(this.serialPort1_DataReceived);
			//
			//openFileDialog1
			//
			this.openFileDialog1.FileName = "openFileDialog1";

			//
			//listBox1
			//
			this.listBox1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.listBox1.FormattingEnabled = true;
			this.listBox1.Location = new System.Drawing.Point(15, 16);
			this.listBox1.Name = "listBox1";
			this.listBox1.Size = new System.Drawing.Size(392, 225);
			this.listBox1.TabIndex = 58;
			//
			//buttonrun
			//
			this.buttonrun.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.buttonrun.Location = new System.Drawing.Point(290, 273);
			this.buttonrun.Name = "buttonrun";
			this.buttonrun.Size = new System.Drawing.Size(117, 24);
			this.buttonrun.TabIndex = 60;
			this.buttonrun.Text = "Run CMD File";
			this.buttonrun.UseVisualStyleBackColor = true;
			this.buttonrun.Click += new System.EventHandler(this.buttonrun_Click);
			//
			//comboBoxCMDfilename
			//
			this.comboBoxCMDfilename.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.comboBoxCMDfilename.FormattingEnabled = true;
			this.comboBoxCMDfilename.Location = new System.Drawing.Point(15, 248);
			this.comboBoxCMDfilename.Name = "comboBoxCMDfilename";
			this.comboBoxCMDfilename.Size = new System.Drawing.Size(269, 21);
			this.comboBoxCMDfilename.TabIndex = 61;
			this.comboBoxCMDfilename.SelectedValueChanged += new System.EventHandler(this.comboBoxCMDfilename_SelectedValueChanged);
			this.comboBoxCMDfilename.KeyDown += new System.Windows.Forms.KeyEventHandler(this.comboBoxCMDfilename_KeyDown);
			this.comboBoxCMDfilename.TextUpdate += new System.EventHandler(this.comboBoxCMDfilename_TextUpdate);
			//
			//frmKit6k
			//
			this.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(419, 307);
			this.Controls.Add(this.comboBoxCMDfilename);
			this.Controls.Add(this.buttonrun);
			this.Controls.Add(this.listBox1);
			this.Controls.Add(this.buttoncheckupdates);
			this.Controls.Add(this.label_updateavailable);
			this.Controls.Add(this.buttonopen);
			this.Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
			this.MinimumSize = new System.Drawing.Size(435, 345);
			this.Name = "frmKit6k";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "frmKit6k";
			this.Load += new System.EventHandler(this.frmKit6k_Load);
			this.Activated += new System.EventHandler(this.frmKit6k_Activated);
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmKit6k_FormClosing);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		private System.Windows.Forms.Button buttonopen;
		private System.Windows.Forms.Label label_updateavailable;
		private System.Windows.Forms.Button buttoncheckupdates;
		private System.IO.Ports.SerialPort serialPort1;
		private System.Windows.Forms.OpenFileDialog openFileDialog1;
		private System.Windows.Forms.ListBox listBox1;
		private System.Windows.Forms.Button buttonrun;
		private System.Windows.Forms.ComboBox comboBoxCMDfilename;

	}
}
