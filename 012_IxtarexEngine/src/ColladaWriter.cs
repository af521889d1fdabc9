/*
 * Builds a COLLADA 1.4.1 document in memory and writes it, zipped, to a stream. AddGeometry
 * appends one geometry element and one scene node per mesh to two lists. Write wraps them,
 * together with a single Lambert material under a fixed id, into an XDocument, turns that into
 * text and passes it to WriteZip, which stores it as one archive entry. Dispose runs Write if it
 * has not run yet and closes the stream when the writer owns it; SaveTriangles does the whole
 * sequence in one call.
 */
namespace Ixtarex.Engine
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.IO.Compression;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Xml.Linq;

    public class ColladaWriter : IDisposable
    {
        /// <summary>
        /// True when the writer owns the stream; WriteZip also passes its negation to ZipArchive as
        /// leaveOpen.
        /// </summary>
        private bool closeStream;
        /// <summary>
        /// One id shared by every triangles element, every node's material binding and the material
        /// and effect ids in Write, so all of these must agree.
        /// </summary>
        private string materialId;
        private System.IO.Stream stream;
        /// <summary>
        /// Keeps Dispose from writing a second time after an explicit Write.
        /// </summary>
        private bool written;
        /// <summary>
        /// Document text, set by Write and read by WriteZip.
        /// </summary>
        private string xml;

        /// <summary>
        /// The namespace of COLLADA 1.4 documents.
        /// </summary>
        internal static readonly XNamespace Namespace = "http://www.collada.org/2005/11/COLLADASchema";

        /// <summary>
        /// The meshes added so far, and the nodes of the scene that place them.
        /// </summary>
        private readonly List<XElement> geometries = new List<XElement>();
        /// <summary>
        /// Kept in step with geometries: each AddGeometry call adds one entry to both, and each
        /// node refers to its geometry by id.
        /// </summary>
        private readonly List<XElement> nodes = new List<XElement>();

        /// <summary>
        /// File.Create makes or truncates the file, and closeStream defaults to true, so the writer
        /// closes the file it opened.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ColladaWriter(string fileName) : this(File.Create(fileName))
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ColladaWriter(System.IO.Stream stream, bool closeStream=true)
        {
            this.stream = stream;
            this.closeStream = closeStream;
            this.materialId = "DefaultMaterial";
        }

        /// <summary>
        /// Adds a mesh of the triangles (three corners each) under the name, and a node of the scene
        /// that places it, turns it and scales it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddGeometry(string name, Vector3[] triangles, Vector3 position, Quaternion rotation, Vector3 scale)
        {
            // The running count keeps ids unique when names repeat: adding "Box" twice gives
            // "Box-0" and then "Box-1".
            string id = name + "-" + geometries.Count;
            // Leftover points are dropped: 7 points give count 2, so only the first 6 are written,
            // as 18 floats.
            int count = triangles.Length / 3;
            // Each corner becomes its own vertex and the p list is simply 0 to count*3-1, so no
            // positions are shared; for count 2 the accessor count is 6 and p reads "0 1 2 3 4 5".
            geometries.Add(new XElement(Namespace + "geometry", new XAttribute("id", id), new XAttribute("name", name),
                new XElement(Namespace + "mesh",
                    new XElement(Namespace + "source", new XAttribute("id", id + "-positions"),
                        new XElement(Namespace + "float_array", new XAttribute("id", id + "-array"), new XAttribute("count", count * 9),
                            Numbers(triangles.Take(count * 3).SelectMany(corner => new[] { corner.X, corner.Y, corner.Z }).ToArray())),
                        new XElement(Namespace + "technique_common",
                            new XElement(Namespace + "accessor", new XAttribute("source", "#" + id + "-array"), new XAttribute("count", count * 3), new XAttribute("stride", 3),
                                "XYZ".Select(axis => new XElement(Namespace + "param", new XAttribute("name", axis.ToString()), new XAttribute("type", "float")))))),
                    new XElement(Namespace + "vertices", new XAttribute("id", id + "-vertices"),
                        new XElement(Namespace + "input", new XAttribute("semantic", "POSITION"), new XAttribute("source", "#" + id + "-positions"))),
                    new XElement(Namespace + "triangles", new XAttribute("material", materialId), new XAttribute("count", count),
                        new XElement(Namespace + "input", new XAttribute("semantic", "VERTEX"), new XAttribute("source", "#" + id + "-vertices"), new XAttribute("offset", 0)),
                        new XElement(Namespace + "p", string.Join(" ", Enumerable.Range(0, count * 3)))))));

            Angle angle;
            Vector3 axis;
            // COLLADA's rotate element takes an axis followed by an angle in degrees, so the
            // quaternion is first split into both.
            rotation.ToAngleAxis(out angle, out axis);
            nodes.Add(new XElement(Namespace + "node", new XAttribute("id", id + "-node"), new XAttribute("name", name),
                new XElement(Namespace + "translate", Numbers(position.X, position.Y, position.Z)),
                new XElement(Namespace + "rotate", Numbers(axis.X, axis.Y, axis.Z, angle.Degrees)),
                new XElement(Namespace + "scale", Numbers(scale.X, scale.Y, scale.Z)),
                new XElement(Namespace + "instance_geometry", new XAttribute("url", "#" + id),
                    new XElement(Namespace + "bind_material", new XElement(Namespace + "technique_common",
                        new XElement(Namespace + "instance_material", new XAttribute("symbol", materialId), new XAttribute("target", "#" + materialId)))))));
        }

        /// <summary>
        /// Writes the document once, unless Write did; the stream goes with it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            if (!written)
                Write();
            if (closeStream)
                stream.Dispose();
        }

        /// <summary>
        /// The mesh's triangles are not read back from the native mesh here: nothing gives them.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SaveMesh(MeshComponent mesh, string fileName, string meshName)
        {
        }

        /// <summary>
        /// Writes the triangles as one mesh, in place, to the file.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SaveTriangles(Vector3[] triangles, string fileName, string meshName)
        {
            // Leaving the using block calls Dispose, which performs the Write and closes the file.
            using (var writer = new ColladaWriter(fileName))
                writer.AddGeometry(meshName, triangles, Vector3.Zero, Quaternion.Identity, Vector3.One);
        }

        /// <summary>
        /// Writes the COLLADA document of the meshes added (with one plain material that they all
        /// use) into the stream.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Write()
        {
            // Y_UP is declared as the up axis; the coordinates themselves are written as given,
            // with no conversion.
            var document = new XDocument(new XDeclaration("1.0", "utf-8", null),
                new XElement(Namespace + "COLLADA", new XAttribute("version", "1.4.1"),
                    new XElement(Namespace + "asset", new XElement(Namespace + "up_axis", "Y_UP")),
                    new XElement(Namespace + "library_effects", new XElement(Namespace + "effect", new XAttribute("id", materialId + "-effect"),
                        new XElement(Namespace + "profile_COMMON", new XElement(Namespace + "technique", new XAttribute("sid", "common"), new XElement(Namespace + "lambert"))))),
                    new XElement(Namespace + "library_materials", new XElement(Namespace + "material", new XAttribute("id", materialId),
                        new XElement(Namespace + "instance_effect", new XAttribute("url", "#" + materialId + "-effect")))),
                    new XElement(Namespace + "library_geometries", geometries),
                    new XElement(Namespace + "library_visual_scenes", new XElement(Namespace + "visual_scene", new XAttribute("id", "Scene"), nodes)),
                    new XElement(Namespace + "scene", new XElement(Namespace + "instance_visual_scene", new XAttribute("url", "#Scene")))));
            // The declaration is put in front by hand because the root's text does not include it;
            // XElement.ToString indents the tree.
            this.xml = document.Declaration + "\n" + document.Root;
            WriteZip();
            // Set only after WriteZip returns, so if zipping throws, Dispose runs Write again.
            written = true;
        }

        /// <summary>
        /// Numbers as COLLADA writes them: invariant, separated by spaces.
        /// </summary>
        internal static string Numbers(params float[] values)
        {
            // "R" keeps enough digits for each float to parse back to the same value, and the
            // invariant culture always uses '.' as the decimal mark: 0.5f and 2f give "0.5 2".
            return string.Join(" ", values.Select(value => value.ToString("R", CultureInfo.InvariantCulture)));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void WriteZip()
        {
            // Splitting on '\n' and writing each part with WriteLine swaps the separators for the
            // StreamWriter's own line ending and adds one after the last line.
            string[] comps = this.xml.Split(new char[] { '\n' });
            // Disposing the archive also closes this.stream, unless closeStream is false.
            using (ZipArchive archive = new ZipArchive(this.stream, ZipArchiveMode.Create, !this.closeStream))
            {
                // The entry name is fixed, so every archive holds one entry of that name whatever
                // the output file is called.
                ZipArchiveEntry entry = archive.CreateEntry("MyModel.dae");
                // StreamWriter defaults to UTF-8 without a byte order mark, which matches the
                // declaration; disposing it closes the entry before the archive is finished.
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
