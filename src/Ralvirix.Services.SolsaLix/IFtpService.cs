/*
 * Uploads a local folder and returns the queued upload job; it is disposable.
 */
using FTPUploader;
using System;

namespace Ralvirix.Services.SolsaLix
{
    public interface IFtpService : IDisposable
    {
        Job UploadFolder(string pLocalPath, string pTargetFolderName);
    }
}
