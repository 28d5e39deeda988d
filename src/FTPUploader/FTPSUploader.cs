using System.Collections.Generic;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace FTPUploader
{
    /// <summary>
    /// Uploads files over FTP, with explicit TLS when UseSSL is set. Start runs a scheduler that
    /// starts queued jobs, at most FTPSConfig.MaxParallelJobs at once: a paused job keeps its place
    /// among them, so that Resume can go on at once.
    /// </summary>
    public class FTPSUploader : AbstractUploader
    {
        readonly List<Job> _Running = new List<Job>();
        CancellationTokenSource _SchedulerCancel;

        public FTPSUploader(string host, bool useSsl, string certFile)
        {
            FTPSConfig.Profile.Host = host;
            FTPSConfig.UseSSL = useSsl;
            FTPSConfig.CertFile = certFile;
        }

        public FTPSConfig FTPSConfig { get; } = new FTPSConfig();

        /// <summary>Starts the scheduler; it connects nowhere until a job is queued.</summary>
        public void Start()
        {
            if (_SchedulerCancel != null)
            {
                return;
            }
            _SchedulerCancel = new CancellationTokenSource();
            var token = _SchedulerCancel.Token;
            Task.Run(() => Schedule(token));
        }

        /// <summary>Ends the scheduler and stops the jobs that are running or paused.</summary>
        public void Stop()
        {
            _SchedulerCancel?.Cancel();
            _SchedulerCancel = null;
            Job[] running;
            lock (_Running)
            {
                running = _Running.ToArray();
            }
            foreach (var job in running)
            {
                job.Stop();
            }
        }

        /// <summary>Only keeps the credentials for the jobs' next connections.</summary>
        public void Login(string user, string pass)
        {
            FTPSConfig.Profile.Credentials = new NetworkCredential(user, pass);
        }

        /// <summary>
        /// Queues the upload of a local file to the remote path, taken as given (absolute, or
        /// relative to the login folder); missing remote folders are created.
        /// </summary>
        public Job QueueUpload(string localPath, string remotePath)
        {
            var job = new FTPSJob(this, localPath, remotePath);
            JobQueue.Enqueue(job);
            return job;
        }

        internal override void OnJobResumed(Job job)
        {
            base.OnJobResumed(job);
            lock (_Running)
            {
                if (!_Running.Contains(job))
                {
                    _Running.Add(job);
                }
            }
            ((FTPSJob)job).Restart();
        }

        async Task Schedule(CancellationToken token)
        {
            while (!token.IsCancellationRequested)
            {
                Job next = null;
                lock (_Running)
                {
                    _Running.RemoveAll(j => j.State != Job.FTPJobState.ACTIVE && j.State != Job.FTPJobState.PAUSED);
                    if (_Running.Count < FTPSConfig.MaxParallelJobs && JobQueue.TryDequeue(out next))
                    {
                        if (next.State == Job.FTPJobState.QUEUED)
                        {
                            _Running.Add(next);
                        }
                        else
                        {
                            next = null;
                        }
                    }
                }
                if (next != null)
                {
                    // Start sets ACTIVE before the next round counts the running jobs.
                    next.Start();
                    continue;
                }
                // Job.Retry puts jobs back into the queue without telling anyone, so the queue
                // is polled.
                try
                {
                    await Task.Delay(100, token);
                }
                catch (TaskCanceledException)
                {
                }
            }
        }
    }
}
