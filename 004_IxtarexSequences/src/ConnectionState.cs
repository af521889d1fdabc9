using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Ixtarex.Sequences
{
    /// <summary>
    /// Represents a single connection of a SequenceBlock.
    /// A block can have multiple connections, each one 
    /// has a different meaning. 
    /// There are several types of connections, input
    /// (transition to next block in execution order), 
    /// output (where to go next) and expression.
    /// </summary>
    public partial class Connection
    {
        private bool isPublic;
        private EventHandler connectionChanged;
        private EventHandler linkAdded;
        private EventHandler linkRemoved;
        private Type dataType;
        /// <summary>
        /// The list is created in the constructor and is never null. LinksList hands out this same
        /// instance.
        /// </summary>
        private List<Link> links;

        /// <summary>
        /// Creates a new connection instance, belonging to the given block
        /// </summary>
        /// <param name="name">Name of the connection</param>
        /// <param name="block">Block owning the connection</param>
        /// <param name="type">Connection type</param>
        /// <param name="dataType">For data connections, determines the type of the data transfered</param>
        /// <param name="optional">Indicates if the connection can be empty</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Connection(string name, Block block, ConnectionType type, Type dataType = null, bool optional = false)
        {
            // Event connections may pass a null dataType. Data connections must supply one.
            Name = name;
            Type = type;

            if(type == ConnectionType.Data)
            {
                if(dataType == null)
                {
                    // Validation runs before Block and the link list are assigned. The exception
                    // still carries the block that owns the connection.
                    throw new SequenceException(block, string.Format("Null type for data connection {0}\n", name));
                }
            }

            DataType = dataType;
            IsOptional = optional;
            this.Block = block;
            links = new List<Link>();
        }

        /// <summary>
        /// Sets the name of the connection
        /// </summary>
        public string Name { [MethodImpl(MethodImplOptions.NoInlining)] set; [MethodImpl(MethodImplOptions.NoInlining)] get; }

        /// <summary>
        /// The type of the connection
        /// </summary>
        public ConnectionType Type { [MethodImpl(MethodImplOptions.NoInlining)] private set; [MethodImpl(MethodImplOptions.NoInlining)] get; }

        /// <summary>
        /// Indicates if the parent block is enabled
        /// </summary>
        public bool Enabled { [MethodImpl(MethodImplOptions.NoInlining)] get { return Block.Enabled; } }

        /// <summary>
        /// Indicates if the connection is data or event out
        /// </summary>
        public bool IsOutput { [MethodImpl(MethodImplOptions.NoInlining)] get { return Type == ConnectionType.Data || Type == ConnectionType.EventOut; } }

        /// <summary>
        /// Indicates if the connection is data or event in
        /// </summary>
        public bool IsInput { [MethodImpl(MethodImplOptions.NoInlining)] get { return (Type == ConnectionType.Data && !IsPublic) || Type == ConnectionType.EventIn; } }

        /// <summary>
        /// Indicates if the connection is data in or out (not event)
        /// </summary>
        public bool IsData { [MethodImpl(MethodImplOptions.NoInlining)] get { return Type == ConnectionType.Data; } }

        /// <summary>
        /// Event fired when connection value or state changes
        /// </summary>
        public event EventHandler Changed
        {
            // Handlers added to a non-data connection are dropped without error, so Changed never
            // fires for event connections.
            [MethodImpl(MethodImplOptions.NoInlining)] add
            {
                if (IsData)
                {
                    connectionChanged += value;
                }
            }
            [MethodImpl(MethodImplOptions.NoInlining)] remove
            {
                if (IsData)
                {
                    connectionChanged -= value;
                }
            }
        }

        /// <summary>
        /// Fires the Changed event
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void OnChanged()
        {
            if (connectionChanged != null)
            {
                // Handlers run while a lock is held on the current delegate instance.
                lock (this.connectionChanged)
                {
                    connectionChanged(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Adds a new link to the list of links of the connection
        /// </summary>
        /// <param name="link">Link to add</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddLink(Link link)
        {
            // Adding a link that is already present is ignored and raises no LinkAdded.
            if (!links.Contains(link))
            {
                links.Add(link);
                OnLinkAdded();
            }
        }

        /// <summary>
        /// Removes the given link from the connection
        /// </summary>
        /// <param name="link">Link to remove</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RemoveLink(Link link)
        {
            // LinkRemoved is raised even when the link was not in the list.
            links.Remove(link);
            OnLinkRemoved();
        }

        /// <summary>
        /// Sets the value of a property in a script context for a connection.
        /// </summary>
        /// <param name="value">The value to set.</param>
        /// <param name="context">The script context.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetValue(object value, IScriptContext context)
        {
            // Only a Data connection with a backing property routes through Data.Set and raises
            // Changed. Any other connection writes straight into the context under its Name and
            // raises nothing.
            Data d = this as Data;

            if (d != null && d.property != null)
            {
                d.Set(context, value);
                OnChanged();
            }
            else
            {
                context.SetValue(Name, value);
            }
        }

        /// <summary>
        /// Indicates if there is at least one link attached to this connection
        /// </summary>
        public bool Connected { [MethodImpl(MethodImplOptions.NoInlining)] get { return links.Count > 0; } }

        /// <summary>
        /// Indicates if a data connection should not be empty when saving files
        /// </summary>
        public bool IsOptional { [MethodImpl(MethodImplOptions.NoInlining)] private set; [MethodImpl(MethodImplOptions.NoInlining)] get; }

        /// <summary>
        /// Indicates if a data connection should be editable by the user in editor
        /// </summary>
        public bool IsPublic { [MethodImpl(MethodImplOptions.NoInlining)] set { isPublic = value; } [MethodImpl(MethodImplOptions.NoInlining)] get { return isPublic; } }

        /// <summary>
        /// Iterator for the list of links of this connection
        /// </summary>
        public IEnumerable<Link> Links { [MethodImpl(MethodImplOptions.NoInlining)] get { return links; } }

        /// <summary>
        /// The same mutable list that Links exposes. Adding to it directly skips AddLink's
        /// duplicate check and its LinkAdded event.
        /// </summary>
        public List<Link> LinksList { [MethodImpl(MethodImplOptions.NoInlining)] get { return links; } }

        /// <summary>
        /// Event is fired when a new link is added to the connection
        /// </summary>
        public event EventHandler LinkAdded
        {
            [MethodImpl(MethodImplOptions.NoInlining)] add { this.linkAdded += value; }
            [MethodImpl(MethodImplOptions.NoInlining)] remove { this.linkAdded -= value; }
        }

        /// <summary>
        /// Event fired when a link is removed from the connection
        /// </summary>
        public event EventHandler LinkRemoved
        {
            [MethodImpl(MethodImplOptions.NoInlining)] add { this.linkRemoved += value; }
            [MethodImpl(MethodImplOptions.NoInlining)] remove { this.linkRemoved -= value; }
        }

        /// <summary>
        /// Sets the type of the data this connection holds.
        /// </summary>
        public Type DataType { [MethodImpl(MethodImplOptions.NoInlining)] set { this.dataType = value; } get { return this.dataType; } }

        /// <summary>
        /// Gets the parent block of this connection
        /// </summary>
        void OnLinkAdded()
        {
            linkAdded?.Invoke(this, EventArgs.Empty);
        }

        void OnLinkRemoved()
        {
            linkRemoved?.Invoke(this, EventArgs.Empty);
        }

        public Block Block { [MethodImpl(MethodImplOptions.NoInlining)] private set; [MethodImpl(MethodImplOptions.NoInlining)] get; }

        /// <summary>
        /// The block the connection belongs to.
        /// </summary>
        public Block ParentBlock => Block;

        public Block Parent => Block;

        /// <summary>
        /// The value the connection carries; a data connection's value, or a flow's payload.
        /// </summary>
        public object Value { get; set; }

        public object DefaultValue { get; set; }

        public Type PropertyType => dataType;

        public string TypeName => dataType == null ? "Trigger" : dataType.Name;

        public string Category { get; set; }

        public bool IsFlow { get; protected set; }

        public bool IsDynamic { get; protected set; }

        /// <summary>
        /// The connection of the macro that stands for this one outside it.
        /// </summary>
        public Connection MacroConnection { get; set; }

        /// <summary>
        /// The first link, and the connection at its other end.
        /// </summary>
        public Link Link => links.Count > 0 ? links[0] : null;

        public Connection Target => Link == null ? null : Link.Source == this ? Link.Target : Link.Source;

        /// <summary>
        /// Makes the link the only one of the connection.
        /// </summary>
        public void SetLink(Link link)
        {
            foreach (var old in links.ToList())
                RemoveLink(old);
            AddLink(link);
        }

        /// <summary>
        /// The value as T: the connection's own (set in the sequence file), else what the linked
        /// data connection gives: a value block's value, which the context holds under the block's
        /// name, or the value the running flow was given for that connection, or the connection's
        /// own value.
        /// </summary>
        public T GetValue<T>(IScriptContext context)
        {
            var source = IsData ? Target : null;
            var value = Value;
            if (value == null && source != null && context != null)
                value = source.ParentBlock is ValueBlock ? (source.ParentBlock.Name == null ? null : context.GetVariable(source.ParentBlock.Name)) : context.GetVariable(source.Name, VariableContext.Fiber);
            if (value == null && source != null)
                value = source.Value;
            if (value == null)
                return default(T);
            if (value is T)
                return (T)value;
            var type = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            return (T)Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
