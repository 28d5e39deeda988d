/*
 * Integration tests for the FTPS uploader against a server on the loopback address. The tests read
 * the server's upload folder directly. Uploader configures, logs in and starts an uploader; Queue
 * writes a temporary file of random bytes and queues it; WaitFor polls until a condition holds;
 * AssertArrivedWhole compares the bytes that arrived. Dispose stops every uploader and deletes
 * local and remote copies. The folder, certificate path and port come from environment variables
 * with fallbacks.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using FTPUploader;
using Xunit;

namespace Ralvirix.Tests
{
    /// <summary>
    /// Uploads to the FTPS stand-in that test.sh starts (stubs/ftps/ftps-server.sh), on this
    /// machine, so that the tests can read what arrived from the account's folder.
    /// </summary>
    public class FtpUploaderTests : IDisposable
    {
        static string Env(string name, string fallback) => System.Environment.GetEnvironmentVariable(name) ?? fallback;

        /// <summary>
        /// File names are appended to Dir by plain concatenation, so the fallback and any override
        /// must end with a separator.
        /// </summary>
        static readonly string Dir = Env("FTPS_DIR", "/home/ftpuser/in/");
        /// <summary>
        /// The relative fallback climbs five directory levels from the build output directory.
        /// </summary>
        static readonly string Cer = Env("FTPS_CER", Path.Combine(AppContext.BaseDirectory, "../../../../../stubs/ftps/ftp.cer"));
        readonly List<string> _Files = new List<string>();
        readonly List<FTPSUploader> _Uploaders = new List<FTPSUploader>();

        FTPSUploader Uploader(string pass = null)
        {
            // Each uploader is configured, logged in and started before anything is queued. It is
            // recorded so that Dispose stops it even when an assertion fails.
            var tUp = new FTPSUploader("127.0.0.1", true, Cer);
            tUp.FTPSConfig.Port = int.Parse(Env("FTPS_PORT", "2121"));
            tUp.FTPSConfig.Profile.Timeout = 10000;
            tUp.Login("ftpuser", pass ?? "ftp-pass-123");
            tUp.Start();
            _Uploaders.Add(tUp);
            return tUp;
        }

        Job Queue(FTPSUploader up, int kb)
        {
            // The "N" format gives 32 hex digits without dashes, so names never collide between
            // tests. The remote file has the same name under Dir, and the position in _Files
            // follows queue order.
            var tPath = Path.Combine(Path.GetTempPath(), "ftps-test-" + Guid.NewGuid().ToString("N"));
            // The size is kb times 1024 bytes; for example, 600 gives 614400 bytes of random
            // content.
            var tData = new byte[kb * 1024];
            new Random().NextBytes(tData);
            File.WriteAllBytes(tPath, tData);
            _Files.Add(tPath);
            return up.QueueUpload(tPath, Dir + Path.GetFileName(tPath));
        }

        /// <summary>
        /// The condition is polled every 10 ms. After 30 seconds the assertion fails with the job's
        /// state and error in its message; the job is used only for that message.
        /// </summary>
        static void WaitFor(Func<bool> condition, Job job)
        {
            var tWatch = Stopwatch.StartNew();
            while (!condition())
            {
                Assert.True(tWatch.Elapsed.TotalSeconds < 30, $"timed out in {job.State}: {job.Error}");
                Thread.Sleep(10);
            }
        }

        void AssertArrivedWhole(int index)
        {
            // The index is the job's position in queue order within the current test, as kept in
            // _Files.
            Assert.Equal(File.ReadAllBytes(_Files[index]), File.ReadAllBytes(Dir + Path.GetFileName(_Files[index])));
        }

        public void Dispose()
        {
            // Uploaders are stopped before deleting, so no transfer is still writing the files.
            // File.Delete ignores a missing file, so remote copies that never arrived do not break
            // cleanup.
            _Uploaders.ForEach(u => u.Stop());
            foreach (var tPath in _Files)
            {
                File.Delete(tPath);
                File.Delete(Dir + Path.GetFileName(tPath));
            }
        }

        [Fact]
        public void UploadArrivesWholeWithProgress()
        {
            var tUp = Uploader();
            var tProgress = new List<double>();
            Job tCompleted = null;
            // Progress handlers may run on another thread, hence the lock. tCompleted is set by
            // the handler and polled by WaitFor.
            tUp.JobProgress += (s, e) => { lock (tProgress) tProgress.Add(e.Progress); };
            tUp.JobCompleted += (s, e) => tCompleted = e;
            var tJob = Queue(tUp, 600);
            WaitFor(() => tCompleted != null, tJob);
            Assert.Same(tJob, tCompleted);
            Assert.Equal(Job.FTPJobState.COMPLETED, tJob.State);
            Assert.Equal(100, tJob.Progress);
            // At least one report must lie strictly between 0 and 100, not just the final 100.
            Assert.Contains(tProgress, p => p > 0 && p < 100);
            AssertArrivedWhole(0);
        }

        [Fact]
        public void WrongPinnedCertificateOrPasswordFails()
        {
            // This certificate is self-signed with a fresh key and is valid from one day before
            // now to one day after. Its raw bytes replace the pinned data, so the server's
            // certificate no longer matches.
            using var tKey = RSA.Create(2048);
            var tOther = new CertificateRequest("CN=localhost", tKey, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1)
                .CreateSelfSigned(DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now.AddDays(1));
            var tWrongPin = Uploader();
            tWrongPin.FTPSConfig.CertData = tOther.RawData;
            var tWrongPass = Uploader("not-the-password");
            int tFailed = 0;
            tWrongPin.JobFailed += (s, e) => Interlocked.Increment(ref tFailed);
            tWrongPass.JobFailed += (s, e) => Interlocked.Increment(ref tFailed);
            foreach (var tJob in new[] { Queue(tWrongPin, 4), Queue(tWrongPass, 4) })
            {
                WaitFor(() => tJob.State == Job.FTPJobState.FAILED, tJob);
                Assert.False(string.IsNullOrEmpty(tJob.Error));
            }
            // Each uploader raised JobFailed exactly once. _Files[0] is the wrong-certificate
            // upload, and no remote copy of it may exist.
            Assert.Equal(2, tFailed);
            Assert.False(File.Exists(Dir + Path.GetFileName(_Files[0])));
        }

        [Fact]
        public void PauseResumeStopRetry()
        {
            var tUp = Uploader();
            // The upload limit slows both large transfers enough for the pause and the stop to
            // land mid-file.
            tUp.FTPSConfig.UploadLimit = 200;
            int tStopped = 0, tRetrying = 0;
            tUp.JobStopped += (s, e) => Interlocked.Increment(ref tStopped);
            tUp.JobRetrying += (s, e) => Interlocked.Increment(ref tRetrying);
            var tPaused = Queue(tUp, 800);
            var tStoppedJob = Queue(tUp, 800);
            var tQueued = Queue(tUp, 4);   // behind the two: paused before it starts
            tQueued.Pause();
            Assert.Equal(Job.FTPJobState.PAUSED, tQueued.State);
            // Both 800 KiB jobs must be past 20 percent, and so transferring, before they are
            // interrupted.
            WaitFor(() => tPaused.Progress > 20 && tStoppedJob.Progress > 20, tPaused);

            tPaused.Pause();
            tStoppedJob.Stop();
            // Pause and Stop change State before returning, but the JobStopped event may come
            // later, hence the wait.
            Assert.Equal(Job.FTPJobState.PAUSED, tPaused.State);
            Assert.Equal(Job.FTPJobState.STOPPED, tStoppedJob.State);
            WaitFor(() => tStopped == 1, tStoppedJob);
            Thread.Sleep(300);
            // The paused file's remote size is sampled twice, 500 ms apart, after a settling
            // delay. An unchanged size below 819200 bytes shows that the transfer really halted
            // mid-file.
            var tRemote = new FileInfo(Dir + Path.GetFileName(_Files[0]));
            long tSize = tRemote.Length;
            Thread.Sleep(500);
            tRemote.Refresh();
            Assert.Equal(tSize, tRemote.Length);
            Assert.True(tSize < 800 * 1024);

            // Resumed, the job goes on from where it was, not from 0.
            double tPausedAt = tPaused.Progress, tLowest = 100;
            // This records the lowest progress seen after resuming. A drop of more than one point
            // below the paused value would mean the upload restarted from the beginning.
            tPaused.PropertyChanged += (s, e) => tLowest = Math.Min(tLowest, tPaused.Progress);
            // The limit is lifted so that the remaining data finishes quickly.
            tUp.FTPSConfig.UploadLimit = 0;
            tPaused.Resume();
            tStoppedJob.Retry();
            tQueued.Resume();
            // Retry raises JobRetrying before it returns, so the count is already 1 here.
            Assert.Equal(1, tRetrying);
            WaitFor(() => new[] { tPaused, tStoppedJob, tQueued }.All(j => j.State == Job.FTPJobState.COMPLETED), tPaused);
            Assert.True(tLowest >= tPausedAt - 1, $"{tLowest} after pausing at {tPausedAt}");
            AssertArrivedWhole(0);
            AssertArrivedWhole(1);
            AssertArrivedWhole(2);
        }

        /// <summary>Seconds from the first progress report to the last, so without connecting.</summary>
        double TransferSeconds(FTPSUploader up)
        {
            var tWatch = Stopwatch.StartNew();
            // tFirst stays at -1 until the first report. Time spent connecting and logging in is
            // therefore excluded, and only the transfer of the 512 KiB file is measured.
            double tFirst = -1, tLast = 0;
            EventHandler<ProgressEventArgs> tOnProgress = (s, e) =>
            {
                tLast = tWatch.Elapsed.TotalSeconds;
                tFirst = tFirst < 0 ? tLast : tFirst;
            };
            up.JobProgress += tOnProgress;
            var tJob = Queue(up, 512);
            WaitFor(() => tJob.State == Job.FTPJobState.COMPLETED, tJob);
            // The handler is detached so that the second measurement on the same uploader does not
            // see these events.
            up.JobProgress -= tOnProgress;
            return tLast - tFirst;
        }

        [Fact]
        public void UploadLimitSlowsTransfer()
        {
            var tUp = Uploader();
            var tUnlimited = TransferSeconds(tUp);
            tUp.FTPSConfig.UploadLimit = 128;
            var tLimited = TransferSeconds(tUp);
            // The limited run must take at least 1.5 seconds longer than the unlimited one.
            Assert.True(tLimited > tUnlimited + 1.5, $"{tLimited} s limited, {tUnlimited} s not");
            // Index 1 is the second file queued, the one sent under the limit.
            AssertArrivedWhole(1);
        }

        [Fact]
        public void MaxParallelJobsCapsActiveJobs()
        {
            var tUp = Uploader();
            // The low rate keeps each 200 KiB job active long enough for the 10 ms polling to see
            // two of them at once. Asserting exactly 2 checks both that the cap held and that
            // parallel work was reached.
            tUp.FTPSConfig.MaxParallelJobs = 2;
            tUp.FTPSConfig.UploadLimit = 300;
            var tJobs = Enumerable.Range(0, 3).Select(i => Queue(tUp, 200)).ToList();
            int tMostActive = 0;
            WaitFor(() =>
            {
                tMostActive = Math.Max(tMostActive, tJobs.Count(j => j.State == Job.FTPJobState.ACTIVE));
                return tJobs.All(j => j.State == Job.FTPJobState.COMPLETED);
            }, tJobs[2]);
            Assert.Equal(2, tMostActive);
        }
    }
}
