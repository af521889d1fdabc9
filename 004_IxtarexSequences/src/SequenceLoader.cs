/*
 * Builds a Sequence from an XML file. Load reads the file through the shared file manager and
 * turns each Block element into an instance of the class SequenceTypeDatabase gives for its type
 * attribute. It applies the remaining attributes through SetBlockValue and ConvertText and adds
 * the block to the sequence; only after every block does it read and add the Link elements. The
 * private helpers read macro data, flatten state-machine states into ordinary sequence blocks, and
 * initialise single blocks with errors logged rather than thrown.
 */
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Xml.Linq;
using System;
using Ixtarex.Sequences.Util;
using Ixtarex.Sequences.Blocks;
using Ixtarex.Sequences.Blocks.Internal;
using Ixtarex.Sequences.Internal;

namespace Ixtarex.Sequences
{
    public class SequenceLoader
    {
        /// <summary>
        /// Both constructors are private, so instances exist only inside this class; Load creates
        /// one per file, and its options have private setters.
        /// </summary>
        private SequenceLoader()
        { }

        private SequenceLoader(bool loadBlockSerialHints, bool loadLinkSerialHints=false, bool loadStyles=false, bool convertStateMachineToSequence=false, string path="")
        {
            LoadBlockSerialHints=loadBlockSerialHints;
            LoadLinkSerialHints=loadLinkSerialHints;
            LoadStyles = loadStyles;
            ConvertStateMachineToSequence = convertStateMachineToSequence;
            FilePath = path;
        }

        /// <summary>
        /// Shared by every load; Load opens each file through this ISequenceFileManager rather than
        /// calling the file system itself.
        /// </summary>
        private static ISequenceFileManager sequenceFileManager = new SequenceFileManager();

        public static ISequenceFileManager SequenceFileManager
        {
            get
            {
                return sequenceFileManager;
            }
        }

        public bool LoadBlockSerialHints
        {
            get;
            private set;
        }

        public bool LoadLinkSerialHints
        {
            get;
            private set;
        }

        public bool LoadStyles
        {
            get;
            private set;
        }

        public bool ConvertStateMachineToSequence
        {
            get;
            private set;
        }

        public string FilePath
        {
            get;
            private set;
        }
        

        public static string SEQUENCE_COMPONENT_TXT = System.IO.Path.Combine("Sequence", "Data", "TxtAssets", "Behaviour", "Sequences_Component.txt"); //name of the main sequence file form the sequence component creation flow.
        public static string STATE_MACHINE_LAYER_TXT = System.IO.Path.Combine("Sequence", "Data", "TxtAssets", "Behaviour", "State_Machines_Layer.txt");

        public static string SUB_STATE_MACHINE_GENERATED_SUFFIX = "_generated";

        /// <summary>
        /// Filled by Load: maps each block's id, or the empty string when it has none, to the block
        /// made for it; a repeated id keeps the later block.
        /// </summary>
        private Dictionary<string, Block> blockIds;
        private Sequence sequence;

        private List<ConstantBlock> constantBlocksList;

        private List<EventBlock> eventBlocksList;

        private List<StateBlock> addedNodesList;


        /// <summary>
        /// connectionName must parse as an integer or int.Parse throws, while an unparsable
        /// macroConnectionName falls back to 0, e.g. connectionName "2" with macroConnectionName
        /// "x" calls SetNewMacroizedBlocksConnectionIndex(2, 0).
        /// </summary>
        private static void LoadPublicConnectionsInMacro(MacroBlock macroBlock, List<XElement> publicConnections)
        {
            foreach (XElement connection in publicConnections)
            {
                int v;
                int connectionIndex = int.Parse(connection.AttributeValue("connectionName"));
                int.TryParse(connection.AttributeValue("macroConnectionName"), out v);
                macroBlock.SetNewMacroizedBlocksConnectionIndex(connectionIndex, v);
            }
        }

