/*
 * Runs an upload queue from a Windows form. On load it creates and starts one FTPSUploader and
 * binds each tab's grid to its own job list. Dropping files on the FTPS tab copies that tab's
 * host, credentials, port and speed into the uploader's configuration. It then queues one upload
 * per file and adds each returned job to the grid's list. The toolbar buttons find jobs by the
 * selected rows' indexes, which works because each grid shows its list in list order.
 */
using FTPUploader;
using System;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Windows.Forms;

namespace FTPSTest
{
	public partial class ftpgui : Form
	{
		/// <summary>
		/// Shared by every handler and created in ftpgui_Load, so handlers that use it depend on
		/// Load having run.
		/// </summary>
		FTPSUploader FTPSup;
		BindingSource FTPSjobBindingSource = new BindingSource();
		BindingSource SFTPjobBindingSource = new BindingSource();


		public ftpgui()
		{
			InitializeComponent();
		}

		private void ftpgui_Load(object sender, EventArgs e)
		{


			// Configured and started once per form; later drops only change its settings.
			this.FTPSup = new FTPSUploader("localhost", true, "");
			this.FTPSup.FTPSConfig.Profile.Timeout = 3000;

			this.FTPSup.Start();


			
			sftptab.DragEnter += Sftptab_DragEnter;
			sftptab.DragDrop += Sftptab_DragDrop;
			ftpstab.DragEnter += Ftpstab_DragEnter;
			ftpstab.DragDrop += Ftpstab_DragDrop;


			// The grid shows this list through the binding source, so adding a job adds a row, and
			// row N is list item N.
			BindingList<FTPUploader.Job> data = new BindingList<Job>();
			FTPSjobBindingSource.DataSource = data;
			ftps_data.DataSource = FTPSjobBindingSource;


			BindingList<FTPUploader.Job> datas = new BindingList<Job>();
			SFTPjobBindingSource.DataSource = datas;
			this.sftp_data.DataSource = SFTPjobBindingSource;



		}

		/// <summary>
		/// Only file drops get the Copy effect; other data keeps the default effect, so those drops
		/// are refused.
		/// </summary>
		private void Ftpstab_DragEnter(object sender, DragEventArgs e)
		{
			if(e.Data.GetDataPresent(DataFormats.FileDrop))
			{
				e.Effect = DragDropEffects.Copy;
			}
		}

		private void Sftptab_DragDrop(object sender, DragEventArgs e)
		{

		}

		private void Sftptab_DragEnter(object sender, DragEventArgs e)
		{
			if (e.Data.GetDataPresent(DataFormats.FileDrop))
			{
				e.Effect = DragDropEffects.Copy;
			}
		}

		private void Ftpstab_DragDrop(object sender, DragEventArgs e)
		{
			// Settings are reread from the controls on every drop, so edits apply to the next
			// batch.
			FTPSup.Login(ftps_user.Text, ftps_pass.Text);
			FTPSup.FTPSConfig.Profile.Host = ftps_host.Text;
			FTPSup.FTPSConfig.CertFile = "./ftp.cer";
			string[] files = (string[])e.Data.GetData(DataFormats.FileDrop);
			FTPSup.FTPSConfig.UploadLimit = (uint)ftps_speed.Value;
			FTPSup.FTPSConfig.Port = (int)ftps_port.Value;
			foreach (string file in files)
			{
				// The remote path is the path box text plus the local file name, with no separator
				// added: "/home/usr/" and C:\a.txt give "/home/usr/a.txt".
				string filename = new System.IO.FileInfo(file).Name;
				try
				{
					// If one file fails to queue, the message goes to stderr and the loop
					// continues with the rest.
					Job job = FTPSup.QueueUpload(file, ftps_path.Text + filename);
					(FTPSjobBindingSource.DataSource as BindingList<Job>).Add(job);
				}
				catch (Exception er)
				{
					Console.Error.WriteLine(er.Message);
				}
			}
		}

		private void button1_Click(object sender, EventArgs e)
		{
			ftps_pause.Enabled = true;
			ftps_resume.Enabled = true;
			ftps_stop.Enabled = true;
			ftps_remove.Enabled = true;
		}

		private void upspeed_ValueChanged(object sender, EventArgs e)
		{
			// The control's range of 300 to 9999 keeps the uint cast valid, and the new limit goes
			// straight to the running uploader.
			FTPSup.FTPSConfig.UploadLimit = (uint)ftps_speed.Value;
		}

		private void stop_Click(object sender, EventArgs e)
		{
			BindingList<FTPUploader.Job> FTPSjobs = FTPSjobBindingSource.DataSource as BindingList<Job>;
			// Row Index equals list position because the grid is bound to this list.
			foreach (DataGridViewRow index in ftps_data.SelectedRows)
			{
				FTPSjobs[index.Index].Stop();
			}
		}



		private void remove_Click(object sender, EventArgs e)
		{
			BindingList<FTPUploader.Job> jobs = FTPSjobBindingSource.DataSource as BindingList<Job>;
			// Every job in the list is stopped, not just the selected ones, with the form disabled
			// meanwhile. The list is then emptied through the binding source, which also clears
			// the grid.
			this.Enabled = false;
			foreach (FTPUploader.Job j in jobs)
				j.Stop();					
			this.Enabled = true;
			FTPSjobBindingSource.Clear();
		}

		private void pause_Click(object sender, EventArgs e)
		{
			BindingList<FTPUploader.Job> FTPSjobs = FTPSjobBindingSource.DataSource as BindingList<Job>;
			foreach (DataGridViewRow index in ftps_data.SelectedRows)
			{
				FTPSjobs[index.Index].Pause();
			}
		}

		private void resume_Click(object sender, EventArgs e)
		{
			BindingList<FTPUploader.Job> FTPSjobs = FTPSjobBindingSource.DataSource as BindingList<Job>;
			foreach (DataGridViewRow index in ftps_data.SelectedRows)
			{
				FTPSjobs[index.Index].Resume();
			}
		}

		private void retry_Click(object sender, EventArgs e)
		{
			BindingList<FTPUploader.Job> FTPSjobs = FTPSjobBindingSource.DataSource as BindingList<Job>;
			foreach (DataGridViewRow index in ftps_data.SelectedRows)
			{
				FTPSjobs[index.Index].Retry();
			}
		}

		private void ftps_data_CellContentClick(object sender, DataGridViewCellEventArgs e)
		{

		}
	}
}
