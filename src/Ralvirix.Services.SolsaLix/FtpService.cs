/*
 * Wraps an FTPSUploader built from the configured host: it traces the uploader's job events and
 * uploads a local folder as an uncompressed zip archive. The constructor first subscribes to the
 * Shutdown event and the uploader events, then sets the port and parallelism, and loads a
 * certificate when SSL is on. Only after that does it call Start and then Login with developer or
 * regular credentials. UploadFolder zips the folder, queues the archive, keeps the returned job in
 * _CurrentJob and traces that job's State and Error changes. Shutdown calls Dispose, which stops
 * the uploader.
 */
using FTPUploader;
using Prism.Events;
using Ralvirix.Environment.DotNetExtensions;
using Ralvirix.Environment.Events;
using Ralvirix.Environment.Properties;
using System;
using System.Diagnostics;
using System.IO;
using System.Windows;

namespace Ralvirix.Services.SolsaLix
{
    public class FtpService : IFtpService
    {
        protected const string DEBUG_CONTEXT = "FTP: ";

        /// <summary>
        /// A field initializer, so the host is read from settings once per service instance, before
        /// the constructor body configures the uploader.
        /// </summary>
        FTPSUploader _Uploader = new FTPSUploader(Settings.Default.FtpHost, true, "");
        /// <summary>
        /// Holds only the most recently queued job, because each UploadFolder call replaces it.
        /// </summary>
        Job _CurrentJob = null;

        public FtpService(IEventAggregator eventAggregator)
        {
            // On application shutdown, Dispose stops the uploader.
            eventAggregator.GetEvent<Shutdown>().Subscribe(OnShutdown);
            _Uploader.JobFailed += OnUploaderJobFailed;
            _Uploader.JobCompleted += OnUploaderJobCompleted;
            _Uploader.JobStalled += OnUploaderJobStalled;
            _Uploader.JobProgress += OnUploaderJobProgress;
            _Uploader.JobPaused += OnUploaderJobPaused;
            _Uploader.JobStopped += OnUploaderJobStopped;
            _Uploader.JobRetrying += OnUploaderJobRetrying;
            _Uploader.JobStarting += OnUploaderJobStarting;
            _Uploader.JobResumed += OnUploaderJobResumed;

            // Port, an upload limit of 0 and at most two parallel jobs are all set before Start is
            // called below.
            _Uploader.FTPSConfig.Port = 21;
            _Uploader.FTPSConfig.UploadLimit = 0;
            _Uploader.FTPSConfig.MaxParallelJobs = 2;
            // The certificate is loaded only when the uploader's configuration has SSL on. Any
            // failure is reported through DealMessageError, and the constructor then goes on
            // without setting CertData.
            if (_Uploader.FTPSConfig.UseSSL)
            {
                Stream certificateStream = null;
                try
                {
                    Uri uri;
                    if (Settings.Default.IsUserDeveloper)
                        uri = Environment.WpfExtensions.ResourceAccess.PackUri("ftps_local.cer");
                    else
                        uri = Environment.WpfExtensions.ResourceAccess.PackUri("ftps_ralvirix.cer");
                    certificateStream = Application.GetResourceStream(uri)?.Stream;
                    // A missing resource leaves the stream null, and that is checked here before
                    // any read.
                    ExceptionErrorHandling.Require(certificateStream, "tCertStream");
                    byte[] buffer;
                    if (Settings.Default.IsUserDeveloper)
                    {
                        // The developer resource holds raw certificate bytes, which are read in
                        // one Read call sized to the stream length.
                        buffer = new byte[certificateStream.Length];
                        certificateStream.Read(buffer, 0, buffer.Length);
                    }
                    else
                    {
                        // This resource stores each byte as two ASCII hex characters, so the
                        // output is half the stream length. For example, a 6-character stream
                        // "0AFF10" yields 0x0A, 0xFF and 0x10.
                        buffer = new byte[certificateStream.Length / 2];
                        byte[] hexBuffer = new byte[2];
                        var index = 0;
                        while (certificateStream.Read(hexBuffer, 0, 2) > 0)
                        {
                            buffer[index] = byte.Parse(System.Text.Encoding.ASCII.GetString(hexBuffer), System.Globalization.NumberStyles.HexNumber);
                            index++;
                        }
                    }
                    _Uploader.FTPSConfig.CertData = buffer;
                }
                catch (Exception tException)
                {
                    tException.DealMessageError();
                }
                finally
                {
                    // Runs in finally, so the resource stream is closed even when parsing throws.
                    certificateStream?.Close();
                }
            }

            // Login comes after Start, and the account depends on the developer setting.
            _Uploader.Start();

            if (Settings.Default.IsUserDeveloper)
                _Uploader.Login("Sender", "<DEV_FTP_PASSWORD>");
            else
                _Uploader.Login("ftp-user-3", "<FTP_PASSWORD>");
        }

