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
                var binaryWriter = new Newtonsoft.Json.Bson.BsonDataWriter(stream);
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
                using (var binaryWriter = new Newtonsoft.Json.Bson.BsonDataWriter(new FileStream(filePath.FullName, FileMode.Create, FileAccess.Write, FileShare.ReadWrite, 4096, true)))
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

        /// <summary>
        /// The owners of the templates read from a source, by source name.
        /// </summary>
        static readonly Dictionary<string, Ixtarex.Engine.TBackendOwner> owners = new Dictionary<string, Ixtarex.Engine.TBackendOwner>();

        Ixtarex.Engine.TBackendOwner owner;

        /// <summary>
        /// The content pack that backs the template; null for a template that no pack holds. A
        /// template read from a source is found again by TryGetOwner under its source name.
        /// </summary>
        public Ixtarex.Engine.TBackendOwner Owner
        {
            get { return this.owner; }
            set
            {
                this.owner = value;
                if (SourceName != null)
                    lock (owners)
                    {
                        if (value != null)
                            owners[SourceName] = value;
                        else
                            owners.Remove(SourceName);
                    }
            }
        }

        /// <summary>
        /// The owner of the template read from the path; false when no pack holds one.
        /// </summary>
        public static bool TryGetOwner(string path, out Ixtarex.Engine.TBackendOwner owner)
        {
            lock (owners)
                return owners.TryGetValue(path ?? string.Empty, out owner);
        }

        /// <summary>
        /// A copy of the template, its children copied too, that can be changed apart from it.
        /// The resources that its reference values name are shared with the template (Weak) or
        /// found again in the copy (Deep); with keepOwner the copy stays in the template's pack.
        /// </summary>
        public TObject Clone(Ixtarex.Engine.ResourceCloningType resourceCloning, bool keepOwner)
        {
            var clone = (TObject)this.Copy();
            if (resourceCloning == Ixtarex.Engine.ResourceCloningType.Deep)
            {
                foreach (var value in ReferenceValues(clone))
                {
                    var reference = (ReferenceValue)value.Value;
                    value.Value = new ReferenceValue(reference.ReferencedPath);
                    if (reference.Reference != null)
                        clone.LoadResource(value);
                }
            }
            if (keepOwner)
                clone.owner = this.owner;
            return clone;
        }

        /// <summary>
        /// Resolves the reference values of the template that are not resolved yet to what their
        /// paths name in it.
        /// </summary>
        public void LoadResources()
        {
            foreach (var value in ReferenceValues(this))
                if (((ReferenceValue)value.Value).Reference == null)
                    LoadResource(value);
        }

        void LoadResource(TValue value)
        {
            var reference = (ReferenceValue)value.Value;
            object target;
            if (ResolveReference(reference.ReferencedPath, null, null, value, out target, false))
                reference.Reference = target;
        }

        static List<TValue> ReferenceValues(TNode node)
        {
            var values = new List<TValue>();
            foreach (var child in node)
            {
                if (child is TValue && ((TValue)child).Value is ReferenceValue)
                    values.Add((TValue)child);
                values.AddRange(ReferenceValues(child));
            }
            return values;
        }

        /// <summary>
        /// What QueryAllFromTemplateDependencies hands its filter and its output: a template that
        /// this one depends on.
        /// </summary>
        public class DependencyQueryArgs
        {
            /// <summary>
            /// The node that a node of the template is based on.
            /// </summary>
            public TNode Template;

            /// <summary>
            /// True when that node is a template of its own, read from a source, rather than a node
            /// inside another template.
            /// </summary>
            public bool OutputFilter;

            /// <summary>
            /// The template handed to the output.
            /// </summary>
            public TObject Output;
        }

        /// <summary>
        /// Visits the templates that this one depends on, each once: the bases of its nodes, and in
        /// turn theirs. Those that the filter passes go to the output.
        /// </summary>
        public void QueryAllFromTemplateDependencies(Func<DependencyQueryArgs, bool> filter, Action<DependencyQueryArgs> output)
        {
            var visited = new HashSet<TNode> { this };
            var pending = new Stack<TNode>();
            pending.Push(this);
            while (pending.Count != 0)
            {
                var node = pending.Pop();
                var dependency = node.Base;
                if (dependency != null && visited.Add(dependency))
                {
                    var args = new DependencyQueryArgs { Template = dependency, OutputFilter = dependency.IsRoot, Output = dependency as TObject };
                    if (filter(args))
                        output(args);
                    pending.Push(dependency);
                }
                foreach (var child in node)
                    pending.Push(child);
            }
        }

        /// <summary>
        /// Releases the template once nothing is made from it any more: it leaves its parent and
        /// drops its children.
        /// </summary>
        public void Destroy()
        {
            this.RemoveSelf();
            this.Clear();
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
