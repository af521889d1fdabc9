using System.IO;
using Newtonsoft.Json;
using Ixtarex.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Templates.Serialization;

namespace Ixtarex.Templates
{
    public class TObject: TNode, ITemplatable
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
                JsonTemplateWriter.WriteNode(binaryWriter, this);
                binaryWriter.Flush();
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
                using (var binaryWriter = new BinaryJsonWriter(new FileStream(filePath.FullName, FileMode.Create, FileAccess.Write, FileShare.ReadWrite, 4096, true)))
                    JsonTemplateWriter.WriteNode(binaryWriter, this);
            }
        }

        static string ErrorKey => errorKey;

        internal void SetError(Error error)
        {
            SetNode(ErrorKey, new TValue(error));
        }

        /// <summary>
        /// The error met while the template was loaded, or None.
        /// </summary>
        public Error LoadError => (TryGet(ErrorKey) as TValue)?.Value is Error ? (Error)((TValue)TryGet(ErrorKey)).Value : Error.None;

        /// <summary>
        /// Nodes of this template that stand for other nodes, with the nodes they stand for; filled
        /// when the template is deserialized.
        /// </summary>
        public Dictionary<TNode, TNode> ReferencedNodes { get; } = new Dictionary<TNode, TNode>(new NodeNameComparer());

        /// <summary>
        /// Every child under its name.
        /// </summary>
        public IEnumerable<KeyValuePair<TName, TNode>> Nodes => this.Select(node => new KeyValuePair<TName, TNode>(node.Name, node)).ToList();

        /// <summary>
        /// The children that set properties: all but tags, the type entry and the error entry.
        /// </summary>
        public IEnumerable<KeyValuePair<TName, TNode>> NodeChildren => Nodes.Where(node => node.Key.Type != TNameType.Tag && node.Key != TypeName && node.Key.Name != ErrorKey).ToList();

        /// <summary>
        /// The type the template names in its type entry, else its declared type.
        /// </summary>
        public string DefaultTypeName => TryGet(TypeName)?.AsString ?? DeclaredType;

        /// <summary>
        /// The type of the objects the template makes, as the type resolvers find the type it
        /// names; null when it names none or an unknown one.
        /// </summary>
        public Type Type => DefaultTypeName == null ? null : TemplateActivator.DefaultContext.ResolveType(DefaultTypeName);

        /// <summary>
        /// The template this one is based on.
        /// </summary>
        public TObject ParentTemplate => Base as TObject;

        /// <summary>
        /// Finds the node at the path in this template: a value node resolves to its value, any
        /// other node to itself.
        /// </summary>
        public bool ResolveReference(string path, TemplateContext context, ITemplatable sourceInstance, TNode sourceNode, out object target, bool allowTemplate)
        {
            var found = TNode.FromPath(path, this);
            target = null;
            if (found.Length == 0 || found.Length != path.Split('.').Length)
                return false;
            var node = found[found.Length - 1].Resolve();
            target = node is TValue ? ((TValue)node).Value : node;
            return true;
        }

        class NodeNameComparer : IEqualityComparer<TNode>
        {
            public bool Equals(TNode a, TNode b)
            {
                return TName.Comparer.Equals(a.Name, b.Name);
            }

            public int GetHashCode(TNode node)
            {
                return TName.Comparer.GetHashCode(node.Name);
            }
        }
    }
}
