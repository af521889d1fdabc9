/*
 * Opens files for reading straight from the local file system.
 */
using Ixtarex.Util;

namespace Ixtarex.Sequences
{
    public class SequenceFileManager: ISequenceFileManager
    {
        public System.IO.Stream OpenRead(string path)
        {
            return System.IO.File.OpenRead(path);
        }

    }
}
