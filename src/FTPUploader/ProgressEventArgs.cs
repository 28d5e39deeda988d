/*
 * Carries one progress report of an upload job: its percent, bytes and transfer speed.
 */
using System;

namespace FTPUploader
{
    public class ProgressEventArgs : EventArgs
    {
        public ProgressEventArgs(double progress, long bytesProcessed, double transferSpeed)
        {
            Progress = progress;
            BytesProcessed = bytesProcessed;
            TransferSpeed = transferSpeed;
        }

        /// <summary>Percent of the file sent, 0 to 100.</summary>
        public double Progress { get; }

        /// <summary>
        /// In FTPSJob, this is the resume offset plus the bytes sent by the current transfer.
        /// </summary>
        public long BytesProcessed { get; }

        /// <summary>Bytes per second.</summary>
        public double TransferSpeed { get; }
    }
}
