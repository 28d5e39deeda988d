using System;
using System.Collections.Concurrent;

namespace FTPUploader
{
    /// <summary>
    /// What every uploader shares with its jobs: the queue they wait in and the events that report
    /// what happens to them. The events are raised on the thread that causes them.
    /// </summary>
    public abstract class AbstractUploader
    {
        public event EventHandler<Job> JobFailed;
        public event EventHandler<Job> JobCompleted;
        public event EventHandler<Job> JobStalled;
        public event EventHandler<Job> JobPaused;
        public event EventHandler<Job> JobStopped;
        public event EventHandler<Job> JobRetrying;
        public event EventHandler<Job> JobStarting;
        public event EventHandler<Job> JobResumed;
        public event EventHandler<ProgressEventArgs> JobProgress;

        // A job can be in the queue more than once (stopped while queued, then retried), so whoever
        // takes jobs out starts only those still QUEUED.
        internal ConcurrentQueue<Job> JobQueue { get; } = new ConcurrentQueue<Job>();

        internal void OnJobFailed(Job job)
        {
            JobFailed?.Invoke(this, job);
        }

        internal void OnJobCompleted(Job job)
        {
            JobCompleted?.Invoke(this, job);
        }

        internal void OnJobStalled(Job job)
        {
            JobStalled?.Invoke(this, job);
        }

        internal void OnJobPaused(Job job)
        {
            JobPaused?.Invoke(this, job);
        }

        internal void OnJobStopped(Job job)
        {
            JobStopped?.Invoke(this, job);
        }

        internal void OnJobRetrying(Job job)
        {
            JobRetrying?.Invoke(this, job);
        }

        internal void OnJobStarting(Job job)
        {
            JobStarting?.Invoke(this, job);
        }

        internal void OnJobProgress(ProgressEventArgs progress)
        {
            JobProgress?.Invoke(this, progress);
        }

        /// <summary>
        /// Job.Resume has set the job ACTIVE again; the uploader restarts its transfer where it
        /// stopped.
        /// </summary>
        internal virtual void OnJobResumed(Job job)
        {
            JobResumed?.Invoke(this, job);
        }
    }
}