        /// <summary>
        /// Expects a MacroData element under the root, whose ConnectionToExpose children become
        /// publicConnections; the root's Link elements become linksInMacro.
        /// </summary>
        private void GetMacroElementsFromXML(XDocument document, out List<Block> blocksInMacro, out List<Link> linksInMacro, out List<XElement> publicConnections)
        {
            blocksInMacro = new List<Block>();

            XElement macroDataElement = document.Root.Element("MacroData");

            linksInMacro = new List<Link>();

            //Note you now need an "O" blocks in order to updload link... [UiP-100] Link Initializing fix making sure serial hint are set before adding the links to the sequence.
            foreach (XElement xmlLink in document.Root.Elements("Link"))
            {
                try
                {
					// Loaded without a sequence; any exception while reading one link is caught
					// and logged below, so that link is skipped and the loop goes on.
					Link link = new Link(null);
					link.LoadXML(xmlLink, null);
					// Adding a link with no source and target to the sequence can't work
					if (link.Source.ParentBlock == null || link.Target.ParentBlock == null)
					{
						continue;
					}

                    // Hints are dense in order of acceptance: of three Link elements where the
                    // second has an end outside any block, the others get 0 and 1.
                    link.SerialHint = linksInMacro.Count;
                    linksInMacro.Add(link);
                }

                catch (Exception exception) { DebugLogger.Log(exception.Message); }
            }

            /// We cannot attach macro before all the links are linked...
            /// if not we'll got connection updated before they have any links...

            publicConnections = new List<XElement>();
            foreach (XElement publicConnection in macroDataElement.Elements("ConnectionToExpose"))
                publicConnections.Add(publicConnection);
        }

        /// <summary>
        /// Yields the same options whatever the caller held: styles loaded, no state-machine
        /// conversion, block serial hints kept, link serial hints not.
        /// </summary>
        private static void ForceSequenceParametersBeforeLoad(out bool loadStyles, out bool convertStateMachineToSequence, out bool loadLinkSerialHints, out bool loadBlockSerialHints)
        {
            loadStyles = true;
            convertStateMachineToSequence = false;
            loadLinkSerialHints = false;
            loadBlockSerialHints = true;
        }

        /// <summary>
        /// Fills the sequence from its file: a Sequence element holding Block elements (type, id,
        /// and one attribute a property or connection value) and Link elements (id, source and
        /// target as "blockId.connectionName"). A file that isn't XML, a block type that no block
        /// class has, or a link to a missing block throws a SequenceException.
        /// </summary>
        public static void Load(Sequence sequence, string path)
        {
            // Block and link serial hints on, styles and state-machine conversion off; the path is
            // kept as FilePath.
            var loader = new SequenceLoader(true, true, false, false, path);
            XDocument document;
            try
            {
                // The using block closes the stream even when parsing fails; only XmlException is
                // wrapped, so other errors, such as a missing file, propagate unchanged.
                using (var stream = SequenceFileManager.OpenRead(path))
                    document = XDocument.Load(stream);
            }
            catch (System.Xml.XmlException e)
            {
                throw new SequenceException("Malformed sequence file " + path + ": " + e.Message, e);
            }
            loader.sequence = sequence;
            loader.blockIds = new Dictionary<string, Block>();
            sequence.DebugContext.Path = path;

            foreach (XElement blockElement in document.Root.Elements("Block"))
            {
                string typeName = blockElement.AttributeValue("type");
                Type type = SequenceTypeDatabase.GetBlockType(typeName);
                if (type == null)
                    throw new SequenceException(string.Format("Unknown block type {0} in {1}", typeName, path));
                // The true argument lets Activator use a non-public parameterless constructor;
                // attributes are applied after Init, so file values replace what Init set.
                Block block = (Block)Activator.CreateInstance(type, true);
                block.Init();
                block.Id = blockElement.AttributeValue("id");
                // Every attribute other than type and id names a member to set; an unknown name
                // makes SetBlockValue throw and aborts the whole load.
                foreach (XAttribute attribute in blockElement.Attributes())
                    if (attribute.Name != "type" && attribute.Name != "id")
                        SetBlockValue(block, attribute.Name.LocalName, attribute.Value);
                loader.blockIds[block.Id ?? string.Empty] = block;
                // Without keepSerialHints, AddBlock gives each block index blocks.Count, so blocks
                // keep file order.
                sequence.AddBlock(block);
            }

            // Each link is added with AddLink's default, which renumbers its serial hint to the
            // end of the link list.
            foreach (XElement linkElement in document.Root.Elements("Link"))
            {
                Link link = new Link(sequence);
                link.LoadXML(linkElement, sequence);
                sequence.AddLink(link);
            }
        }

