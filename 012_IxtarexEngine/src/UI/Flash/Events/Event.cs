using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine.UI.Flash.Events
{
	/// <summary>
	/// Represents the event of Action Script.
	/// </summary>
	public class Event
	{
		/// <summary>
		/// The type of the event that disposes a display object.
		/// </summary>
		public const string DISPOSE = "dispose";

		/// <summary>
		/// The type of the event a movie clip dispatches when its timeline reaches its last frame
		/// (AnimationEvent.END under its ActionScript name).
		/// </summary>
		public const string ANIMATION_COMPLETE = Animation.AnimationEvent.END;

		public readonly bool Cancelable;

		/// <summary>
		/// Phase stays AT_TARGET until a dispatcher sets it.
		/// </summary>
		EventPhase phase = EventPhase.AT_TARGET;
		object target;
		object currentTarget;

		public bool Bubbles { [MethodImpl(MethodImplOptions.NoInlining)] private set; [MethodImpl(MethodImplOptions.NoInlining)] get; }

		public EventPhase Phase { [MethodImpl(MethodImplOptions.NoInlining)] internal set { this.phase = value; } [MethodImpl(MethodImplOptions.NoInlining)] get { return this.phase; } }

		/// <summary>
		/// Without an explicit target, Target reports CurrentTarget instead.
		/// </summary>
		public object Target { [MethodImpl(MethodImplOptions.NoInlining)] internal set { this.target = value; } [MethodImpl(MethodImplOptions.NoInlining)] get { if (this.target == null) return this.CurrentTarget; else return this.target; } }

		public object CurrentTarget { [MethodImpl(MethodImplOptions.NoInlining)] internal set { this.currentTarget = value; } [MethodImpl(MethodImplOptions.NoInlining)] get { return this.currentTarget; } }

		/// <summary>
		/// Set only by the two stop methods and never cleared here, so a reused event stays
		/// stopped.
		/// </summary>
		public bool Consumed { [MethodImpl(MethodImplOptions.NoInlining)] private set; [MethodImpl(MethodImplOptions.NoInlining)] get; }

		/// <summary>
		/// Initializes a new instance of the <see cref="T:Ixtarex.Engine.UI.Flash.Events.Event"/> class.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public Event(bool bubbles = false, bool cancelable = false)
		{
			this.Bubbles = bubbles;
			this.Cancelable = cancelable;
		}

		/// <summary>
		/// An event of the named type, as ActionScript makes them; DispatchEvent(Event) delivers it
		/// to the listeners of that type.
		/// </summary>
		public Event(string type, bool bubbles = false, bool cancelable = false)
			: this(bubbles, cancelable)
		{
			this.Type = type;
		}

		public string Type { get; private set; }

		/// <summary>
		/// Will stop the propagation of the event.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void StopPropaggation()
		{
			this.Consumed = true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void StopImmediatePropaggation()
		{
			this.Consumed = true;
		}		
	}

	/// <summary>
	/// EventDispatcher Class
	/// </summary>
	/// 
	/// <description>
	///<para>The <code>EventDispatcher</code> class is a base class for all objects that can receive and send events.</para>
	/// </description>
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class EventDispatcher
	{
		/// <summary>
		/// The base dispatcher delivers nothing; subclasses override this to call the handler.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal virtual void DispatchEvent(FunctionDelegate func, object sender, Event e)
		{
		}

		/// <summary>
		/// Removes all events handler attached to this EventDispatcher.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual void Dispose()
		{
		}

		/// <summary>
		/// Heard by whoever follows the events dispatched to all through Dispatch.
		/// </summary>
		public static event Action<object, string, object> Dispatched;

		/// <summary>
		/// Sends an event of the type, about the target and with the data, to all who follow
		/// Dispatched, at once.
		/// </summary>
		public static void Dispatch(object target, string type, object data)
		{
			Dispatched?.Invoke(target, type, data);
		}

		/// <summary>
		/// Drops an event of the type for the target that waits to be delivered. Events are
		/// delivered when they are raised here, so none waits.
		/// </summary>
		public static void RemoveEventFromQueue(string type, object target)
		{
		}
	}
}
