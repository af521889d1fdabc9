using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Sequences.Blocks;
using Ixtarex.Sequences.Internal;
using Ixtarex.Util;
using Ixtarex.Sequences.Blocks.Internal;

namespace Ixtarex.Sequences
{
    /// <summary>
    /// A sequence is the main object that makes sequences work.
    /// It holds a collection of blocks.
    /// </summary>
    public partial class Sequence
    {
        /// <summary>
        /// A SequenceContext holds all SequenceProperties which values may shared
        /// between blocks.
        /// For example, a GettersCollector gathers all variable
        /// getter blocks his inputs are connected to.
        /// </summary>
        internal SequenceContext Context {
            get;
            private set;
        }
        /// <summary>
        /// A SequenceDebugContext is a special type of SequenceContext.
        /// It has supplementary methods like
        /// - registering a SequenceValueChangedHandler to get notification
        /// when a SequenceProperty gets modified.
        /// - adding backup SequenceProperties (ie delegation of SequenceProperties)
        /// it is especially useful for Interface blocks.
        /// </summary>
        public SequenceDebugContext DebugContext {
            get;
            private set;
        }
        #region ISequenceContext implementation
        /// <summary>
        /// A Sequence can be initialized with an IScriptContext object.
        /// It gives a generic way to access the object to which the sequence is
        /// attached.
        /// For example, it gives a generic way to move the GameObject to which
        /// a MoveToPosition block is applied.
        /// </summary>
        /// <param name="context">Context.</param>
        public void Init (IScriptContext context)
        {
            //we are not using ISequenceContext interface...

            for (var i = 0; i < blocks.Count; ++i) {
                blocks [i]?.Init (context);
            }
        }

        /// <summary>
        /// When a sequence is stopped, it must be init first to get it to work correctly again.
        /// this allows to make a difference between a freshly loaded and initialized sequence (where we don't need to restart)
        /// and a stopped sequence (where it must be restarted).
        /// OnStop method is called exactly once per pair of Init/Stop.
        /// </summary>
        /// <param name="context">Context.</param>
        public void OnStop (IScriptContext context)
        {
            for (var i = 0; i < blocks.Count; ++i) {
                blocks [i]?.OnStop (context);
            }
        }
        #endregion

        //member events
        private BlockEventHandler blockAdded;
        private BlockEventHandler blockChanged;
        private BlockEventHandler preBlockRemoved;
        private BlockEventHandler blockRemoved;

        private LinkEventHandler linkAdded;
        private LinkEventHandler linkChanged;
        private LinkEventHandler preLinkRemoved;
        private LinkEventHandler linkRemoved;

        private EventHandler changed;

        //MACRO related

        private List<MacroBlock> macroBlocks;
        public List<MacroBlock> MacroBlocks {
            get {
                return macroBlocks;
            }
            private set {
                macroBlocks = value;
            }
        }

        private string defaultDomain;
        public string DefaultDomain {
            set {
                defaultDomain = value;
                UpdateDomainInMacroCategories (macroBlocks);
            }
        }

        /// <summary>
        /// Constructs a sequence from an xml file
        /// </summary>
        /// <param name="filePath">Xml file path.</param>
        public Sequence(string filePath) : this()
        {
            SequenceLoader.Load(this, filePath);
        }

        /// <summary>
        /// An empty sequence.
        /// </summary>
        public Sequence()
        {
            blocks = new List<Block>();
            eventBlocks = new List<Block>();
            links = new List<Link>();
            macroBlocks = new List<MacroBlock>();
            Context = new SequenceContext();
            DebugContext = new SequenceDebugContext();
        }

        private List<Link> links;

        /// <summary>
        /// The connections of the blocks added, and the blocks holding properties for others.
        /// </summary>
        private List<Connection> blocksConnections = new List<Connection>();

        private List<Block> sequencePropertyHolders = new List<Block>();

        /// <summary>
        /// The links leaving each connection.
        /// </summary>
        public ILookup<Connection, Link> OutLinks => links.Where(link => link != null).ToLookup(link => link.Source);

        /// <summary>
        /// The links that end at the link's source, which the macro now stands for.
        /// </summary>
        private void findLinksConnectedTo(Link link)
        {
            if (link == null)
                return;
            foreach (var other in links.Where(l => l != null && l != link && l.Target == link.Source).ToList())
                UpdateLinkIfNeeded(other);
        }

        /// <summary>
        /// Points the links ending at one connection to another.
        /// </summary>
        private void RedirectLinksConnectedTo(Connection from, Connection to)
        {
            foreach (var link in links.Where(l => l != null && l.Target == from).ToList())
                ChangeLink(link, link.Source, to);
        }

