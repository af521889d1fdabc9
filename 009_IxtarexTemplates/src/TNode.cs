/*
 * Base class of the template tree. Each node has a name, an optional parent, an ordered collection
 * of children looked up by name, and annotations such as the source name that marks a root. A node
 * can refer to another through referencingNodes, and Resolve follows that chain. The declared base
 * and the "type" child are kept in step: setting DeclaredBase writes the base's path into "type",
 * and detaching a node clears both. Renames are reported to the parent so its collection is looked
 * up under the new name.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace Ixtarex.Templates
{
    [DebuggerDisplay("{Path}")]
    public abstract partial class TNode: IEnumerable<TNode>
    {
        /// <summary>
        /// Shared names of the "type" property and the "layer" tag, used by both the reader and the
        /// tree.
        /// </summary>
        public static readonly TName TypeName = new TName("type", TNameType.Property);
        public static readonly TName LayerName = new TName("layer", TNameType.Tag);

        /// <summary>
        /// Created on the first SetAnnotation; until then every lookup yields null.
        /// </summary>
        Dictionary<string, object> annotations;

        NodeCollection nodes = new NodeCollection();
        TNode parent;
        TName name;
        /// <summary>
        /// The node named as this one's base, which may be a reference that Resolve follows; Base
        /// gives the resolved node.
        /// </summary>
        TNode declaredBase;

        /// <summary>
        /// Raised through OnReferenceChanged and the public events; DeclaredBase attaches its own
        /// handlers here only while a distinct base is set.
        /// </summary>
        Action<TNode, TNode> referenceChanged, baseChanged;

        public TNode() { }
        public TNode(TName name) { this.Name = name; }
        /// <summary>
        /// Children go through Add, so null entries and repeats are skipped.
        /// </summary>
        public TNode(params TNode[] nodes)
        {
            foreach (var node in nodes)
                this.Add(node);
        }
        public TNode(TName name, params TNode[] nodes) : this(nodes) { this.Name = name; }

        public TName Name
        {
            get { return this.name; }
            set
            {
                // Nothing happens when the name is unchanged.
                if (this.name != value)
                {
                    // A name given without a type keeps the current type: renaming tag "x" to an
                    // untyped "y" yields tag "y".
                    if (value.nameType == TNameType.None)
                        value = new TName(value.name, this.name.nameType);

                    var previousName = this.name;
                    this.name = value;
                    this.OnChanged();

                    // The parent updates its collection for the new name; without this, lookups by
                    // the new name would miss the child.
                    if (this.parent != null)
                        this.parent.OnChildNameChanged(this, previousName, this.name);

                    // When the declared type matches the old name, the "type" entry is rebuilt
                    // from the current base. A base with the node's own new name is dropped, and
                    // with no base left the entry is removed.
                    if (this._typeName == previousName.Value)
                    {
                        var resolvedBase = declaredBase?.Resolve();
                        if (resolvedBase?.name == this.name)
                            resolvedBase = null;
                        if (resolvedBase != null)
                            SetNode(TypeName, resolvedBase);
                        else TypeName.RemoveFrom(this);
                    }
                }
            }
        }

        public void ChangeName(TName newName)
        {
            this.Name = newName;
        }

        /// <summary>
        /// The top node gives only its plain name, and its direct children start the path without
        /// it: root R holding a holding b gives "a" and "a.b", which FromPath can walk back from R.
        /// </summary>
        public string Path => parent == null ? (name.name ?? string.Empty) : parent.parent == null ? name.ToString() : parent.Path + "." + name.ToString();

        public TNode Base => declaredBase?.Resolve();

        /// <summary>
        /// The template the node belongs to: the topmost node, when it was read from a source.
        /// </summary>
        public TNode Root => parent == null ? (SourceName != null ? this : null) : parent.Root;
        /// <summary>
        /// A detached node without a source name has a null Root, so it is not a root.
        /// </summary>
        public bool IsRoot => this.Root == this;

        public TNode DeclaredBase
        {
            get { return this.declaredBase; }
            set
            {
                // Only a real change does work. The handlers are removed first so they are never
                // attached twice. Then "type" is set to the path of the resolved base, or removed
                // when the base resolves to null or has this node's name. OnBaseChanged fires in
                // every case with the old and new resolved bases.
                if (declaredBase != value)
                {
                    referenceChanged -= declaredBase_ReferenceChanged;
                    baseChanged -= declaredBase_BaseChanged;

                    var oldBase = this.declaredBase?.Resolve();
                    this.declaredBase = value;
                    var resolvedBase = value?.Resolve();

                    if (resolvedBase != null && resolvedBase.name != this.name)
                    {
                        // SetNode adds this value as "type" the first time; later it points the
                        // existing "type" child at the new value, so AsString on "type" yields the
                        // newest path.
                        SetNode(TNode.TypeName, new TValue(resolvedBase.Path));
                        referenceChanged += declaredBase_ReferenceChanged;
                        baseChanged += declaredBase_BaseChanged;
                    }
                    else TNode.TypeName.RemoveFrom(this);

                    this.OnBaseChanged(oldBase, resolvedBase);
                }
            }
        }

        void declaredBase_ReferenceChanged(TNode oldReference, TNode newReference)
        {
            // Acts only when the change concerns the current base; the "type" path then follows
            // the new node.
            if (oldReference == this.Base)
            {
                SetNode(TypeName, new TValue(newReference.Resolve().Path));
            }
        }

        void declaredBase_BaseChanged(TNode oldReference, TNode newReference)
        {
            if (oldReference == this.Base)
            {
                // Rebases onto whatever the new reference resolves to, which runs the DeclaredBase
                // setter and its "type" update.
                this.DeclaredBase = newReference.Resolve();
            }
        }

        public TNode Parent
        {
            get { return this.parent; }
            set
            {
                // Root nodes can't be moved. The old parent's RemoveNode clears this node's
                // parent, its "type" entry and its declared base, and Add then sets the new
                // parent, so a moved node loses its base.
                if (parent != value && !IsRoot)
                {
                    var oldParent = parent;
                    parent = value;

                    if (oldParent != null)
                        oldParent.RemoveNode(this);

                    if (value != null)
                        value.Add(this);

                    this.OnChanged();
                }
            }
        }

        /// <summary>
        /// Sets the parent field alone, without adding to or removing from any collection;
        /// CollectExtendedNodes uses it before inserting a copy.
        /// </summary>
        internal void SetParentInternal(TNode parent)
        {
            if (this.parent != parent && !IsRoot)
            {
                this.parent = parent;
                this.OnChanged();
            }
        }

        /// <summary>
        /// No effect on a node without a parent; otherwise the parent's RemoveNode also drops the
        /// node's "type" entry and base.
        /// </summary>
        public void RemoveSelf()
        {
            if (parent != null)
                parent.RemoveNode(this);
        }

        /// <summary>
        /// Hook for subclasses, called after a rename, a parent change, or being added to a parent.
        /// </summary>
        protected virtual void OnChanged()
        {

        }

        protected virtual void OnBaseChanged(TNode oldReference, TNode newReference)
        {

        }
        /// <summary>
        /// Gathers this node's children of one name type into dictionary by name. If a name is
        /// already present and either node has no children, the one with children is kept. If both
        /// have children, the later node's children are merged into the earlier one.
        /// </summary>
        void CollectExtendedNodes(Dictionary<TName, TNode> dictionary, TNameType nodeType)
        {
            var g = nodes.GetNodes(nodeType);
            foreach (var extendedNode in g)
                if (!dictionary.ContainsKey(extendedNode.name))
                    dictionary[extendedNode.name] = extendedNode;
                else
                {
                    var existing = dictionary[extendedNode.name];
                    if (existing.nodes.Count == 0 || extendedNode.nodes.Count == 0)
                    {
                        dictionary[extendedNode.name] = existing.nodes.Count == 0 ? extendedNode : existing;
                        continue;
                    }

                    // The earlier node's children are searched in this snapshot, while insertions
                    // go into its live collection.
                    var listExistingNodes = new List<TNode>(existing.nodes);
                    var indexNew = 0;
                    foreach (var newNode in extendedNode.nodes)
                    {
                        // A same-named child is searched for backwards, then forwards, from the
                        // running position. A match is made to refer to the new child, and the
                        // insert position moves just after it. Example: earlier [a, b], later [b]:
                        // the forward search finds b at 1, b is made to refer to the new b, and a
                        // copy goes in at 2, giving [a, b, b].
                        var index = indexNew;
                        for (var indexExisting = indexNew; indexExisting >= 0; indexExisting--)
                        {
                            var existingNode = listExistingNodes[indexExisting];
                            if (existingNode.name == newNode.name)
                            {
                                dictionary[extendedNode.name].SetNode(newNode.name, newNode);
                                index = indexExisting + 1;
                                break;
                            }
                        }
                        for (var indexExisting = indexNew; indexExisting < listExistingNodes.Count; indexExisting++)
                        {
                            var existingNode = listExistingNodes[indexExisting];
                            if (existingNode.name == newNode.name)
                            {
                                dictionary[extendedNode.name].SetNode(newNode.name, newNode);
                                index = existingNode.parent.nodes.IndexOf(existingNode) + 1;
                                break;
                            }
                        }

                        // A copy is inserted so the later node keeps its own child.
                        var newNodeCopy = newNode.Copy();
                        newNodeCopy.SetParentInternal(dictionary[extendedNode.name]);
                        dictionary[extendedNode.name].Insert(index, newNodeCopy);

                        // The next new child is searched for from just after this insert.
                        indexNew = index + 1;
                    }
                }
        }

        /// <summary>
        /// Ignores null and a node already present. Only this collection and the node's parent
        /// field change, so a node still held by another parent stays in that parent's collection
        /// as well; the Parent setter moves a node instead.
        /// </summary>
        public virtual void Add(TNode node)
        {
            if (node != null && !this.nodes.Contains(node))
            {
                nodes.Add(node);
                node.parent = this;
                node.OnChanged();
            }
        }
        /// <summary>
        /// Same as Add, at a given position.
        /// </summary>
        void Insert(int index, TNode node)
        {
            if (node != null && !this.nodes.Contains(node))
            {
                nodes.Insert(index, node);
                node.parent = this;
                node.OnChanged();
            }
        }
        public void ReorderNodes(Func<TNode, int> rule)
        {
            this.nodes.Reorder(node => rule(node));
        }

        public int Count => nodes.Count;

        /// <summary>
        /// Detaching also strips the node's "type" entry and sets its DeclaredBase to null, which
        /// raises OnBaseChanged on it; a node not in this collection is left as it is.
        /// </summary>
        internal void RemoveNode(TNode node)
        {
            if (node != null && nodes.Contains(node))
            {
                nodes.Remove(node);
                node.parent = null;
                TypeName.RemoveFrom(node);
                node.DeclaredBase = null;
            }
        }

        public string DeclaredType
        {
            get { return _typeName; }
            set
            {
                _typeName = value;
                // Storing the name also links "type" to the resolved base itself when one exists
                // and has a different name; with no base, only the name is stored.
                var resolvedBase = declaredBase?.Resolve();
                if (resolvedBase?.name == this.name)
                    resolvedBase = null;
                if (resolvedBase != null)
                    SetNode(TypeName, resolvedBase);
            }
        }

        public string ExtendedType
        {
            get
            {
                // The suffix form of the key syntax the reader splits: type "Widget" gives
                // ":Widget", and no type gives an empty string.
                return _typeName == null ? string.Empty : ":" + _typeName;
            }
        }
        public void SetNode(TName name, TNode node)
        {
            // A missing child is added: a free node under the name itself, a node that stands
            // elsewhere in the tree through a child that refers to it.
            var child = nodes[name];
            // A free node is renamed and adopted as it is, not copied.
            if (child == null && node != null && node.parent == null)
            {
                node.name = name;
                Add(node);
                return;
            }
            // When the node already has a parent, or is null, a null value node of that name is
            // added to carry the reference.
            if (child == null)
                Add(child = new TValue(name, null));
            // An existing child is kept and only its reference changes; passing null clears the
            // reference, so Resolve stops at the child again.
            child.referencingNodes = node;
        }

        public void SetAnnotation(string name, object value)
        {
            if (annotations == null)
                annotations = new Dictionary<string, object>();

            // A later value under the same name replaces the earlier one.
            annotations[name] = value;
        }

        /// <summary>
        /// Kept as an annotation; a parentless node with a source name counts as a root.
        /// </summary>
        public string SourceName
        {
            get { return GetAnnotation("sourceName") as string; }
            set
            {
                SetAnnotation("sourceName", value);
            }
        }
        public bool IsTaggedReference
        {
            // Reads false unless a bool was stored.
            get { return GetAnnotation("isTaggedReference") as bool? ?? false; }
            set
            {
                SetAnnotation("isTaggedReference", value);
            }
        }

        public virtual void MergeWith(TNode node)
        {
            // The "type" entry comes from the other node's "type" child, or else from its Base
            // wrapped in a value node; the collection then merges the children, with this node as
            // owner.
            SetNode(TypeName, node.nodes[TypeName] ?? new TValue(node.Base));

            nodes.MergeWith(node.nodes, this);
        }
        /// <summary>
        /// Children whose names appear in other come first, in other's order, and the rest follow
        /// in their current order. Example: other [c, a], this [a, b, c]: c ranks 0, a ranks 1, and
        /// the counter goes on, so b ranks 3, giving c, a, b.
        /// </summary>
        public virtual void SortWith(TNode other)
        {
            int index = 0;
            var otherOrder = new Dictionary<TName, int>();
            foreach (var node in other.nodes)
                if (!otherOrder.ContainsKey(node.name))
                    otherOrder[node.name] = index++;

            // Numbering goes on past other's names, so unmatched children sort after all matched
            // ones.
            var order = new Dictionary<TNode, int>();
            foreach (var node in nodes)
                order[node] = index++;

            ReorderNodes(node => otherOrder.TryGetValue(node.name, out var position) ? position : order[node]);
        }
        public void Clear()
        {
            // Empties the collection without the RemoveNode steps for each child.
            this.nodes.Clear();
        }

        internal void OnReferenceChanged(TNode oldReference, TNode newReference)
        {
            // With no subscribers this does nothing.
            referenceChanged?.Invoke(oldReference, newReference);
        }


        void OnChildNameChanged(TNode child, TName previousName, TName newName)
        {
            // A child whose parent field points elsewhere throws here instead of being renamed in
            // a collection it doesn't belong to.
            if (child.parent != this)
                throw new InvalidOperationException("Child with changing name wasn't a child!");

            if (nodes.Contains(child))
            {
                nodes.Rename(child, previousName, newName);
            }
        }

        /// <summary>
        /// Subscribers share the delegate field that DeclaredBase attaches its own handler to.
        /// </summary>
        public event Action<TNode, TNode> ReferenceChanged
        {
            add { referenceChanged += value; }
            remove { referenceChanged -= value; }
        }

        public event Action<TNode, TNode> BaseChanged
        {
            add { baseChanged += value; }
            remove { baseChanged -= value; }
        }
    
        /// <summary>
        /// The declared type's name, as the "type" entry gives it.
        /// </summary>
        string _typeName;

        /// <summary>
        /// The node this one stands for, when it is a reference to another node.
        /// </summary>
        internal TNode referencingNodes;

        /// <summary>
        /// How a node built by FromName stores its value; left at None, the name type decides.
        /// </summary>
        NodeStorage storage;

        /// <summary>
        /// None means the name type and the reference decide, as NodeStorageType shows.
        /// </summary>
        public enum NodeStorage
        {
            None,
            Nested,
            Index,
            Symbol,
            String,
            Reference,
            Tag,
        }

        [Flags]
        public enum NodeFlags
        {
            None = 0,
            UseTemplate = 1,
        }

        public const NodeStorage NestedNode = NodeStorage.Nested;

        /// <summary>
        /// True for the nodes that FromName builds from a dotted name.
        /// </summary>
        internal bool IsNameChain => storage != NodeStorage.None;

        public string NodeName => name.name;

        /// <summary>
        /// Explicit storage wins. Otherwise an integer name gives Index, a tag gives Tag, a node
        /// with a reference gives Reference, and anything else gives String. Nested appears only
        /// when FromName set it.
        /// </summary>
        public NodeStorage NodeStorageType => storage != NodeStorage.None ? storage : name.nameType == TNameType.Integer ? NodeStorage.Index : name.nameType == TNameType.Tag ? NodeStorage.Tag : referencingNodes != null ? NodeStorage.Reference : NodeStorage.String;

        public NodeStorage NodeType => NodeStorageType;

        /// <summary>
        /// A fresh array of the children at the time of the call.
        /// </summary>
        public TNode[] NodeLit => nodes.ToArray();

        public IEnumerable<TNode> Children => nodes;

        public TNode ParentNode => parent;

        /// <summary>
        /// The first child; setting it makes the given node the only child.
        /// </summary>
        public TNode ChildNode
        {
            get { return nodes.FirstOrDefault(); }
            set
            {
                Clear();
                Add(value);
            }
        }

        /// <summary>
        /// The node at the end of a chain of references.
        /// </summary>
        public TNode Resolve()
        {
            // Follows referencingNodes until a node without one, or until the chain leads back to
            // the start: a→b→c gives c, and a→b→a gives b.
            var node = this;
            while (node.referencingNodes != null && node.referencingNodes != this)
                node = node.referencingNodes;
            return node;
        }

        /// <summary>
        /// The value of a value node (or of the node it refers to) as text.
        /// </summary>
        public string AsString => (Resolve() as TValue)?.Value?.ToString();

        public TNode TryGet(TName name)
        {
            // Callers in this code treat a null result as a missing child.
            return nodes[name];
        }

        public object GetAnnotation(string name)
        {
            object value = null;
            // Null when the name is absent or no annotation was ever set.
            return annotations != null && annotations.TryGetValue(name, out value) ? value : null;
        }

        /// <summary>
        /// A deep copy with no parent: the same kind of node, its value, its annotations and copies
        /// of its children.
        /// </summary>
        public TNode Copy()
        {
            // MemberwiseClone shares the name, declared base, reference, type name, storage and
            // any subclass fields such as a value; the next lines reset what must not be shared.
            var copy = (TNode)this.MemberwiseClone();
            copy.parent = null;
            copy.nodes = new NodeCollection();
            copy.referenceChanged = null;
            copy.baseChanged = null;
            // The dictionary is new but its values are shared, so a copy keeps the source name,
            // and a copied root is still a root.
            copy.annotations = annotations == null ? null : new Dictionary<string, object>(annotations);
            // Children are copied recursively and attached through Add, which sets their parent to
            // the copy.
            foreach (var child in nodes)
                copy.Add(child.Copy());
            return copy;
        }

        /// <summary>
        /// A node chain built from a dotted name: "a.b" gives node a holding node b.
        /// </summary>
        public static TNode FromName(string name, NodeStorage nodeType)
        {
            // Each part becomes an object node whose name type and storage are both nodeType:
            // "a.b.c" gives a holding b holding c, and a null or empty name gives one node with an
            // empty name.
            var parts = (name ?? string.Empty).Split('.');
            TNode first = null, last = null;
            foreach (var part in parts)
            {
                var node = new TObject(new TName(part, nodeType)) { storage = nodeType };
                if (first == null)
                    first = node;
                else
                    last.Add(node);
                last = node;
            }
            return first;
        }

        public static TNode FromName(string name, NodeFlags flags)
        {
            // Builds with String storage whatever the flags are.
            return FromName(name, NodeStorage.String);
        }

        /// <summary>
        /// The nodes met along a dotted path from the given root, the last one being the node the
        /// path names. A path that leaves the tree ends the array early.
        /// </summary>
        public static TNode[] FromPath(string path, TNode root)
        {
            // The root itself is not in the result, and a null root yields an empty array.
            var found = new List<TNode>();
            var node = root;
            foreach (var part in (path ?? string.Empty).Split('.'))
            {
                // A part matches either the plain name or the name's text form, so paths built by
                // Path match. Example: for "a.x" where a has no x, the result is [a].
                node = node?.nodes.FirstOrDefault(n => n.name.name == part || n.name.ToString() == part);
                if (node == null)
                    break;
                found.Add(node);
            }
            return found.ToArray();
        }

        /// <summary>
        /// A name stands for a fresh node of that name where a node is wanted.
        /// </summary>
        public static implicit operator TNode(string name)
        {
            // Builds a detached object node with a property name; the string is not looked up
            // anywhere.
            return new TObject(new TName(name, TNameType.Property));
        }

        public IEnumerator<TNode> GetEnumerator()
        {
            // Enumerating a node yields its direct children in collection order.
            return nodes.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return nodes.GetEnumerator();
        }
    }
}
