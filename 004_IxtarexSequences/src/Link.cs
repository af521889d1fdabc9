using System;

using System.Runtime.CompilerServices;


namespace Ixtarex.Sequences
{
    /// <summary>
    /// Implements a link with two connections, or more accurately, two Guid's for the connections.
    /// </summary>
    public class Link
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Link(Connection source, Connection target)
        {
            Source = source;
            Target = target;
        }

        /// <summary>
        /// A link of the sequence, its ends set when it is loaded.
        /// </summary>
        public Link(Sequence sequence) : this(null, null)
        {
            SequenceParent = sequence;
        }

        /// <summary>
        /// The link's place in its sequence's link list; -1 until it is added.
        /// </summary>
        public int SerialHint { get; set; } = -1;

        public Sequence SequenceParent { get; set; }

        public string Id
        {
            get
            {
                return guid;
            }
            set
            {
                guid = value;
            }
        }

        public bool IsMacroized { get; set; }

        /// <summary>
        /// True for a link that carries the flow rather than a value.
        /// </summary>
        public bool IsEventLink => Source != null && !Source.IsData;

        /// <summary>
        /// Makes both ends point at the link.
        /// </summary>
        public void Initialize()
        {
            Source?.AddLink(this);
            Target?.AddLink(this);
        }

        public void Dispose()
        {
            Source?.RemoveLink(this);
            Target?.RemoveLink(this);
        }

        /// <summary>
        /// Reads the link from its element: its id, and its ends as "blockId.connectionName" in the
        /// source and target attributes, found among the blocks of the sequence.
        /// </summary>
        public void LoadXML(System.Xml.Linq.XElement element, Sequence sequence)
        {
            sequence = sequence ?? SequenceParent;
            Id = (string)element.Attribute("id");
            Source = FindConnection(sequence, (string)element.Attribute("source"));
            Target = FindConnection(sequence, (string)element.Attribute("target"));
            if (Source == null || Target == null)
                throw new SequenceException(null, string.Format("Link {0} names a missing connection", Id));
        }

        static Connection FindConnection(Sequence sequence, string end)
        {
            var dot = end == null ? -1 : end.LastIndexOf('.');
            if (sequence == null || dot < 0)
                return null;
            var blockId = end.Substring(0, dot);
            var name = end.Substring(dot + 1);
            foreach (var block in sequence.Blocks)
                if (block != null && block.Id == blockId)
                    foreach (var connection in block.Connections)
                        if (connection.Name == name)
                            return connection;
            return null;
        }

        #region Events

        private EventHandler changed = null;

        #endregion Events

        #region Fields

        private string guid;
        private Connection source;
        private Connection target;
        private int priority = 0;
        private string text;

        public Connection Source {
            get
            {
                return source;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {
                source = value;
            }
        }

        public Connection Target {
            get
            {
                return target;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {
                target = value;
            }
        }

        #endregion Properties

        /// <summary>
        /// Raises Changed on every assignment, even when the value is the same. Text behaves the
        /// same way.
        /// </summary>
        public int Priority { [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                priority = value;
                OnChanged();
            }
        }

        #region Methods

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void OnChanged()
        {
            // The handler is copied to a local first, so an unsubscribe between the null check and
            // the call cannot leave a null delegate to invoke.
            EventHandler temp = changed;
            if (temp != null)
            {
                temp(this, EventArgs.Empty);
            }
        }

        public string Text { [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                text = value;
                OnChanged();
            }
        }

        public event EventHandler Changed {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add {
                changed += value;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            remove {
                changed -= value;
            }
        }

        public SerialHints SerialHints {
            get
            {
                // Input and MacroInput sources both yield "OE". Any other source type yields hints
                // built from an empty string.
                string args = "";

                if (Source.Type == ConnectionType.Input)
                {
                    args = "OE"; // No Out blocks for Event from Input
                }
                else if (Source.Type == ConnectionType.MacroInput)
                {
                    args = "OE"; // Out blocks for Event from Input
                }

                return new SerialHints(args);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                serialHints = value;
            }
        }

        #endregion Methods

        private SerialHints serialHints;

        public string VariableName { [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // connection: Step1.trigger:23
                // connection: Execute_Script1.true:30
                // connection: Set_Variable1.result:31

                if (Source.Name == "trigger")
                {
                    // Trigger names use the source block's Id, and the other forms use the target
                    // block's Id. A source named trigger on block 23 gives "_TRIGGER_23". A "true"
                    // link into block 30 gives "_Boolean_30", the same name a "false" link into
                    // that block gets.
                    return "_TRIGGER_" + Source.Parent.Id;
                }

                if (Source.Name == "true" || Source.Name == "false")
                {
                    return "_Boolean_" + Target.Parent.Id;
                }

                // For example, a source whose TypeName is Float linked into block 31 gives
                // "_Float_31".
                return "_" + Source.TypeName + "_" + Target.Parent.Id;
            }
        }
    }
}
