namespace Ixtarex.Engine
{
    using System;
    using System.IO;
    using System.IO.Compression;
    using System.Runtime.CompilerServices;

    public class ColladaWriter : IDisposable
    {
        private bool closeStream;
        private string materialId;
        private System.IO.Stream stream;
        private bool written;
        private string xml;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ColladaWriter(string fileName)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ColladaWriter(System.IO.Stream stream, bool closeStream=true)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddGeometry(string name, Vector3[] triangles, Vector3 position, Quaternion rotation, Vector3 scale)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SaveMesh(MeshComponent mesh, string fileName, string meshName)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SaveTriangles(Vector3[] triangles, string fileName, string meshName)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Write()
        {
        }

        /// <summary>
        /// Writes xml as the single entry "MyModel.dae" in a new zip on stream. Splitting on '\n'
        /// and then calling WriteLine replaces each line break with Environment.NewLine. A trailing
        /// '\n' adds one empty final line.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void WriteZip()
        {
            string[] comps = this.xml.Split(new char[] { '\n' });
            // Disposing the archive also closes this.stream, since leaveOpen is not passed.
            using (ZipArchive archive = new ZipArchive(this.stream, ZipArchiveMode.Create))
            {
                ZipArchiveEntry entry = archive.CreateEntry("MyModel.dae");
                // The writer must be disposed before the archive, so the entry data is flushed
                // before the archive is finished.
                using (StreamWriter writer = new StreamWriter(entry.Open()))
                {
                    for (int index = 0; index < comps.Length; index++)
                    {
                        writer.WriteLine(comps[index]);
                    }
                }
            }
        }
    }
}
