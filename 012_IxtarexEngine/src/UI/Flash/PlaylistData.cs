using System.Collections.Generic;
using Ixtarex.Engine.UI.Flash.Filters;
using Ixtarex.Engine.UI.Flash.Geom;

namespace Ixtarex.Engine.UI.Flash
{
	/// <summary>
	/// One tag of a movie clip's timeline: what it does (place or remove an object) and the
	/// options it carries, each read through its typed key, for example
	/// tag.GetOption(PlaceObject2Option.DepthID).
	/// </summary>
	public class PlaylistData
	{
		public enum TagType
		{
			PLACE_OBJECT2,
			REMOVE_OBJECT2,
		}

		/// <summary>
		/// The key of one option and the type of its value.
		/// </summary>
		public sealed class Option<T>
		{
		}

		public static class PlaceObject2Option
		{
			public static readonly Option<int> CharacterID = new Option<int>();
			public static readonly Option<int> DepthID = new Option<int>();
			public static readonly Option<string> ClassName = new Option<string>();
			public static readonly Option<string> InstanceName = new Option<string>();
			public static readonly Option<Matrix> Matrix = new Option<Matrix>();
			public static readonly Option<ColorTransform> ColorTransform = new Option<ColorTransform>();
			public static readonly Option<BlendMode> BlendMode = new Option<BlendMode>();
			public static readonly Option<Filter[]> Filters = new Option<Filter[]>();
			/// <summary>
			/// A morph's ratio, 0 to 65535.
			/// </summary>
			public static readonly Option<int> Ratio = new Option<int>();
			public static readonly Option<int> ClipDepth = new Option<int>();
			public static readonly Option<bool> CacheAsBitmap = new Option<bool>();
		}

		public static class RemoveObject2Option
		{
			public static readonly Option<int> DepthID = PlaceObject2Option.DepthID;
			public static readonly Option<string> InstanceName = PlaceObject2Option.InstanceName;
		}

		/// <summary>
		/// Where the tag stands in its movie: its frame, its place in the frame, and the character
		/// whose exported class an object it places is made as.
		/// </summary>
		public struct TagCoordinates
		{
			public int frame;
			public int index;
			public int attributes;
		}

		public TagType tagType;

		public TagCoordinates Coordinates;

		private readonly Dictionary<object, object> options = new Dictionary<object, object>();

		public PlaylistData(TagType tagType)
		{
			this.tagType = tagType;
		}

		public bool HasOption<T>(Option<T> option)
		{
			return options.ContainsKey(option);
		}

		/// <summary>
		/// The option's value, or its type's default when the tag does not carry it.
		/// </summary>
		public T GetOption<T>(Option<T> option)
		{
			return options.TryGetValue(option, out var value) ? (T)value : default(T);
		}

		public void SetOption<T>(Option<T> option, T value)
		{
			options[option] = value;
		}
	}
}