        public Job UploadFolder(string pLocalPath, string pTargetFolderName)
        {
            // The archive sits beside the folder, so C:\w\abc becomes C:\w\abc.zip. An old archive
            // is deleted first because CreateFromDirectory throws when the destination file
            // exists.
            var tZipPath = pLocalPath + ".zip";
            if (System.IO.File.Exists(tZipPath))
                System.IO.File.Delete(tZipPath);
            try
            {
                // With includeBaseDirectory false the archive holds the folder's contents at its
                // root, stored without compression.
                System.IO.Compression.ZipFile.CreateFromDirectory(pLocalPath, tZipPath, System.IO.Compression.CompressionLevel.NoCompression, false);
            }
            catch (Exception exception)
            {
                exception.DealMessageError();
                // A partial archive would be sent as if whole; without it the queued job fails.
                if (System.IO.File.Exists(tZipPath))
                    System.IO.File.Delete(tZipPath);
            }

            // The remote name is the target folder name plus ".zip". The handler is attached to
            // each new job, and earlier jobs keep theirs.
            _CurrentJob = _Uploader.QueueUpload(tZipPath, pTargetFolderName + ".zip");
            _CurrentJob.PropertyChanged += OnJobPropertyChanged;
            return _CurrentJob;
        }

        /// <summary>
        /// Logs only State and Error changes of the job that raised them.
        /// </summary>
        protected void OnJobPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(Job.State))
                Trace.TraceInformation(DEBUG_CONTEXT + $"job state: {((Job)sender).State}");

            if (e.PropertyName == nameof(Job.Error))
                Trace.TraceError("FTP: job error: " + ((Job)sender).Error);
        }

        /// <summary>
        /// The uploader-level handlers only trace and do not use the job argument.
        /// </summary>
        void OnUploaderJobFailed(object sender, Job e)
        {
            Trace.TraceInformation("FTP: job failed");
        }

        void OnUploaderJobCompleted(object sender, Job e)
        {
            Trace.TraceInformation("FTP: job completed");
        }

        void OnUploaderJobStopped(object sender, Job e)
        {
            Trace.TraceInformation("FTP: job stopped");
        }

        void OnUploaderJobPaused(object sender, Job e)
        {
            Trace.TraceInformation("FTP: job paused");
        }

        void OnUploaderJobProgress(object sender, ProgressEventArgs e)
        {
            Trace.TraceInformation(DEBUG_CONTEXT + $"job progress: {e.Progress}, bytes processed {e.BytesProcessed}, speed {e.TransferSpeed}");
        }

        void OnUploaderJobStalled(object sender, Job e)
        {
            Trace.TraceInformation("FTP: job stalled");
        }

        void OnUploaderJobResumed(object sender, Job e)
        {
            Trace.TraceInformation("FTP: job resumed");
        }

        void OnUploaderJobStarting(object sender, Job e)
        {
            Trace.TraceInformation("FTP: job starting");
        }

        void OnUploaderJobRetrying(object sender, Job e)
        {
            Trace.TraceInformation("FTP: job retrying");
        }
        void OnShutdown()
        {
            Dispose();
        }

        /// <summary>
        /// Stops the uploader. It is reached directly through IDisposable or through the Shutdown
        /// event.
        /// </summary>
        public void Dispose()
        {
            _Uploader.Stop();
        }
    }
}
