using FluentFTP;
using System.Net;
using System.Text;

namespace FTPUploader
{
    /// <summary>
    /// Settings of an FTPSUploader, read each time one of its jobs connects.
    /// </summary>
    public class FTPSConfig
    {
        /// <summary>
        /// Host, credentials (set by Login), encryption (set through UseSSL) and Timeout in ms.
        /// FluentFTP refuses a profile without Encoding or Credentials, so both start set.
        /// </summary>
        public FtpProfile Profile { get; } = new FtpProfile
        {
            Encoding = Encoding.UTF8,
            Credentials = new NetworkCredential(),
        };

        public int Port { get; set; } = 21;

        /// <summary>KB/s, 0 for no limit.</summary>
        public uint UploadLimit { get; set; }

        public int MaxParallelJobs { get; set; } = 2;

        /// <summary>Explicit TLS (AUTH TLS) on the control and the data connection.</summary>
        public bool UseSSL
        {
            get
            {
                return Profile.Encryption != FtpEncryptionMode.None;
            }
            set
            {
                Profile.Encryption = value ? FtpEncryptionMode.Explicit : FtpEncryptionMode.None;
            }
        }

        /// <summary>
        /// The server certificate to accept (DER or PEM), as a file or as bytes; CertData wins.
        /// With neither, only a certificate the machine trusts is accepted.
        /// </summary>
        public string CertFile { get; set; }

        public byte[] CertData { get; set; }
    }
}
