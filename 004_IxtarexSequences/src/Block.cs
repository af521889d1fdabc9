using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using Ixtarex.Sequences.Natives;
using Ixtarex.Util;

namespace Ixtarex.Sequences
{
	/// <summary>
	/// Base of every block in the graph. It holds the block's connections, its named properties,
	/// serialization hints and change notifications.
	/// </summary>
	public abstract class Block
	{
		/// <summary>
		/// A public constructor on an abstract class can still only be reached through a subclass
		/// constructor.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public Block()
		{
		}

		/// <summary>
		/// Metadata for one block property: the member behind it, its display name and description,
		/// its type and order, and whether it is serialized or hidden in the property grid.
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
		/// Keyed by block type, so every instance of a type shares one metadata list. The
		/// concurrent dictionary allows several threads to add entries at once.
		/// </summary>
		private static ConcurrentDictionary<Type, System.Collections.Generic.List<PropertyTypeInfo>> staticPropertiesCache;

		private List<Connection> connections;

		/// <summary>
		/// Keyed by property name. This is the data behind PropertiesByName.
		/// </summary>
		private Dictionary<string, SequenceProperty> properties;

		private SerialHints serialHints;

		private EventHandler changedHandler;

		private EventHandler<ConnectionEventArgs> connectionRemovedHandler;

		public bool DisableOnChangeEvent;

		public bool NeedsResize;

		private Connection infoConnection;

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

		/// <summary>
		/// Protected, so only the block itself and its subclasses remove connections.
		/// </summary>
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
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		/// <summary>
		/// Typed as the list itself, so callers can index or change it. Connections exposes
		/// connections only as a sequence.
		/// </summary>
		public List<Connection> ConnectionsList
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				return null;
			}
		}

		public IEnumerable<Connection> Connections
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				return null;
			}
		}

		public IEnumerable<SequenceProperty> Properties
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				return null;
			}
		}

		/// <summary>
		/// Read-only view: callers can look properties up by name but cannot add or remove them
		/// through this type.
		/// </summary>
		public IReadOnlyDictionary<string, SequenceProperty> PropertiesByName
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				return null;
			}
		}

		public SerialHints SerialHints
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public virtual void OnChanged()
		{
		}

		/// <summary>
		/// Protected virtual hook, so subclasses can react when one of their connections goes away.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		protected virtual void OnConnectionRemoved(Connection connection)
		{
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void styles_Changed(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// Backed by changedHandler through explicit add and remove accessors.
		/// </summary>
		public event EventHandler Changed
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

		/// <summary>
		/// Backed by connectionRemovedHandler through explicit add and remove accessors.
		/// </summary>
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
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			private set
			{
			}
		}

		public virtual string Name
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		/// <summary>
		/// Runs once, before the first Block is created or any static member is used.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		static Block()
		{
		}
	}
}
