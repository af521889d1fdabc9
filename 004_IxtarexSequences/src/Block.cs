/*
 * Base type for sequence blocks. It keeps a block's connections, named properties, text, name and
 * id, and raises Changed through OnChanged. The connection list and the property dictionary are
 * created by their accessors on first read, so reads through those accessors never return null.
 * Derived blocks build their connections in Init or in their constructor and register them with
 * AddConnection, which skips duplicates and also records flow inputs in inConnections. AddOutputs
 * reuses outputs that already exist by name, and Dispose removes every link from every connection.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Sequences.Blocks;
using Ixtarex.Util;

namespace Ixtarex.Sequences
{
	public abstract class Block
	{
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public Block()
		{
		}

		/// <summary>
		/// Description of one block property for a block type; lists of these are cached per type
		/// in staticPropertiesCache.
		/// </summary>
		private class PropertyTypeInfo
		{
			private FieldOrPropertyInfo property;

			private string propertyName;

			private string propertyDesc;

			private Type propertyType;

			private int propertyOrder;

			private bool serializable;

			private bool hideInPropertyGrid;

			public FieldOrPropertyInfo Property
			{
				[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
				set
				{
				}
			}
			public string PropertyName
			{
				[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
				set
				{
				}
			}
			public string PropertyDesc
			{
				[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
				set
				{
				}
			}
			public Type PropertyType
			{
				[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
				set
				{
				}
			}
			public int PropertyOrder
			{
				[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
				set
				{
				}
			}
			public bool Serializable
			{
				[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
				set
				{
				}
			}
			public bool HideInPropertyGrid
			{
				[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
				set
				{
				}
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			public PropertyTypeInfo()
			{
			}
		}

		private string text;

		/// <summary>
		/// Static, so one list per block type is shared by every instance of that type; the
		/// concurrent dictionary lets several threads read and add entries.
		/// </summary>
		private static ConcurrentDictionary<Type, System.Collections.Generic.List<PropertyTypeInfo>> staticPropertiesCache;

		/// <summary>
		/// Stays null until ConnectionsList first creates it, so read it through that property.
		/// </summary>
		private List<Connection> connections;

		/// <summary>
		/// Shared by Properties and PropertiesByName, whichever is read first creates it; one gives
		/// the values and the other the dictionary itself, so both show the same entries.
		/// </summary>
		private Dictionary<string, SequenceProperty> properties;

		private SerialHints serialHints;

		/// <summary>
		/// Backing delegate of the Changed event, invoked by OnChanged.
		/// </summary>
		private EventHandler changedHandler;

		private EventHandler<ConnectionEventArgs> connectionRemovedHandler;

		public bool DisableOnChangeEvent;

		public bool NeedsResize;

		private Connection infoConnection;

		/// <summary>
		/// Protected so derived blocks can reach the name without the virtual Name property, which
		/// ColorBlock, ConstantBlock and EnumBlock override.
		/// </summary>
		protected string name;

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void CreateStaticProperties()
		{
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public virtual void Init()
		{
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public virtual void OnStop(IScriptContext context)
		{
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public virtual void PostLoad()
		{
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		protected void RemoveConnection(Connection connection)
		{
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		protected void RefreshConnections(List<Connection> connectionsList)
		{
		}

		public virtual string Text
		{
			get
			{
				return text;
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set
			{
				text = value;
			}
		}

		public List<Connection> ConnectionsList
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				// Creates the list on first access, so this property never returns null and
				// derived blocks can add to it directly.
				return connections ?? (connections = new List<Connection>());
			}
		}

		public IEnumerable<Connection> Connections
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				// Returns the same list object as ConnectionsList, typed as IEnumerable, so
				// changes made through ConnectionsList show here.
				return ConnectionsList;
			}
		}

		public IEnumerable<SequenceProperty> Properties
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				return (properties ?? (properties = new Dictionary<string, SequenceProperty>())).Values;
			}
		}

		public IReadOnlyDictionary<string, SequenceProperty> PropertiesByName
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				return properties ?? (properties = new Dictionary<string, SequenceProperty>());
			}
		}

		/// <summary>
		/// Null until assigned; nothing in Block creates one.
		/// </summary>
		public SerialHints SerialHints
		{
			get
			{
				return serialHints;
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set
			{
				serialHints = value;
			}
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public virtual void OnChanged()
		{
			// With no subscribers the delegate is null and the call is skipped; handlers get this
			// block as sender.
			changedHandler?.Invoke(this, EventArgs.Empty);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		protected virtual void OnConnectionRemoved(Connection connection)
		{
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void styles_Changed(object sender, EventArgs e)
		{
		}

		public event EventHandler Changed
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			add
			{
				changedHandler += value;
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			remove
			{
				changedHandler -= value;
			}
		}

		public event EventHandler<ConnectionEventArgs> ConnectionRemoved
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			add
			{
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			remove
			{
			}
		}

		public Connection InfoConnection
		{
			get
			{
				return infoConnection;
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			private set
			{
				infoConnection = value;
			}
		}

		public virtual string Name
		{
			get
			{
				return name;
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set
			{
				name = value;
			}
		}

		/// <summary>
		/// How a block takes part in a macro.
		/// </summary>
		public enum BlockMacroizableType
		{
			None,
			Block,
			Variable,
		}

		/// <summary>
		/// Holds only EventIn connections, in the order AddConnection(Connection) first saw them,
		/// as a subset of ConnectionsList.
		/// </summary>
		internal List<Connection> inConnections = new List<Connection>();

		/// <summary>
		/// The block's place in its sequence's block list; -1 until it is added.
		/// </summary>
		public int SerialHint { get; set; } = -1;

		public Sequence SequenceParent { get; set; }

		public MacroBlock OwnerMacro { get; set; }

		/// <summary>
		/// The id that sequence files, links and breakpoints name the block by.
		/// </summary>
		public string Id { get; set; }

		public string DisplayName { get; set; }

		/// <summary>
		/// New blocks start enabled.
		/// </summary>
		public bool Enabled { get; set; } = true;

		/// <summary>
		/// Blocks count as actions unless a derived type overrides this; Macroizable likewise
		/// defaults to Block.
		/// </summary>
		public virtual BlockCategory Category => BlockCategory.Action;

		public virtual BlockMacroizableType Macroizable => BlockMacroizableType.Block;

		/// <summary>
		/// The flow connection the block is entered through.
		/// </summary>
		public Connection Inputs => ConnectionsList.FirstOrDefault(connection => connection.Type == ConnectionType.EventIn);

		/// <summary>
		/// The event and the condition of a transition block.
		/// </summary>
		public SequenceProperty Event { get; } = new SequenceProperty { Name = "Event" };

		/// <summary>
		/// Created with each block and get-only, so every block has its own Event and Condition
		/// whose references never change.
		/// </summary>
		public SequenceProperty Condition { get; } = new SequenceProperty { Name = "Condition" };

		/// <summary>
		/// The connections that a block adding connections for its arguments keeps them among.
		/// </summary>
		protected List<Connection> ParameterConnections => ConnectionsList;

		/// <summary>
		/// Gives the same list object as ConnectionsList and Connections.
		/// </summary>
		public IEnumerable<Connection> GetConnections()
		{
			return ConnectionsList;
		}

		/// <summary>
		/// Adds a new flow connection of the type, and gives it.
		/// </summary>
		protected Connection AddConnection(string name, ConnectionType type)
		{
			var connection = new Connection(name, this, type);
			// Goes through the overload below so an EventIn connection is also recorded in
			// inConnections.
			AddConnection(connection);
			return connection;
		}

		/// <summary>
		/// The flow outputs of the names, in their order: the block's own output of a name, else a
		/// new one it adds.
		/// </summary>
		protected List<Connection> AddOutputs(IEnumerable<string> names)
		{
			// Example: with an existing EventOut named "Done", the names "Done" and "Fail" return
			// the existing Done and a new Fail, and only Fail is added. A name given twice adds
			// one connection and returns it twice, because the second lookup finds the first. A
			// connection of that name with another type is not reused.
			var outputs = new List<Connection>();
			foreach (var name in names)
				outputs.Add(ConnectionsList.Find(connection => connection.Name == name && connection.Type == ConnectionType.EventOut) ?? AddConnection(name, ConnectionType.EventOut));
			return outputs;
		}

		protected void AddConnection(Connection connection)
		{
			// Adding the same connection again changes neither list.
			if (!ConnectionsList.Contains(connection))
				ConnectionsList.Add(connection);
			if (connection.Type == ConnectionType.EventIn && !inConnections.Contains(connection))
				inConnections.Add(connection);
		}

		/// <summary>
		/// For a ScriptBlock this calls ScriptBlock's Init(IScriptContext), a separate virtual
		/// method, so overrides such as ColorBlock's run; for any other block nothing happens.
		/// </summary>
		public virtual void Init(IScriptContext context)
		{
			(this as ScriptBlock)?.Init(context);
		}

		public virtual void OnStart()
		{
		}

		/// <summary>
		/// Releases the block's sprite property getters; blocks without any have nothing to release.
		/// </summary>
		public virtual void SpritePropertyGetterDecomission()
		{
		}

		/// <summary>
		/// Removes every link of every connection, but the connections themselves stay in
		/// ConnectionsList.
		/// </summary>
		public virtual void Dispose()
		{
			// Each LinksList is copied with ToList first, so RemoveLink can change it while its
			// links are walked.
			foreach (var connection in ConnectionsList)
				foreach (var link in connection.LinksList.ToList())
					connection.RemoveLink(link);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		static Block()
		{
		}
	}
}