        /// <summary>
        /// Sets a value that the file gives a block: a public property of that name, else a
        /// sequence property of that name, else the value of the connection of that name. Lists
        /// are written comma-separated.
        /// </summary>
        private static void SetBlockValue(Block block, string name, string text)
        {
            // Property lookup is public-only while the field lookup also sees non-public fields;
            // both ignore case, so attribute "speed" matches Speed.
            var flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.IgnoreCase;
            var property = block.GetType().GetProperty(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.IgnoreCase);
            // A writable plain property is set directly; a SequenceProperty-typed or read-only one
            // falls through to the sequence-property step.
            if (property != null && property.CanWrite && !typeof(SequenceProperty).IsAssignableFrom(property.PropertyType))
            {
                property.SetValue(block, ConvertText(text, property.PropertyType));
                return;
            }
            var field = block.GetType().GetField(name, flags);
            // A field of that name wins over the property; it must hold a SequenceProperty, whose
            // ValueType decides the conversion.
            var sequenceProperty = field?.GetValue(block) as SequenceProperty ?? property?.GetValue(block) as SequenceProperty;
            if (sequenceProperty != null)
            {
                sequenceProperty.Value = ConvertText(text, sequenceProperty.ValueType);
                return;
            }
            // Last resort: the first connection matching the name ignoring case gets the value,
            // converted to its DataType, or kept as text when it has none.
            foreach (var connection in block.Connections)
                if (string.Equals(connection.Name, name, StringComparison.OrdinalIgnoreCase))
                {
                    connection.Value = ConvertText(text, connection.DataType ?? typeof(string));
                    return;
                }
            throw new SequenceException(block, string.Format("Block {0} has no property {1}", block.Id, name));
        }

        private static object ConvertText(string text, Type type)
        {
            // Nullable targets convert to their underlying type, so int? and int both read "5" as
            // 5.
            type = Nullable.GetUnderlyingType(type) ?? type;
            // Comma-separated with empty entries dropped: "a,,b," gives [a, b]; spaces are kept.
            if (type == typeof(List<string>))
                return new List<string>(text.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
            if (type == typeof(object) || type == typeof(string))
                return text;
            // CustomField types are built by passing the raw text to their constructor; enum names
            // match ignoring case.
            if (typeof(CustomField).IsAssignableFrom(type))
                return Activator.CreateInstance(type, text);
            if (type.IsEnum)
                return Enum.Parse(type, text, true);
            // Everything else goes through Convert.ChangeType with the invariant culture, so "2.5"
            // reads as 2.5 on any machine; text that can't convert throws.
            return Convert.ChangeType(text, type, System.Globalization.CultureInfo.InvariantCulture);
        }

        private void CreateDefaultBlockStyle(Block block, bool setStateMachineLayer = true)
        {

        }

        private void CreateDefaultLinkStyle(Link link)
        {

        }