        /// <summary>
        /// Removes the links that a macro left with an end outside any block.
        /// </summary>
        private void RemoveDanglingMacroLinks()
        {
            foreach (var link in links.Where(l => l != null && l.IsMacroized && (l.Source?.ParentBlock == null || l.Target?.ParentBlock == null)).ToList())
                RemoveLink(link);
        }

        private void UpdateDomainInMacroCategories(List<MacroBlock> macros)
        {
            foreach (var macro in macros ?? new List<MacroBlock>())
                macro.Sequence.DefaultDomain = defaultDomain;
        }

        public static System.Object GameInterface;

        public Block BlockToResize;

        private List<Block> blocks;

        private List<Block> eventBlocks;

        /// <summary>
        /// Dispose the specified sequence.
        /// Add a ref count for the static SequenceContext so the the currently destroyed sequence context isn't destroyed with it
        /// </summary>
        public void Dispose ()
        {
            SequenceContext context = Context;

            if (context != null)
                context.AddRef ();
        }

        /// <summary>
        /// Call OnStart on all blocks that need to execute their start function
        /// once the sequence starts running
        /// </summary>
        public void OnStart ()
        {
            for (int i = 0; i < blocks.Count; ++i) {
                blocks [i]?.OnStart ();
            }
        }

        /// <summary>
        /// Gives access to the EventBlocks present in the sequence.
        /// </summary>
        /// <value>The entry points.</value>
        public IEnumerable<Block> EntryPoints {
            get {
                return eventBlocks;
            }
        }

        /// <summary>
        /// Adds a block to this sequence
        /// </summary>
        /// <param name="block">Block.</param>
        public void AddBlock (Block block, bool keepSerialHints = false)
        {
            if (!blocks.Contains (block)) {
                if (block.SerialHint == -1)
                    block.SerialHint = blocks.Count;
                else if (!keepSerialHints)
                    block.SerialHint = blocks.Count;

                while (blocks.Count <= block.SerialHint) {
                    blocks.Add (null);
                }
                blocks [block.SerialHint] = block;

                block.SequenceParent = this;
                block.SpritePropertyGetterDecomission();

                // check if we need to add a collector block:
                foreach (SequenceProperty property in block.Properties) {
                    if (property.Connection == null)
                        continue;
                    Link link = property.Connection.LinksList [0];
                    if (link == null)
                        continue;
                    Connection source = link.Source;
                    if (block.Category == BlockCategory.GetVariable) {
                        if (source.ParentBlock.Category == BlockCategory.Collector) {
                            Ixtarex.Sequences.Blocks.Internal.GettingBlock getter = block as Ixtarex.Sequences.Blocks.Internal.GettingBlock;

                            string name = "";
                            if (getter != null) {
                                name = getter.variableName;
                            } else {
                                name = block.DisplayName;
                            }
                            CollectorBlock collector = source.ParentBlock as CollectorBlock;
                            if (property.CanConnectVariable (name, property.GetType ())) {
                                GetterLink getterLink = new GetterLink (source, property.Connection);
                                property.Connection.SetLink (getterLink);
                                getterLink.SequenceParent = this;
                                //We need to connect the connection in the sequence arrays
                                getterLink.Initialize ();
                                getterLink.SerialHint = links.Count;
                                links.Add (getterLink);

                                RedirectLinksConnectedTo (collector.GetVariablePort.Connection, property.Connection);
                                sequencePropertyHolders.Add (collector);
                                OnBlockAdded(block);
                            }
                        }
                    }

                }
                blockAdded?.Invoke (this, new BlockEventArgs (block));
                OnBlockAdded(block);
                // Connect the block to all its Connections
                blocksConnections.AddRange(block.GetConnections());
                block.Changed += block_Changed;
                OnChanged();
            } else {
#if DEBUG
				throw new Exception ("The block has already been added to the sequence.");
#endif
            }
        }

        /// <summary>
        /// Removes a block from this sequence
        /// </summary>
        /// <param name="block">Block.</param>
        public void RemoveBlock (Block block)
        {
            if (blocks.Contains (block)) {
                preBlockRemoved?.Invoke (this, new BlockEventArgs (block));
                OnPreBlockRemoved(block);

                block.Changed -= block_Changed;
                blocks [block.SerialHint] = null;

                block.Dispose ();
                block.SequenceParent = null;

                while (blocks.Count > 0 && blocks [blocks.Count - 1] == null) {
                    blocks.RemoveAt (blocks.Count - 1);
                }

                blockRemoved?.Invoke (this, new BlockEventArgs (block));
                OnBlockRemoved(block);
                // sends Changed event.
                OnChanged();
            } else {
#if DEBUG
				throw new Exception ("The block doesn't belong to the sequence.");
#endif
            }
        }

