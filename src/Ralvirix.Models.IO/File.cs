/*
 * Models a file on disk by its path. Setting Path recomputes the absolute path, the file name, the
 * extension and the name without extension, so these four properties follow Path and only
 * subclasses can set them directly. Copy duplicates the file on disk and returns a clone that
 * points at the target. Subclasses override Clone and chain their copy constructors so that the
 * returned object keeps its derived type.
 */
using Prism.Mvvm;
using Ralvirix.Environment.DotNetExtensions;
using Ralvirix.Environment.Models;
using System;
using System.IO;
using System.Runtime.Serialization;

namespace Ralvirix.Models.IO
{
    [DataContract]
    public class File : ModelValidatableBase
    {
        [DataMember(Name = "path")]
        public string Path
        {
            get => _Path;
            set
            {
                // Derived parts are recomputed only when SetProperty reports a change. For
                // example, "scans/upper.stl" gives FileName "upper.stl", Extension "stl" and
                // FileNameWithoutExtension "upper", and PathAbsolute is resolved against the
                // current directory.
                if (SetProperty( ref _Path, value))
                {
                    FileName = System.IO.Path.GetFileName( _Path);
                    PathAbsolute = System.IO.Path.GetFullPath( _Path);
                    // GetExtension keeps the dot, as in ".stl", so trimming leaves "stl"; a path
                    // without an extension gives an empty string.
                    Extension = System.IO.Path.GetExtension( _Path).TrimStart( '.');
                    FileNameWithoutExtension = System.IO.Path.GetFileNameWithoutExtension( _Path);
                }
            }
        }
        private string _Path = "";
        public string PathAbsolute
        {
            get => _PathAbsolute;
            protected set => SetProperty( ref _PathAbsolute, value);
        }
        private string _PathAbsolute;
        public string FileName
        {
            get => _FileName;
            protected set => SetProperty(ref _FileName, value);
        }
        private string _FileName;
        public string Extension
        {
            get => _Extension;
            protected set => SetProperty(ref _Extension, value);
        }
        private string _Extension;
        public string FileNameWithoutExtension
        {
            get => _FileNameWithoutExtension;
            protected set => SetProperty(ref _FileNameWithoutExtension, value);
        }
        private string _FileNameWithoutExtension;

        /// <summary>
        /// Copy _Path into pTargetPath, return a <see cref="File"/> to the copy, and set the new <see cref="Path"/>.
        /// </summary>
        public File Copy( string pTargetPath, bool pOverwrite)
        {
            try
            {
                // The disk copy runs first. If it fails, for example because the target exists and
                // pOverwrite is false, the exception goes to DealMessageError and null is returned
                // instead of a clone.
                System.IO.File.Copy( PathAbsolute, pTargetPath, pOverwrite);

                File c = Clone();
                // Setting Path on the clone recomputes its derived properties for the target
                // location.
                c.Path = pTargetPath;

                return c;
            }
            catch ( Exception e)
            {
                e.DealMessageError();
                return null;
            }
        }
        protected virtual File Clone()
        {
            return new File( this);
        }
        protected File( File pOrig)
        {

        }

        public File() { }
        public File( string pPath) { Path = pPath; }
    }
}
