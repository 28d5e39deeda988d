using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading;

namespace FTPUploader
{
    public abstract class Job : INotifyPropertyChanged
    {
        public enum FTPJobState
        {
            QUEUED,
            ACTIVE,
            PAUSED,
            STALLED,
            COMPLETED,
            STOPPED,
            FAILED,
        }


        // Pause cancels this source, so a job still queued needs one before Start replaces it.
        protected CancellationTokenSource CancelTokenSource = new CancellationTokenSource();
        protected double JobProgress;
        protected string ExceptionMessage;
        Guid IdValue = Guid.NewGuid();
        FTPJobState JobState;
        protected AbstractUploader Uploader { get; set; }
        protected object _StateLock = new object();
        protected object _ProgressLock = new object();
        // The UI thread's context where a UI creates the job (WPF or WinForms), else null.
        SynchronizationContext CreatorContext = SynchronizationContext.Current;

        public event PropertyChangedEventHandler PropertyChanged;

        public Job(AbstractUploader up)
        {
            Uploader = up;
        }

        public Guid ID
        {
            get
            {
                return IdValue;
            }
        }

        public FTPJobState State
        {
            get
            {
                FTPJobState tmp;
                lock (_StateLock)
                {
                    tmp = JobState;
                }
                return tmp;
            }
            // Assume for now that once a job is IN a state we never really need to check it from outside the job class
            // Therefore hide the setter
            internal set
            {
                bool shouldNotifyChanged = false;
                lock (_StateLock)
                {
                    if (value != JobState)
                    {
                        JobState = value;
                        shouldNotifyChanged = true;
                    }
                }
                // Notifying happens after the lock is released, so the blocking UI dispatch never
                // holds _StateLock while UI handlers read State.
                if (shouldNotifyChanged == true)
                {
                    NotifyPropertyChanged("State");
                }
            }
        }

        public string Error
        {
            get
            {
                return ExceptionMessage;
            }
            protected set
            {
                if (value != ExceptionMessage)
                {
                    ExceptionMessage = value;
                    NotifyPropertyChanged("Error");
                }
            }
        }

        public double Progress
        {
            get
            {
                double tmp;
                lock (_ProgressLock)
                {
                    tmp = JobProgress;
                }
                return tmp;
            }
            set
            {
                bool shouldNotifyChanged = false;
                lock (_ProgressLock)
                {
                    // Changes of 0.01 or less are dropped, except the step to 100. Because the
                    // comparison is against the last stored value, small steps still add up: 0.50
                    // to 0.505 is ignored, then 0.515 is stored.
                    if (Math.Abs(value - JobProgress) > 0.01 || (value == 100 && JobProgress != 100))
                    {
                        JobProgress = value;
                        shouldNotifyChanged = true;
                    }
                }
                if (shouldNotifyChanged == true)
                {
                    NotifyPropertyChanged("Progress");
                }
            }
        }

        public virtual void Start()
        {
            // A fresh source per start, since a cancelled source cannot be reset.
            CancelTokenSource = new CancellationTokenSource();
            State = FTPJobState.ACTIVE;
        }

        public virtual void Abort()
        {
        }

        public virtual void Stop()
        {
            // Pre-check if the job already reached a final state (COMPLETED or STOPPED)
            // In this case, we abort here and do NOT proceed with the normal stop/cancel procedure
            if (State == FTPJobState.COMPLETED || State == FTPJobState.STOPPED)
            {
                return;
            }
            // Captured before switching to STOPPED, because that choice depends on whether a
            // transfer was running.
            var previousState = State;
            State = FTPJobState.STOPPED;
            // Jobs that are not active or paused are stopped by reporting directly rather than
            // through cancellation.
            if (previousState != FTPJobState.ACTIVE && previousState != FTPJobState.PAUSED)
            {
                Uploader.OnJobStopped(this);
                return;
            }

            try
            {
                // With true, the first exception from a cancellation callback propagates at once
                // and the remaining callbacks are skipped.
                CancelTokenSource.Cancel(true);
            }
            catch (Exception e)
            {
                // Messages accumulate, separated by ";".
                Error = Error + e.Message + ";";
                State = FTPJobState.FAILED;
            }
        }

        public virtual void Pause()
        {
            // PAUSED is set before cancelling, so anything reacting to the token already sees
            // PAUSED rather than STOPPED.
            State = FTPJobState.PAUSED;
            CancelTokenSource.Cancel();
            Uploader.OnJobPaused(this);
        }

        public virtual void Resume()
        {
            State = FTPJobState.ACTIVE;
            Uploader.OnJobResumed(this);
        }

        public virtual void Retry()
        {
            if (State == FTPJobState.FAILED || State == FTPJobState.STALLED || State == FTPJobState.STOPPED)
            {
                State = FTPJobState.QUEUED;
                Uploader.OnJobRetrying(this);
                Uploader.JobQueue.Enqueue(this);
            }
        }

        public T GetUploader<T>()
        {
            return (T)Convert.ChangeType(Uploader, typeof(T));
        }

        protected void NotifyPropertyChanged([CallerMemberName] String propertyName = "")
        {
            // Send blocks the calling thread until the thread that created the job has run the
            // handlers, and runs them inline when already called on that thread. Without a
            // context there (console, tests) they run directly.
            if (CreatorContext == null)
            {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
                return;
            }
            CreatorContext.Send(_ =>
            {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }, null);
        }

    }
}