        /// <summary>
        /// Gives access to the blocks contained in the sequence.
        /// </summary>
        /// <value>The blocks.</value>
        public IEnumerable<Block> Blocks {
            get {
                return blocks;
            }
        }

        /// <summary>
        /// Adds a link to the sequence
        /// </summary>
        /// <param name="link">Link.</param>
        public void AddLink (Link link, bool keepSerialHints = false)
        {
            if (!links.Contains (link)) {
                if (link.SerialHint == -1)
                    link.SerialHint = links.Count;
                else if (!keepSerialHints)
                    link.SerialHint = links.Count;

                while (links.Count <= link.SerialHint) {
                    links.Add (null);
                }
                links [link.SerialHint] = link;

                link.SequenceParent = this;
                // makes the connections point to each other, and add to their categories.
                link.Initialize ();
                linkAdded?.Invoke (this, new LinkEventArgs (link));
                OnLinkAdded(link);
                // finally, we connect the link to it's blocks/connections.
                link.Changed += link_Changed;
                // sends Changed event.
                OnChanged();
            } else {
#if DEBUG
				throw new Exception ("The block has already been added to the sequence.");
#endif
            }
        }

        /// <summary>
        /// Removes a link from this sequence
        /// </summary>
        /// <param name="link">Link.</param>
        public void RemoveLink (Link link)
        {
            if (links.Contains (link)) {
                // first disconnect the link and it's connections.
                link.Changed -= link_Changed;
                preLinkRemoved?.Invoke (this, new LinkEventArgs (link));
                OnPreLinkRemoved(link);
                // remove the link from the array and Dispose() it.
                links [link.SerialHint] = null;
                link.Dispose ();
                link.SequenceParent = null;

                linkRemoved?.Invoke(this, new LinkEventArgs(link));
                OnLinkRemoved(link);
                // sends Changed event.
                OnChanged();

                // remove from the sequence array.
                while (links.Count > 0 && links [links.Count - 1] == null) {
                    links.RemoveAt (links.Count - 1);
                }
            } else {
#if DEBUG
				throw new Exception ("The link doesn't belong to the sequence.");
#endif
            }
        }

        /// <summary>
        /// Changes the link source and/or target connections.
        /// Changing the link source and/or target connections
        /// consists of removing then adding the link sequentially...
        /// </summary>
        /// <remarks>Changing the link source and/or target connections
        /// consists of removing then adding the link sequentially...
        /// Not effective, but largely enough to get the job done.
        /// If we really want to do better, we need to internally
        /// disconnect the link and reconnect it...</remarks>
        /// <param name="link">Link.</param>
        /// <param name="source">Source.</param>
        /// <param name="target">Target.</param>
        public void ChangeLink (Link link, Connection source, Connection target)
        {
            this.RemoveLink (link);

            link.Source = source;
            link.Target = target;

            this.AddLink (link);
        }

        /// <summary>
        /// Update the ordering of event blocks to reflect any
        /// changes in their Priority property value.
        /// </summary>
        /// <remarks>see DD247</remarks>
        public void SortEventBlocks ()
        {
            eventBlocks.Sort ();
        }

        //See DD99
        public void PopulateFromMacroBlock (MacroBlock macroBlock)
        {
            //Link Initializing : First but before, resolve the SerializationHint problem
            //for linked network blocks...
            string tmpPath = this.DebugContext.Path;
            this.DebugContext.Path = String.Empty; // This cannot be null or it will break the rest.

            foreach (EventBlock block in macroBlock.MacroizedBlocks.OfType<EventBlock> ()) {
                foreach (Link link in block.Outputs.Links) {
                    link.SerialHint = -1;
                    if (!this.links.Contains (link)) {
                        link.IsMacroized = true;
                        this.AddLink (link);
                    }
                }
            }

            this.DebugContext.Path = tmpPath;

            //[UiP-100] Special regard for internal blocks...
            foreach (Block block in macroBlock.MacroizedBlocks) {
                bool internalParsing = (!(block is EventBlock));

                foreach (SequenceProperty p in block.Properties) {
                    bool check = internalParsing ? (p.Connection != null) : (p.Connection != null && p.Connection.Value == null);
                    if (check) {
                        foreach (Link link in p.Connection.Links) {
                            link.SerialHint = -1;
                            if (!this.links.Contains (link)) {
                                link.IsMacroized = true;
                                this.AddLink (link);
                            }

                            if (block.Macroizable == Block.BlockMacroizableType.Variable && !link.IsEventLink)
                                macroBlock.UpdatePropertyName (p, link, link.Source.ParentBlock.DisplayName);
                        }
                    }
                }
            }
        }