        /// <summary>
        /// Nested states of a state machine are converted first, recursively, then this state's
        /// animation blocks are wired and added, then its transition blocks.
        /// </summary>
        private void ConvertStateToSequence(Sequence sequence, StateBlock state, IScriptContext context, string parentState = "")
        {
            StateMachineBlock stateMachineBlock = state as StateMachineBlock;

            if (stateMachineBlock != null)
            {
                foreach (State node in stateMachineBlock.getNestedStates())
                {
                    StateBlock nestedState = node as StateBlock;
                    ConvertStateToSequence(sequence, nestedState, context, stateMachineBlock.SymbolicName + ".");
                }
            }

            // A single animation block is driven straight from the state's output transitions;
            // every block is initialised with the context before being added.
            if (state.animationBlocksList.Count == 1)
            {
                state.animationBlocksList[0].Input = state.outputTransitionsPropertyListByEvent;
                state.animationBlocksList[0].Init(context);
                sequence.AddBlock(state.animationBlocksList[0]);
            }
            else if (state.animationBlocksList.Count > 1)
            {
                // Several animations share a ParallelBlock: with three, it gets three TriggerReady
                // outputs, output i drives animation i, and the animations are added before the
                // parallel block.
                ParallelBlock parallelBlock = new ParallelBlock();
                parallelBlock.DisplayName = "ParallelAnimBlock";
                parallelBlock.Input = state.outputTransitionsPropertyListByEvent;
                for (int i = 0; i < state.animationBlocksList.Count; ++i)
                {
                    parallelBlock.OutputLinksList.Add(new SequenceProperty<TriggerReady>());
                    state.animationBlocksList[i].Input = parallelBlock.OutputLinksList[i];
                    state.animationBlocksList[i].Init(context);
                    sequence.AddBlock(state.animationBlocksList[i]);
                }
                parallelBlock.Init(context);
                sequence.AddBlock(parallelBlock);
            }

            foreach (Block transitionBlock in state.transitionBlocksList)
            {
                // Stays true when the condition value is a list holding no StateChangeEvent value,
                // an empty list included, or a non-list value; a null condition value sets it
                // false.
                bool hasOnlyEmptyConditions = true;
                if (transitionBlock.Condition.Value != null)
                {
                    List<SequenceProperty> conditions = transitionBlock.Condition.Value as List<SequenceProperty>;
                    if (conditions != null)
                        foreach (SequenceProperty condition in conditions)
                        {
                            StateChangeEvent c = condition.Value as StateChangeEvent;
                            if (c != null)
                                hasOnlyEmptyConditions = false;
                        }
                }
                else {
                    hasOnlyEmptyConditions = false;
                }

                if (hasOnlyEmptyConditions)
                {
                    // Such a transition falls back to the state's exit condition event, and the
                    // link on its Event connection is removed and disposed; that link must be a
                    // GetterLink or the cast throws.
                    transitionBlock.Condition.Value = state.exitConditionEvent;
                    if (transitionBlock.Event.Connection != null)
                    {
                        GetterLink getterLink = (GetterLink)transitionBlock.Event.Connection.Link;
                        transitionBlock.Event.Connection.RemoveLink(getterLink);
                        getterLink.Dispose();
                    }
                }
                transitionBlock.Init(context);
                sequence.AddBlock(transitionBlock);
            }
        }
        /// <summary>
        /// A TrackerBlock is only cast, not initialised; any other block is initialised with the
        /// script component, and any exception, a failed cast included, is logged with its stack
        /// trace and swallowed.
        /// </summary>
        private void InitBlock(Block block, XElement blockElement, IScriptContext context, IScriptComponent scriptComponent)
        {
            System.Type type = SequenceTypeDatabase.GetBlockType(blockElement.AttributeValue("type"));
            TrackerBlock tb = null;
            try
            {
                if (type == typeof(TrackerBlock)) {
                    tb = (TrackerBlock)block;
                } else {
                    block.Init(scriptComponent);
                }
            }
            catch(System.Exception Ex){
                DebugLogger.Log(Ex.StackTrace);
            }
        }
    }
}
