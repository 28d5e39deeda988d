using FluentFTP;
using System;
using System.IO;
using System.Linq;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;

namespace FTPUploader
{
    /// <summary>
    /// The upload of one file by an FTPSUploader. It adds no public member, because Mono's
    /// DataGridView shows every public property of a job as a column.
    /// </summary>
    class FTPSJob : Job, IProgress<FtpProgress>
    {
        readonly string _LocalPath;
        readonly string _RemotePath;
        Task _Transfer = Task.CompletedTask;
        bool _Sent;
        // FluentFTP counts only what this transfer sends; a resumed one adds what the server held.
        long _Offset;
        long _Length;

        internal FTPSJob(FTPSUploader up, string localPath, string remotePath) : base(up)
        {
            _LocalPath = localPath;
            _RemotePath = remotePath;
        }

        public override void Start()
        {
            Uploader.OnJobStarting(this);
            base.Start();
            Run(FtpRemoteExists.Overwrite);
        }

        /// <summary>
        /// After Job.Resume: sends the rest of the file. A transfer still running (Resume on an
        /// ACTIVE job) is cancelled first and ends without a report, as the job is still ACTIVE.
        /// </summary>
        internal void Restart()
        {
            CancelTokenSource.Cancel();
            CancelTokenSource = new CancellationTokenSource();
            Run(FtpRemoteExists.Resume);
        }

        void Run(FtpRemoteExists mode)
        {
            var token = CancelTokenSource.Token;
            var previous = _Transfer;
            _Transfer = Task.Run(() => Transfer(previous, mode, token));
        }

        async Task Transfer(Task previous, FtpRemoteExists mode, CancellationToken token)
        {
            // Resume appends to what the server holds, so the transfer before must be over.
            try
            {
                await previous;
            }
            catch (Exception)
            {
            }
            _Sent = false;
            try
            {
                var config = ((FTPSUploader)Uploader).FTPSConfig;
                byte[] pinned = null;
                if (config.CertData != null || !string.IsNullOrEmpty(config.CertFile))
                {
                    pinned = new X509Certificate2(config.CertData ?? File.ReadAllBytes(config.CertFile)).GetRawCertData();
                }
                using (var client = new AsyncFtpClient())
                {
                    client.Port = config.Port;
                    client.Config.UploadRateLimit = config.UploadLimit;
                    client.ValidateCertificate += (control, e) =>
                    {
                        e.Accept = pinned == null ? e.PolicyErrors == SslPolicyErrors.None : e.Certificate.GetRawCertData().SequenceEqual(pinned);
                    };
                    await client.Connect(config.Profile, token);
                    _Length = new FileInfo(_LocalPath).Length;
                    _Offset = mode == FtpRemoteExists.Resume ? Math.Max(0, await client.GetFileSize(_RemotePath, 0, token)) : 0;
                    if (await client.UploadFile(_LocalPath, _RemotePath, mode, true, FtpVerify.None, this, token) == FtpStatus.Failed)
                    {
                        throw new IOException("The server did not take " + _RemotePath);
                    }
                }
                token.ThrowIfCancellationRequested();
                Progress = 100;
                State = FTPJobState.COMPLETED;
                Uploader.OnJobCompleted(this);
            }
            catch (Exception) when (token.IsCancellationRequested)
            {
                // Pause has reported itself; Stop is reported once the transfer is over.
                if (State == FTPJobState.STOPPED)
                {
                    Uploader.OnJobStopped(this);
                }
            }
            catch (Exception e)
            {
                Error = Error + e.GetBaseException().Message + ";";
                // STALLED: broken off part way; FAILED: nothing could be sent.
                State = _Sent ? FTPJobState.STALLED : FTPJobState.FAILED;
                if (_Sent)
                {
                    Uploader.OnJobStalled(this);
                }
                else
                {
                    Uploader.OnJobFailed(this);
                }
            }
        }

        void IProgress<FtpProgress>.Report(FtpProgress value)
        {
            _Sent = _Sent || value.TransferredBytes > 0;
            var percent = value.Progress + (_Offset == 0 ? 0 : _Offset * 100.0 / _Length);
            Progress = percent;
            Uploader.OnJobProgress(new ProgressEventArgs(percent, _Offset + value.TransferredBytes, value.TransferSpeed));
        }
    }
}
