namespace FTPSTest
{
	partial class ftpgui
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.label1 = new System.Windows.Forms.Label();
			this.ftps_host = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.ftps_user = new System.Windows.Forms.TextBox();
			this.ftps_pass = new System.Windows.Forms.TextBox();
			this.label3 = new System.Windows.Forms.Label();
			this.ftps_pause = new System.Windows.Forms.Button();
			this.ftps_stop = new System.Windows.Forms.Button();
			this.ftps_remove = new System.Windows.Forms.Button();
			this.ftps_resume = new System.Windows.Forms.Button();
			this.ftps_speed = new System.Windows.Forms.NumericUpDown();
			this.label4 = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.ftps_data = new System.Windows.Forms.DataGridView();
			this.ftps_retry = new System.Windows.Forms.Button();
			this.ftps_path = new System.Windows.Forms.TextBox();
			this.ftps_port = new System.Windows.Forms.NumericUpDown();
			this.tabControl1 = new System.Windows.Forms.TabControl();
			this.ftpstab = new System.Windows.Forms.TabPage();
			this.sftptab = new System.Windows.Forms.TabPage();
			this.sftp_resume = new System.Windows.Forms.Button();
			this.sftp_port = new System.Windows.Forms.NumericUpDown();
			this.sftp_pause = new System.Windows.Forms.Button();
			this.label6 = new System.Windows.Forms.Label();
			this.label7 = new System.Windows.Forms.Label();
			this.sftp_pass = new System.Windows.Forms.TextBox();
			this.sftp_up = new System.Windows.Forms.NumericUpDown();
			this.sftp_user = new System.Windows.Forms.TextBox();
			this.sftp_data = new System.Windows.Forms.DataGridView();
			this.label8 = new System.Windows.Forms.Label();
			this.sftp_path = new System.Windows.Forms.TextBox();
			this.sftp_host = new System.Windows.Forms.TextBox();
			this.label9 = new System.Windows.Forms.Label();
			this.sftp_stop = new System.Windows.Forms.Button();
			this.sftp_retry = new System.Windows.Forms.Button();
			this.sftp_remove = new System.Windows.Forms.Button();
			this.label10 = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.ftps_speed)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.ftps_data)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.ftps_port)).BeginInit();
			this.tabControl1.SuspendLayout();
			this.ftpstab.SuspendLayout();
			this.sftptab.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.sftp_port)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.sftp_up)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.sftp_data)).BeginInit();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(3, 15);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(88, 20);
			this.label1.TabIndex = 1;
			this.label1.Text = "FTP Server";
			// 
			// ftps_host
			// 
			this.ftps_host.Location = new System.Drawing.Point(97, 12);
			this.ftps_host.MaxLength = 32;
			this.ftps_host.Name = "ftps_host";
			this.ftps_host.Size = new System.Drawing.Size(135, 26);
			this.ftps_host.TabIndex = 2;
			this.ftps_host.Text = "linux.vm";
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(333, 15);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(43, 20);
			this.label2.TabIndex = 3;
			this.label2.Text = "User";
			// 
			// ftps_user
			// 
			this.ftps_user.Location = new System.Drawing.Point(382, 12);
			this.ftps_user.Name = "ftps_user";
			this.ftps_user.Size = new System.Drawing.Size(100, 26);
			this.ftps_user.TabIndex = 4;
			this.ftps_user.Text = "usr";
			// 
			// ftps_pass
			// 
			this.ftps_pass.Location = new System.Drawing.Point(538, 12);
			this.ftps_pass.Name = "ftps_pass";
			this.ftps_pass.PasswordChar = '*';
			this.ftps_pass.Size = new System.Drawing.Size(100, 26);
			this.ftps_pass.TabIndex = 5;
			this.ftps_pass.Text = "1234";
			this.ftps_pass.UseSystemPasswordChar = true;
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(488, 14);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(44, 20);
			this.label3.TabIndex = 6;
			this.label3.Text = "Pass";
			// 
			// ftps_pause
			// 
			this.ftps_pause.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
			this.ftps_pause.Image = global::FTPSTest.Properties.Resources.baseline_pause_black_48dp;
			this.ftps_pause.Location = new System.Drawing.Point(5, 460);
			this.ftps_pause.Name = "ftps_pause";
			this.ftps_pause.Size = new System.Drawing.Size(40, 40);
			this.ftps_pause.TabIndex = 8;
			this.ftps_pause.UseVisualStyleBackColor = true;
			this.ftps_pause.Click += new System.EventHandler(this.pause_Click);
			// 
			// ftps_stop
			// 
			this.ftps_stop.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
			this.ftps_stop.Font = new System.Drawing.Font("Segoe UI", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.ftps_stop.Image = global::FTPSTest.Properties.Resources.baseline_stop_black_48dp;
			this.ftps_stop.Location = new System.Drawing.Point(97, 460);
			this.ftps_stop.Name = "ftps_stop";
			this.ftps_stop.Size = new System.Drawing.Size(40, 40);
			this.ftps_stop.TabIndex = 9;
			this.ftps_stop.Text = " ";
			this.ftps_stop.UseVisualStyleBackColor = true;
			this.ftps_stop.Click += new System.EventHandler(this.stop_Click);
			// 
			// ftps_remove
			// 
			this.ftps_remove.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
			this.ftps_remove.Image = global::FTPSTest.Properties.Resources.baseline_delete_black_48dp;
			this.ftps_remove.Location = new System.Drawing.Point(189, 460);
			this.ftps_remove.Name = "ftps_remove";
			this.ftps_remove.Size = new System.Drawing.Size(40, 40);
			this.ftps_remove.TabIndex = 10;
			this.ftps_remove.UseVisualStyleBackColor = true;
			this.ftps_remove.Click += new System.EventHandler(this.remove_Click);
			// 
			// ftps_resume
			// 
			this.ftps_resume.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
			this.ftps_resume.Image = global::FTPSTest.Properties.Resources.baseline_play_arrow_black_48dp;
			this.ftps_resume.Location = new System.Drawing.Point(51, 460);
			this.ftps_resume.Name = "ftps_resume";
			this.ftps_resume.Size = new System.Drawing.Size(40, 40);
			this.ftps_resume.TabIndex = 11;
			this.ftps_resume.UseVisualStyleBackColor = true;
			this.ftps_resume.Click += new System.EventHandler(this.resume_Click);
			// 
			// ftps_speed
			// 
			this.ftps_speed.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.ftps_speed.Location = new System.Drawing.Point(808, 13);
			this.ftps_speed.Maximum = new decimal(new int[] {
			9999,
			0,
			0,
			0});
			this.ftps_speed.Minimum = new decimal(new int[] {
			300,
			0,
			0,
			0});
			this.ftps_speed.Name = "ftps_speed";
			this.ftps_speed.Size = new System.Drawing.Size(120, 26);
			this.ftps_speed.TabIndex = 12;
			this.ftps_speed.Value = new decimal(new int[] {
			300,
			0,
			0,
			0});
			this.ftps_speed.ValueChanged += new System.EventHandler(this.upspeed_ValueChanged);
			// 
			// label4
			// 
			this.label4.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.label4.AutoSize = true;
			this.label4.Location = new System.Drawing.Point(662, 15);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(143, 20);
			this.label4.TabIndex = 13;
			this.label4.Text = "Upload speed Kb/s";
			// 
			// label5
			// 
			this.label5.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
			this.label5.AutoSize = true;
			this.label5.Location = new System.Drawing.Point(236, 471);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(227, 20);
			this.label5.TabIndex = 14;
			this.label5.Text = "Drag && Drop files for upload to:";
			// 
			// ftps_data
			// 
			this.ftps_data.AllowUserToAddRows = false;
			this.ftps_data.AllowUserToResizeRows = false;
			this.ftps_data.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.ftps_data.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.ftps_data.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.ftps_data.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.ftps_data.Location = new System.Drawing.Point(5, 45);
			this.ftps_data.Name = "ftps_data";
			this.ftps_data.ReadOnly = true;
			this.ftps_data.RowHeadersWidth = 62;
			this.ftps_data.RowTemplate.Height = 28;
			this.ftps_data.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			this.ftps_data.ShowRowErrors = false;
			this.ftps_data.Size = new System.Drawing.Size(922, 409);
			this.ftps_data.TabIndex = 15;
			this.ftps_data.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.ftps_data_CellContentClick);
			// 
			// ftps_retry
			// 
			this.ftps_retry.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
			this.ftps_retry.Image = global::FTPSTest.Properties.Resources.baseline_repeat_black_48dp;
			this.ftps_retry.Location = new System.Drawing.Point(143, 460);
			this.ftps_retry.Name = "ftps_retry";
			this.ftps_retry.Size = new System.Drawing.Size(40, 40);
			this.ftps_retry.TabIndex = 16;
			this.ftps_retry.UseVisualStyleBackColor = true;
			this.ftps_retry.Click += new System.EventHandler(this.retry_Click);
			// 
			// ftps_path
			// 
			this.ftps_path.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
			this.ftps_path.Location = new System.Drawing.Point(469, 468);
			this.ftps_path.Name = "ftps_path";
			this.ftps_path.Size = new System.Drawing.Size(459, 26);
			this.ftps_path.TabIndex = 17;
			this.ftps_path.Text = "/home/usr/";
			// 
			// ftps_port
			// 
			this.ftps_port.Location = new System.Drawing.Point(238, 12);
			this.ftps_port.Maximum = new decimal(new int[] {
			65000,
			0,
			0,
			0});
			this.ftps_port.Minimum = new decimal(new int[] {
			21,
			0,
			0,
			0});
			this.ftps_port.Name = "ftps_port";
			this.ftps_port.Size = new System.Drawing.Size(80, 26);
			this.ftps_port.TabIndex = 18;
			this.ftps_port.Value = new decimal(new int[] {
			21,
			0,
			0,
			0});
			// 
			// tabControl1
			// 
			this.tabControl1.AllowDrop = true;
			this.tabControl1.Controls.Add(this.ftpstab);
			this.tabControl1.Controls.Add(this.sftptab);
			this.tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tabControl1.Location = new System.Drawing.Point(0, 0);
			this.tabControl1.Name = "tabControl1";
			this.tabControl1.SelectedIndex = 0;
			this.tabControl1.Size = new System.Drawing.Size(942, 539);
			this.tabControl1.TabIndex = 19;
			// 
			// ftpstab
			// 
			this.ftpstab.AllowDrop = true;
			this.ftpstab.Controls.Add(this.ftps_resume);
			this.ftpstab.Controls.Add(this.ftps_port);
			this.ftpstab.Controls.Add(this.ftps_pause);
			this.ftpstab.Controls.Add(this.label3);
			this.ftpstab.Controls.Add(this.label4);
			this.ftpstab.Controls.Add(this.ftps_pass);
			this.ftpstab.Controls.Add(this.ftps_speed);
			this.ftpstab.Controls.Add(this.ftps_user);
			this.ftpstab.Controls.Add(this.ftps_data);
			this.ftpstab.Controls.Add(this.label2);
			this.ftpstab.Controls.Add(this.ftps_path);
			this.ftpstab.Controls.Add(this.ftps_host);
			this.ftpstab.Controls.Add(this.label1);
			this.ftpstab.Controls.Add(this.ftps_stop);
			this.ftpstab.Controls.Add(this.ftps_retry);
			this.ftpstab.Controls.Add(this.ftps_remove);
			this.ftpstab.Controls.Add(this.label5);
			this.ftpstab.Location = new System.Drawing.Point(4, 29);
			this.ftpstab.Name = "ftpstab";
			this.ftpstab.Padding = new System.Windows.Forms.Padding(3);
			this.ftpstab.Size = new System.Drawing.Size(934, 506);
			this.ftpstab.TabIndex = 0;
			this.ftpstab.Text = "FTPS";
			this.ftpstab.UseVisualStyleBackColor = true;
			// 
			// sftptab
			// 
			this.sftptab.AllowDrop = true;
			this.sftptab.Controls.Add(this.sftp_resume);
			this.sftptab.Controls.Add(this.sftp_port);
			this.sftptab.Controls.Add(this.sftp_pause);
			this.sftptab.Controls.Add(this.label6);
			this.sftptab.Controls.Add(this.label7);
			this.sftptab.Controls.Add(this.sftp_pass);
			this.sftptab.Controls.Add(this.sftp_up);
			this.sftptab.Controls.Add(this.sftp_user);
			this.sftptab.Controls.Add(this.sftp_data);
			this.sftptab.Controls.Add(this.label8);
			this.sftptab.Controls.Add(this.sftp_path);
			this.sftptab.Controls.Add(this.sftp_host);
			this.sftptab.Controls.Add(this.label9);
			this.sftptab.Controls.Add(this.sftp_stop);
			this.sftptab.Controls.Add(this.sftp_retry);
			this.sftptab.Controls.Add(this.sftp_remove);
			this.sftptab.Controls.Add(this.label10);
			this.sftptab.Location = new System.Drawing.Point(4, 29);
			this.sftptab.Name = "sftptab";
			this.sftptab.Padding = new System.Windows.Forms.Padding(3);
			this.sftptab.Size = new System.Drawing.Size(934, 506);
			this.sftptab.TabIndex = 1;
			this.sftptab.Text = "SFTP";
			this.sftptab.UseVisualStyleBackColor = true;
			// 
			// sftp_resume
			// 
			this.sftp_resume.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
			this.sftp_resume.Image = global::FTPSTest.Properties.Resources.baseline_play_arrow_black_48dp;
			this.sftp_resume.Location = new System.Drawing.Point(51, 460);
			this.sftp_resume.Name = "sftp_resume";
			this.sftp_resume.Size = new System.Drawing.Size(40, 40);
			this.sftp_resume.TabIndex = 28;
			this.sftp_resume.UseVisualStyleBackColor = true;
			// 
			// sftp_port
			// 
			this.sftp_port.Location = new System.Drawing.Point(238, 12);
			this.sftp_port.Maximum = new decimal(new int[] {
			65000,
			0,
			0,
			0});
			this.sftp_port.Minimum = new decimal(new int[] {
			22,
			0,
			0,
			0});
			this.sftp_port.Name = "sftp_port";
			this.sftp_port.Size = new System.Drawing.Size(80, 26);
			this.sftp_port.TabIndex = 35;
			this.sftp_port.Value = new decimal(new int[] {
			22,
			0,
			0,
			0});
			// 
			// sftp_pause
			// 
			this.sftp_pause.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
			this.sftp_pause.Image = global::FTPSTest.Properties.Resources.baseline_pause_black_48dp;
			this.sftp_pause.Location = new System.Drawing.Point(5, 460);
			this.sftp_pause.Name = "sftp_pause";
			this.sftp_pause.Size = new System.Drawing.Size(40, 40);
			this.sftp_pause.TabIndex = 25;
			this.sftp_pause.UseVisualStyleBackColor = true;
			// 
			// label6
			// 
			this.label6.AutoSize = true;
			this.label6.Location = new System.Drawing.Point(488, 14);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(44, 20);
			this.label6.TabIndex = 24;
			this.label6.Text = "Pass";
			// 
			// label7
			// 
			this.label7.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.label7.AutoSize = true;
			this.label7.Location = new System.Drawing.Point(662, 15);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(143, 20);
			this.label7.TabIndex = 30;
			this.label7.Text = "Upload speed Kb/s";
			// 
			// sftp_pass
			// 
			this.sftp_pass.Location = new System.Drawing.Point(538, 12);
			this.sftp_pass.Name = "sftp_pass";
			this.sftp_pass.PasswordChar = '*';
			this.sftp_pass.Size = new System.Drawing.Size(100, 26);
			this.sftp_pass.TabIndex = 23;
			this.sftp_pass.Text = "1234";
			this.sftp_pass.UseSystemPasswordChar = true;
			// 
			// sftp_up
			// 
			this.sftp_up.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.sftp_up.Location = new System.Drawing.Point(808, 13);
			this.sftp_up.Maximum = new decimal(new int[] {
			9999,
			0,
			0,
			0});
			this.sftp_up.Minimum = new decimal(new int[] {
			300,
			0,
			0,
			0});
			this.sftp_up.Name = "sftp_up";
			this.sftp_up.Size = new System.Drawing.Size(120, 26);
			this.sftp_up.TabIndex = 29;
			this.sftp_up.Value = new decimal(new int[] {
			300,
			0,
			0,
			0});
			// 
			// sftp_user
			// 
			this.sftp_user.Location = new System.Drawing.Point(382, 12);
			this.sftp_user.Name = "sftp_user";
			this.sftp_user.Size = new System.Drawing.Size(100, 26);
			this.sftp_user.TabIndex = 22;
			this.sftp_user.Text = "usr";
			// 
			// sftp_data
			// 
			this.sftp_data.AllowUserToAddRows = false;
			this.sftp_data.AllowUserToResizeRows = false;
			this.sftp_data.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.sftp_data.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.sftp_data.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.sftp_data.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.sftp_data.Location = new System.Drawing.Point(5, 45);
			this.sftp_data.Name = "sftp_data";
			this.sftp_data.ReadOnly = true;
			this.sftp_data.RowHeadersWidth = 62;
			this.sftp_data.RowTemplate.Height = 28;
			this.sftp_data.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			this.sftp_data.ShowRowErrors = false;
			this.sftp_data.Size = new System.Drawing.Size(922, 409);
			this.sftp_data.TabIndex = 32;
			// 
			// label8
			// 
			this.label8.AutoSize = true;
			this.label8.Location = new System.Drawing.Point(333, 15);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(43, 20);
			this.label8.TabIndex = 21;
			this.label8.Text = "User";
			// 
			// sftp_path
			// 
			this.sftp_path.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
			this.sftp_path.Location = new System.Drawing.Point(469, 468);
			this.sftp_path.Name = "sftp_path";
			this.sftp_path.Size = new System.Drawing.Size(459, 26);
			this.sftp_path.TabIndex = 34;
			this.sftp_path.Text = "/C:/";
			// 
			// sftp_host
			// 
			this.sftp_host.Location = new System.Drawing.Point(97, 12);
			this.sftp_host.MaxLength = 32;
			this.sftp_host.Name = "sftp_host";
			this.sftp_host.Size = new System.Drawing.Size(135, 26);
			this.sftp_host.TabIndex = 20;
			this.sftp_host.Text = "localhost";
			// 
			// label9
			// 
			this.label9.AutoSize = true;
			this.label9.Location = new System.Drawing.Point(3, 15);
			this.label9.Name = "label9";
			this.label9.Size = new System.Drawing.Size(88, 20);
			this.label9.TabIndex = 19;
			this.label9.Text = "FTP Server";
			// 
			// sftp_stop
			// 
			this.sftp_stop.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
			this.sftp_stop.Font = new System.Drawing.Font("Segoe UI", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.sftp_stop.Image = global::FTPSTest.Properties.Resources.baseline_stop_black_48dp;
			this.sftp_stop.Location = new System.Drawing.Point(97, 460);
			this.sftp_stop.Name = "sftp_stop";
			this.sftp_stop.Size = new System.Drawing.Size(40, 40);
			this.sftp_stop.TabIndex = 26;
			this.sftp_stop.Text = " ";
			this.sftp_stop.UseVisualStyleBackColor = true;
			// 
			// sftp_retry
			// 
			this.sftp_retry.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
			this.sftp_retry.Image = global::FTPSTest.Properties.Resources.baseline_repeat_black_48dp;
			this.sftp_retry.Location = new System.Drawing.Point(143, 460);
			this.sftp_retry.Name = "sftp_retry";
			this.sftp_retry.Size = new System.Drawing.Size(40, 40);
			this.sftp_retry.TabIndex = 33;
			this.sftp_retry.UseVisualStyleBackColor = true;
			// 
			// sftp_remove
			// 
			this.sftp_remove.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
			this.sftp_remove.Image = global::FTPSTest.Properties.Resources.baseline_delete_black_48dp;
			this.sftp_remove.Location = new System.Drawing.Point(189, 460);
			this.sftp_remove.Name = "sftp_remove";
			this.sftp_remove.Size = new System.Drawing.Size(40, 40);
			this.sftp_remove.TabIndex = 27;
			this.sftp_remove.UseVisualStyleBackColor = true;
			// 
			// label10
			// 
			this.label10.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
			this.label10.AutoSize = true;
			this.label10.Location = new System.Drawing.Point(236, 471);
			this.label10.Name = "label10";
			this.label10.Size = new System.Drawing.Size(227, 20);
			this.label10.TabIndex = 31;
			this.label10.Text = "Drag && Drop files for upload to:";
			// 
			// ftpgui
			// 
			this.AllowDrop = true;
			this.AutoScaleDimensions = new System.Drawing.SizeF(144F, 144F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.ClientSize = new System.Drawing.Size(942, 539);
			this.Controls.Add(this.tabControl1);
			this.MinimumSize = new System.Drawing.Size(964, 595);
			this.Name = "ftpgui";
			this.Text = "FTPUploader";
			this.Load += new System.EventHandler(this.ftpgui_Load);
			((System.ComponentModel.ISupportInitialize)(this.ftps_speed)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.ftps_data)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.ftps_port)).EndInit();
			this.tabControl1.ResumeLayout(false);
			this.ftpstab.ResumeLayout(false);
			this.ftpstab.PerformLayout();
			this.sftptab.ResumeLayout(false);
			this.sftptab.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.sftp_port)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.sftp_up)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.sftp_data)).EndInit();
			this.ResumeLayout(false);

		}

		#endregion

		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox ftps_host;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox ftps_user;
		private System.Windows.Forms.TextBox ftps_pass;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Button ftps_pause;
		private System.Windows.Forms.Button ftps_stop;
		private System.Windows.Forms.Button ftps_remove;
		private System.Windows.Forms.Button ftps_resume;
		private System.Windows.Forms.NumericUpDown ftps_speed;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.DataGridView ftps_data;
		private System.Windows.Forms.Button ftps_retry;
		private System.Windows.Forms.TextBox ftps_path;
		private System.Windows.Forms.NumericUpDown ftps_port;
		private System.Windows.Forms.TabControl tabControl1;
		private System.Windows.Forms.TabPage ftpstab;
		private System.Windows.Forms.TabPage sftptab;
		private System.Windows.Forms.Button sftp_resume;
		private System.Windows.Forms.NumericUpDown sftp_port;
		private System.Windows.Forms.Button sftp_pause;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.TextBox sftp_pass;
		private System.Windows.Forms.NumericUpDown sftp_up;
		private System.Windows.Forms.DataGridView sftp_data;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.TextBox sftp_path;
		private System.Windows.Forms.TextBox sftp_host;
		private System.Windows.Forms.Label label9;
		private System.Windows.Forms.Button sftp_stop;
		private System.Windows.Forms.Button sftp_retry;
		private System.Windows.Forms.Button sftp_remove;
		private System.Windows.Forms.Label label10;
		private System.Windows.Forms.TextBox sftp_user;
	}
}
