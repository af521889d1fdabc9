using System;
using System.Runtime.CompilerServices;

namespace Ixtarex.Sequences
{
    /// <summary>
    /// Data about a block changed event
    /// </summary>
    public class BlockEventArgs : EventArgs
    {
        /// <summary>
        /// Creates a new instance of block event data.
        /// </summary>
        /// <param name="block">The block where the event happened.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public BlockEventArgs(Block block)
        {
            // Block and the other event data below are read-only after construction.
            Block = block;
        }

        /// <summary>
        /// Gets the block where the event happened.
        /// </summary>
        public Block Block { [MethodImpl(MethodImplOptions.NoInlining)] private set; [MethodImpl(MethodImplOptions.NoInlining)] get; }
    }

    /// <summary>
    /// Data about a link added/removed event
    /// </summary>
    public class LinkEventArgs : EventArgs
    {
        /// <summary>
        /// Creates a new instance of link event data.
        /// </summary>
        /// <param name="link">The link where the event happened.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public LinkEventArgs(Link link)
        {
            Link = link;
        }

        /// <summary>
        /// Gets the link where the event happened.
        /// </summary>
        public Link Link { [MethodImpl(MethodImplOptions.NoInlining)] private set; [MethodImpl(MethodImplOptions.NoInlining)] get; }
    }

    /// <summary>
    /// Data about a connection added/removed event
    /// </summary>
    public class ConnectionEventArgs : EventArgs
    {
        /// <summary>
        /// Creates a new instance of connection event data.
        /// </summary>
        /// <param name="connection">The connection where the event happened.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ConnectionEventArgs(Connection connection)
        {
            // The connection that was added to or removed from its block.
            Connection = connection;
        }

        /// <summary>
        /// Gets the connection where the event happened.
        /// </summary>
        public Connection Connection { [MethodImpl(MethodImplOptions.NoInlining)] private set; [MethodImpl(MethodImplOptions.NoInlining)] get; }
    }

    /// <summary>
    /// Data about an instance and the related event
    /// </summary>
    public class InstanceEventArgs : EventArgs
    {
        /// <summary>
        /// Creates a new instance of instance event data.
        /// </summary>
        /// <param name="instanceName">Name the instance.</param>
        /// <param name="blockId">The id of the block where the event happened.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public InstanceEventArgs(string instanceName, string blockId)
        {
            // When raised from OnBreak, BlockId is the block that holds the breakpoint.
            this.InstanceName = instanceName;
            this.BlockId = blockId;
        }

        /// <summary>
        /// Gets the name of the instance.
        /// </summary>
        public string InstanceName { [MethodImpl(MethodImplOptions.NoInlining)] private set; [MethodImpl(MethodImplOptions.NoInlining)] get; }

        /// <summary>
        /// Gets the block id of the instance.
        /// </summary>
        public string BlockId { [MethodImpl(MethodImplOptions.NoInlining)] private set; [MethodImpl(MethodImplOptions.NoInlining)] get; }
    }

    /// <summary>
    /// Data about a link being used
    /// </summary>
    public class LinkUsedEventArg : EventArgs
    {
        /// <summary>
        /// Carries the link's Id rather than the Link itself, together with the context that used
        /// or left it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public LinkUsedEventArg(string linkId, IScriptContext context)
        {
            this.LinkId = linkId;
            this.Context = context;
        }

        public string LinkId { [MethodImpl(MethodImplOptions.NoInlining)] private set; [MethodImpl(MethodImplOptions.NoInlining)] get; }
        public IScriptContext Context { [MethodImpl(MethodImplOptions.NoInlining)] private set; [MethodImpl(MethodImplOptions.NoInlining)] get; }
    }

    /// <summary>
    /// Data about the new and old values of a property
    /// </summary>
    public class PropertyChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Distinct from System.ComponentModel.PropertyChangedEventArgs and carries no property
        /// name. Qualify the type when both namespaces are imported.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public PropertyChangedEventArgs(string propertyName) : this(null, null)
        {
            PropertyName = propertyName;
        }

        public PropertyChangedEventArgs(string propertyName, object oldValue, object newValue) : this(oldValue, newValue)
        {
            PropertyName = propertyName;
        }

        public string PropertyName { get; private set; }

        public PropertyChangedEventArgs(object oldValue, object newValue)
        {
            this.OldValue = oldValue;
            this.NewValue = newValue;
        }
        /// <summary>
        /// Either value may be null. Nothing here requires OldValue and NewValue to differ.
        /// </summary>
        public object OldValue { [MethodImpl(MethodImplOptions.NoInlining)] private set; [MethodImpl(MethodImplOptions.NoInlining)] get; }
        public object NewValue { [MethodImpl(MethodImplOptions.NoInlining)] private set; [MethodImpl(MethodImplOptions.NoInlining)] get; }
    }
}
