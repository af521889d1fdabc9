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
        /// Shared name of the child that records a node's resolved base type.
        /// </summary>
        public static readonly TName TypeName = new TName("type", TNameType.Property);
        /// <summary>
        /// Shared name of the tag that lists layer names on a template.
        /// </summary>
        public static readonly TName LayerName = new TName("layer", TNameType.Tag);

        Dictionary<string, object> annotations;

        NodeCollection nodes;
        TNode parent;
        TName name;
        TNode declaredBase;

        Action<TNode, TNode> referenceChanged, baseChanged;

        public TNode() { }
        public TNode(TName name) { this.Name = name; }
        public TNode(params TNode[] nodes)
        {
            foreach (var node in nodes)
                this.Add(node);
        }
        public TNode(TName name, params TNode[] nodes) : this(nodes) { this.Name = name; }

        public TName Name
        {
            set
            {
                if (this.name != value)
                {
                    // A name given without a name type keeps the name type of the current name.
                    if (value.nameType == TNameType.None)
                        value = new TName(value.name, this.name.nameType);

                    var previousName = this.name;
                    this.name = value;
                    this.OnChanged();

                    // The parent re-keys its child collection under the new name.
                    if (this.parent != null)
                        this.parent.OnChildNameChanged(this, previousName, this.name);

                    // When the declared type equals the old name, the type entry is rebuilt. A
                    // base with the same name as this node is dropped, so a node never lists
                    // itself as its type.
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

        public string Path { get; }

        public TNode Base => declaredBase?.Resolve();

        public TNode Root { get; }
        public bool IsRoot => this.Root == this;

        public TNode DeclaredBase
        {
            set
            {
                if (declaredBase != value)
                {
                    // The old handlers are detached before anything else, so they cannot be
                    // attached twice when a new base is set.
                    referenceChanged -= declaredBase_ReferenceChanged;
                    baseChanged -= declaredBase_BaseChanged;

                    var oldBase = this.declaredBase?.Resolve();
                    this.declaredBase = value;
                    var resolvedBase = value?.Resolve();

                    // The type entry and the change handlers are set only when the base resolves
                    // to a node with a different name. Otherwise the type entry is removed.
                    if (resolvedBase != null && resolvedBase.name != this.name)
                    {
                        SetNode(TNode.TypeName, new TValue(resolvedBase.Path));
                        referenceChanged += declaredBase_ReferenceChanged;
                        baseChanged += declaredBase_BaseChanged;
                    }
                    else TNode.TypeName.RemoveFrom(this);

                    // Overrides receive the resolved bases, old and new, and either may be null.
                    this.OnBaseChanged(oldBase, resolvedBase);
                }
            }
        }

        void declaredBase_ReferenceChanged(TNode oldReference, TNode newReference)
        {
            if (oldReference == this.Base)
            {
                TypeName.nodes[TNameType.Property].Remove(newReference.referencingNodes);
                TypeName.nodes[TNameType.Property].Add(newReference.referencingNodes, this);
            }
        }

        void declaredBase_BaseChanged(TNode oldReference, TNode newReference)
        {
            if (oldReference == this.Base)
            {
                this.DeclaredBase = newReference.referencingNodes;
            }
        }

        public TNode Parent
        {
            set
            {
                // A root never gets a parent.
                if (parent != value && !IsRoot)
                {
                    var oldParent = parent;
                    parent = value;

                    // RemoveNode clears this node's type entry and declared base, so moving a node
                    // through this setter drops both.
                    if (oldParent != null)
                        oldParent.RemoveNode(this);

                    if (parent != null)
                        parent.Add(this);

                    this.OnChanged();
                }
            }
        }

        /// <summary>
        /// Sets only the parent field and leaves both child collections alone. The caller must
        /// insert the node itself, as CollectExtendedNodes does before Insert.
        /// </summary>
        internal void SetParentInternal(TNode parent)
        {
            if (this.parent != parent && !IsRoot)
            {
                this.parent = parent;
                this.OnChanged();
            }
        }

        public void RemoveSelf()
        {
            if (parent != null)
                parent.RemoveNode(this);
        }

        protected virtual void OnChanged()
        {

        }

        protected virtual void OnBaseChanged(TNode oldReference, TNode newReference)
        {

        }
        /// <summary>
        /// Gathers children of one name type, keyed by name. When a name repeats, the entry that
        /// has children wins over a leaf. When both have children, copies of the new children are
        /// merged into the existing entry.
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
                        // If both have no children, the newer node replaces the existing one.
                        dictionary[extendedNode.name] = existing.nodes.Count == 0 ? extendedNode : existing;
                        continue;
                    }

                    // A snapshot, so insertions into the existing node do not shift the positions
                    // being searched.
                    var listExistingNodes = new List<TNode>(existing.nodes);
                    var indexNew = 0;
                    foreach (var newNode in extendedNode.nodes)
                    {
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
                        // A match found while scanning forward overrides the position found while
                        // scanning back.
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

                        // A copy is inserted, so the source node stays under its own parent.
                        var newNodeCopy = newNode.Copy();
                        newNodeCopy.SetParentInternal(dictionary[extendedNode.name]);
                        dictionary[extendedNode.name].Insert(index, newNodeCopy);

                        indexNew = index + 1;
                    }
                }
        }

        public virtual void Add(TNode node)
        {
            // Null and already-contained nodes are ignored. The parent field is set directly,
            // without going through the Parent setter.
            if (node != null && !this.nodes.Contains(node))
            {
                nodes.Add(node);
                node.parent = this;
                node.OnChanged();
            }
        }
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
        /// A node that is not contained is ignored. A removed node loses its type entry and its
        /// declared base.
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
            set
            {
                // Unlike the Name setter, this never removes an existing type entry.
                _typeName = value;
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
                // For example, "Foo" gives ":Foo", and no type gives an empty string.
                return _typeName == null ? string.Empty : ":" + _typeName;
            }
        }
        public void SetNode(TName name, TNode node)
        {
            var child = nodes[name];
            child.referencingNodes = node;
        }

        public void SetAnnotation(string name, object value)
        {
            // The dictionary is created on first use, and a repeated key overwrites the earlier
            // value.
            if (annotations == null)
                annotations = new Dictionary<string, object>();

            annotations[name] = value;
        }

        public string SourceName
        {
            set
            {
                SetAnnotation("sourceName", value);
            }
        }
        public bool IsTaggedReference
        {
            set
            {
                SetAnnotation("isTaggedReference", value);
            }
        }

        public virtual void MergeWith(TNode node)
        {
            // The other node's type entry is used. When it has none, a value built from its
            // resolved base is used.
            SetNode(TypeName, node.nodes[TypeName] ?? new TValue(node.Base));

            nodes.MergeWith(node.nodes, this);
        }
        /// <summary>
        /// Children named in the other node come first, in its order, with the first occurrence of
        /// a name deciding. The rest follow in their current order. Example: other [b,a] and this
        /// [a,c,b] give keys b=0, a=1, c=3, so the order becomes b, a, c.
        /// </summary>
        public virtual void SortWith(TNode other)
        {
            int index = 0;
            var otherOrder = new Dictionary<TName, int>();
            foreach (var node in other.nodes)
                if (!otherOrder.ContainsKey(node.name))
                    otherOrder[node.name] = index++;

            // Numbering continues after the other node's positions, so unmatched children always
            // sort after matched ones.
            var order = new Dictionary<TNode, int>();
            foreach (var node in nodes)
                order[node] = index++;

            ReorderNodes(node => otherOrder.TryGetValue(node.name, out var position) ? position : order[node]);
        }
        public void Clear()
        {
            this.nodes.Clear();
        }

        internal void OnReferenceChanged(TNode oldReference, TNode newReference)
        {
            referenceChanged?.Invoke(oldReference, newReference);
        }


        void OnChildNameChanged(TNode child, TName previousName, TName newName)
        {
            // Guards against a rename reported by a node whose parent field points elsewhere.
            if (child.parent != this)
                throw new InvalidOperationException("Child with changing name wasn't a child!");

            if (nodes.Contains(child))
            {
                nodes.Rename(child, previousName, newName);
            }
        }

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
    }
}