        public void UpdateLinksConnectedToMacro (Block macro)
        {
            findLinksConnectedTo (macro.Inputs.LinksList [0]);
        }


		public void UpdateLinkIfNeeded(Link link)
		{
			if(link.Source.ParentBlock.OwnerMacro != null)
				UpdateLinkEndPoint (link, LinkEndPoint.Source, (Connection connection)=> {return connection.ParentBlock.OwnerMacro.MacroizedConnection(connection);});
			
			if(link.Target.ParentBlock.OwnerMacro != null)
				UpdateLinkEndPoint (link, LinkEndPoint.Target, (Connection connection)=> {return connection.ParentBlock.OwnerMacro.MacroizedConnection(connection);});
			
			RemoveDanglingMacroLinks();
		}

		private enum LinkEndPoint
		{
			Source,
			Target
		}

		private void UpdateLinkEndPoint(Link link, LinkEndPoint linkEndPoint, Func<Connection, Connection> MatchingFunction)
		{
			Connection originalConnection = linkEndPoint == LinkEndPoint.Source ? link.Source : link.Target;
			if(originalConnection.MacroConnection == null)
			{
				var matchingConnection = MatchingFunction(originalConnection);
				if(matchingConnection != null)
					ChangeLink (link,
						linkEndPoint == LinkEndPoint.Source ? matchingConnection : link.Source,
						linkEndPoint == LinkEndPoint.Target ? matchingConnection : link.Target);
			}
		}



        private void link_Changed (object sender, EventArgs e)
        {
            linkChanged?.Invoke (this, new LinkEventArgs ((Link)sender));
            OnLinkChanged((Link)sender);
            changed?.Invoke(this, e);
        }

        private void block_Changed (object sender, EventArgs e)
        {
            blockChanged?.Invoke (this, new BlockEventArgs ((Block)sender));
            OnBlockChanged((Block)sender);
        }

        public event BlockEventHandler BlockAdded {
            add {
                blockAdded += value;
            }
            remove {
                blockAdded -= value;
            }
        }

        public event BlockEventHandler BlockChanged {
            add {
                blockChanged += value;
            }
            remove {
                blockChanged -= value;
            }
        }

        public event BlockEventHandler PreBlockRemoved {
            add {
                preBlockRemoved += value;
            }
            remove {
                preBlockRemoved -= value;
            }
        }
        public event BlockEventHandler BlockRemoved {
            add {
                blockRemoved += value;
            }
            remove {
                blockRemoved -= value;
            }
        }
        public event LinkEventHandler LinkAdded {
            add {
                linkAdded += value;
            }
            remove {
                linkAdded -= value;
            }
        }
        public event LinkEventHandler LinkChanged {
            add {
                linkChanged += value;
            }
            remove {
                linkChanged -= value;
            }
        }
        public event LinkEventHandler PreLinkRemoved {
            add {
                preLinkRemoved += value;
            }
            remove {
                preLinkRemoved -= value;
            }
        }
        public event LinkEventHandler LinkRemoved {
            add {
                linkRemoved += value;
            }
            remove {
                linkRemoved -= value;
            }
        }
        public event EventHandler Changed {
            add {
                changed += value;
            }
            remove {
                changed -= value;
            }
        }

        protected void OnBlockAdded (Block block)
        {
            // Event blocks are the sequence's entry points.
            if (block is EventBlock && !eventBlocks.Contains (block))
                eventBlocks.Add (block);
        }

        protected void OnBlockChanged (Block block)
        {

        }

        protected void OnPreBlockRemoved (Block block)
        {

        }

        protected void OnBlockRemoved (Block block)
        {
            eventBlocks.Remove (block);
        }
        protected void OnLinkAdded (Link link)
        {

        }
        protected void OnLinkChanged (Link link)
        {

        }
        protected void OnPreLinkRemoved (Link link)
        {

        }
        protected void OnLinkRemoved (Link link)
        {

        }
        protected void OnChanged ()
        {
            changed?.Invoke(this, EventArgs.Empty);
        }

        public IEnumerable<Link> Links {
            get {
                return links;
            }
        }
    }
}
