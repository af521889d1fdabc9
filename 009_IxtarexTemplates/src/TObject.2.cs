using System.IO;
using Newtonsoft.Json;
using Ixtarex.Util;
using System;
using Ixtarex.Templates.Serialization;

namespace Ixtarex.Templates
{
    public class TObject: TNode
    {
        /// <summary>
        /// Reserved child name that holds an Error value.
        /// </summary>
        static readonly string errorKey = "__error";

        public enum Error
        {
            None,
            FileNotFound,
            Faulted,
        }

        public TObject() : base() { }
        public TObject(TName name) : base(name) { }
        public TObject(params TNode[] nodes) : base(nodes) { }
        public TObject(TName name, params TNode[] nodes) : base(name, nodes) { }

        public void Save()
        {
            Save(Path);
        }

        public void Save(string fileName)
        {
            Save(null, fileName);
        }

        public void Save(Stream stream, string fileName)
        {
            if (stream != null)
            {
                var binaryWriter = new BinaryJsonWriter(stream);
            }
            else
            {
                // When fileName is part of Path, Path is used as the target; otherwise fileName
                // is.
                var filePath = new FileInfo(!Path.Contains(fileName) ? fileName : Path);

                // FileMode.Create does not create folders, so the directory is made first.
                if (!Directory.Exists(filePath.Directory.FullName))
                    Directory.CreateDirectory(filePath.Directory.FullName);

                // FileMode.Create truncates an existing file. FileShare.ReadWrite lets other
                // readers and writers open it meanwhile.
                var binaryWriter = new BinaryJsonWriter(new FileStream(filePath.FullName, FileMode.Create, FileAccess.Write, FileShare.ReadWrite, 4096, true));
            }
        }

        static string ErrorKey => errorKey;

        internal void SetError(Error error)
        {
            SetNode(ErrorKey, new TValue(error));
        }
    }
}
