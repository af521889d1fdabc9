/*
 * A display container that plays a movie clip definition's frames by running each frame's tag list
 * against its children, which are addressed by depth. Execute runs a tag in normal play.
 * ExecuteState runs it when only the resulting state matters and also ends masks.
 * ExecuteStateReverse undoes a tag when stepping back, and ExecuteFrameTagsReverse walks a frame's
 * tags from last to first. A sprite draws either its lazily created Graphics or its children, and
 * Dispose releases its children and, for a SWF asset, its clip.
 */
using System;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Core;
using Ixtarex.Engine.UI.Flash.Filters;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Logs;

namespace Ixtarex.Engine.UI.Flash.Display
{
	public partial class Sprite : DisplayObjectContainer, IFastAccess
	{
		/// <summary>
		/// Stays null until the Graphics getter is first read; the HasGraphics flag raised at that
		/// moment decides what DoDisplay draws.
		/// </summary>
		private Graphics graphics;
		/// <summary>
		/// The definition this sprite plays; MovieClipDefinition.EMPTY marks a placeholder sprite,
		/// which RemoveEmptyAt looks for.
		/// </summary>
		private MovieClipDefinition movieDef;

		/// <summary>
		/// Gets an object with properties and methods used to draw shapes.
		/// </summary>
		public Graphics Graphics
		{
			get
			{
				if (graphics == null)
				{
					flags |= DisplayObjectFlags.HasGraphics;
					CreateGraphics();
				}
				return graphics;
			}
		}

		public bool HasGraphics
		{
			get => (flags & DisplayObjectFlags.HasGraphics) != 0;
		}

		public override void Dispose()
		{
			if (displayList != null)
			{
				// Children are disposed first, then the clip goes back to its SWF through
				// ReleaseMovieClip, and the base clean-up runs last.
				foreach (DisplayObject dispObj in displayList)
				{
					dispObj.Dispose();
				}
			}

			// Only a definition from a SWF asset is released, and the field is cleared so that a
			// second Dispose does not release it again.
			if (movieDef != null && movieDef.AssetFile is SWFAsset fileRef)
			{
				fileRef.SWF.ReleaseMovieClip(movieDef);
				movieDef = null;
			}

			base.Dispose();
		}

		public Sprite()
		{
			// Without a definition the sprite plays the empty one, so with no children it can
			// count as a placeholder.
			InitializeMovieDef(MovieClipDefinition.EMPTY);
		}
		public Sprite(MovieClipDefinition movieDef)
		{
			InitializeMovieDef(movieDef);
		}

		/// <summary>
		/// Plays the tween on this sprite after the delay and hands it back.
		/// </summary>
		public Ixtarex.Engine.UI.Animation.Tween addTween(Ixtarex.Engine.UI.Animation.Tween tween, float delay)
		{
			tween.Target = this;
			tween.Delay = delay;
			tween.Play();
			return tween;
		}

		/// <summary>
		/// After the delay, tweens the alpha to the value given over the duration.
		/// </summary>
		public Ixtarex.Engine.UI.Animation.Tween FadeOut(float delay, float alpha, float duration)
		{
			var properties = new Ixtarex.Engine.UI.Animation.TweenProperties(new { alpha });
			return addTween(new Ixtarex.Engine.UI.Animation.Tween(this, duration, properties), delay);
		}

		internal MovieClipDefinition MovieDef
		{
			set
			{
				InitializeMovieDef(value);
			}
		}

		private void InitializeMovieDef(MovieClipDefinition movieDef)
		{
			this.movieDef = movieDef;
		}

		/// <summary>
		/// The movie clip definition this sprite plays.
		/// </summary>
		protected MovieClipDefinition Character => movieDef;

		/// <summary>
		/// The movie clip that this sprite's movie exports under the name (its linkage name), or
		/// null when the movie exports none by that name.
		/// </summary>
		public MovieClipDefinition GetLinkedDisplayObject(string exportName)
		{
			var file = movieDef?.SwfFile;
			// A sprite without a definition, or whose SWF has no symbol or definition table, finds
			// nothing.
			if (file?.symbolMapping == null || file.definitions == null)
				return null;
			foreach (var symbol in file.symbolMapping)
			{
				// The first export entry with that name wins, in the mapping's enumeration order.
				// If its definition is not a movie clip, the result is null without looking
				// further.
				if (symbol.Value == exportName && file.definitions.TryGetValue(symbol.Key, out var definition))
					return definition as MovieClipDefinition;
			}
			return null;
		}

		private void CreateGraphics()
		{
			graphics = new Graphics(this);
		}

		/// <summary>
		/// The name an object placed without one gets, as Flash names them: "instance" and this
		/// sprite's id.
		/// </summary>
		protected string GetValidName()
		{
			return "instance" + id;
		}

		/// <summary>
		/// Takes off the empty placeholder sprite of that name, if one stands in for a missing
		/// object.
		/// </summary>
		protected void RemoveEmptyAt(string name)
		{
			// Only a Sprite with the empty definition and no children counts as a placeholder; a
			// real object of that name, or a filled placeholder, stays.
			if (GetChildByName(name) is Sprite empty && empty.movieDef == MovieClipDefinition.EMPTY && empty.NumChildren == 0)
				RemoveChild(empty);
		}

		/// <summary>
		/// Clears what the sprite has drawn.
		/// </summary>
		protected void Erase()
		{
			graphics?.Clear();
		}

		protected void ExecuteFrameTags(int frame, bool stateOnly = false)
		{
			// frame indexes Tags directly, so it must lie inside the definition's frame range.
			var tags = movieDef.Tags[frame];

			PlaylistData item;
			for (int i = 0; i < tags.Length; i++)
			{
				item = tags[i];
				if (!stateOnly)
				{
					Execute(item);
				}
				else
				{
					ExecuteState(item);
				}
			}
		}

		protected void ExecuteFrameTagsReverse(int frame)
		{
			var tags = movieDef.Tags[frame];

			PlaylistData item;
			// Walking backwards undoes the frame's tags in the opposite order to the one in which
			// they were applied.
			for (int i = tags.Length - 1; i >= 0; i--)
			{
				item = tags[i];
				ExecuteStateReverse(item, frame);
			}
		}

		protected void Execute(PlaylistData tag)
		{
			// Only placement and removal tags act; any other tag type is passed over.
			switch (tag.tagType)
			{
				case PlaylistData.TagType.PLACE_OBJECT2:
					PlaceObjectExecute(tag);
					break;
				case PlaylistData.TagType.REMOVE_OBJECT2:
					// Normal play removes the child at that depth without the extra flag and does
					// not look at clip depth.
					RemoveChildAt(tag.GetOption(PlaylistData.RemoveObject2Option.DepthID));
					break;
			}
		}

		protected void ExecuteState(PlaylistData tag)
		{
			switch (tag.tagType)
			{
				case PlaylistData.TagType.PLACE_OBJECT2:
					PlaceObjectExecute(tag);
					break;
				case PlaylistData.TagType.REMOVE_OBJECT2:
					int depth = tag.GetOption(PlaylistData.RemoveObject2Option.DepthID);
					DisplayObject childToRemove = GetChildAtDepth(depth);
					// A removal carrying a clip depth above zero ends a mask: the child stays and
					// only its mask is cleared.
					if (tag.GetOption(PlaylistData.PlaceObject2Option.ClipDepth) > 0)
					{
						childToRemove.Mask = null;
					}
					else
					{
						RemoveChildAt(depth, true);
					}
					break;
			}
		}

		protected void ExecuteStateReverse(PlaylistData tag, int frame)
		{
			switch (tag.tagType)
			{
				case PlaylistData.TagType.PLACE_OBJECT2:
					PlaceObjectExecuteStateReverse(tag, frame);
					break;
				case PlaylistData.TagType.REMOVE_OBJECT2:
					var name = tag.GetOption(PlaylistData.RemoveObject2Option.InstanceName);
					if(string.IsNullOrEmpty(name))
						name = GetValidName();
					int depth = tag.GetOption(PlaylistData.RemoveObject2Option.DepthID);
					// The earlier tag found by FindPrevious supplies the character, class, blend
					// mode, filters and cache flag; without one, nothing is restored.
					var previous = movieDef.FindPrevious(tag);
					// Ratio and clip depth are restored as 0. The matrix and colour transform come
					// from the earlier tag only when this removal tag itself carries those
					// options.
					if (previous != null)
						AddDisplayObject(
							previous.GetOption(PlaylistData.PlaceObject2Option.CharacterID),
							movieDef.ConstructMovieAttributes(previous.Coordinates.attributes).ClassName,
							name,
							depth,
							false,
							tag.HasOption(PlaylistData.PlaceObject2Option.Matrix) ? previous.GetOption(PlaylistData.PlaceObject2Option.Matrix) : (Matrix?)null,
							tag.HasOption(PlaylistData.PlaceObject2Option.ColorTransform) ? previous.GetOption(PlaylistData.PlaceObject2Option.ColorTransform) : (ColorTransform?)null,
							previous.GetOption(PlaylistData.PlaceObject2Option.BlendMode),
							previous.HasOption(PlaylistData.PlaceObject2Option.Filters) ? previous.GetOption(PlaylistData.PlaceObject2Option.Filters) : null,
							0,
							0,
							previous.GetOption(PlaylistData.PlaceObject2Option.CacheAsBitmap)
							);
					break;
			}
		}

		private void PlaceObjectExecute(PlaylistData tag)
		{
			int depth = tag.GetOption(PlaylistData.PlaceObject2Option.DepthID);
			DisplayObject obj = GetChildAtDepth(depth);
			bool replace = false;
			// A depth that already holds a child makes this placement a replacement rather than an
			// addition.
			if (obj != null)
			{
				replace = true;
			}

			if (replace)
			{
				obj.Mask = null;
				// The replacement prefers a class name written on the tag, while the add path
				// below always takes it from the coordinate attributes.
				ReplaceDisplayObject(
								tag.GetOption(PlaylistData.PlaceObject2Option.CharacterID),
								tag.HasOption(PlaylistData.PlaceObject2Option.ClassName) ? tag.GetOption(PlaylistData.PlaceObject2Option.ClassName) : movieDef.ConstructMovieAttributes(tag.Coordinates.attributes).ClassName,
								tag.GetOption(PlaylistData.PlaceObject2Option.InstanceName),
								depth,
								tag.HasOption(PlaylistData.PlaceObject2Option.Matrix) ? tag.GetOption(PlaylistData.PlaceObject2Option.Matrix) : (Matrix?)null,
								tag.HasOption(PlaylistData.PlaceObject2Option.ColorTransform) ? tag.GetOption(PlaylistData.PlaceObject2Option.ColorTransform) : (ColorTransform?)null,
								tag.GetOption(PlaylistData.PlaceObject2Option.BlendMode),
								tag.HasOption(PlaylistData.PlaceObject2Option.Filters) ? tag.GetOption(PlaylistData.PlaceObject2Option.Filters) : null,
								tag.GetOption(PlaylistData.PlaceObject2Option.Ratio) / 65535.0f,
								tag.GetOption(PlaylistData.PlaceObject2Option.ClipDepth)
								);

			}
			else
			{
				AddDisplayObject(
					tag.GetOption(PlaylistData.PlaceObject2Option.CharacterID),
					movieDef.ConstructMovieAttributes(tag.Coordinates.attributes).ClassName,
					tag.GetOption(PlaylistData.PlaceObject2Option.InstanceName),
					depth,
					false,
					tag.HasOption(PlaylistData.PlaceObject2Option.Matrix) ? tag.GetOption(PlaylistData.PlaceObject2Option.Matrix) : (Matrix?)null,
					tag.HasOption(PlaylistData.PlaceObject2Option.ColorTransform) ? tag.GetOption(PlaylistData.PlaceObject2Option.ColorTransform) : (ColorTransform?)null,
					tag.GetOption(PlaylistData.PlaceObject2Option.BlendMode),
					tag.HasOption(PlaylistData.PlaceObject2Option.Filters) ? tag.GetOption(PlaylistData.PlaceObject2Option.Filters) : null,
					tag.GetOption(PlaylistData.PlaceObject2Option.Ratio) / 65535.0f,
					tag.GetOption(PlaylistData.PlaceObject2Option.ClipDepth),
					tag.GetOption(PlaylistData.PlaceObject2Option.CacheAsBitmap)
					);
			}
		}

		protected void PlaceObjectExecuteStateReverse(PlaylistData tag, int frame)
		{
			int depth = tag.GetOption(PlaylistData.PlaceObject2Option.DepthID);
			DisplayObject obj = GetChildAtDepth(depth);

			if (obj != null)
			{
				DisplayObject dispObj = GetChildAtDepth(depth);
				// Objects restored here are named class, depth and frame, such as "Button.3.12".
				// If the child at the depth carries exactly that name it is removed first, so
				// running the same reverse step again replaces it instead of adding a second one.
				if (dispObj.Name == (tag.HasOption(PlaylistData.PlaceObject2Option.ClassName) ? tag.GetOption(PlaylistData.PlaceObject2Option.ClassName) : movieDef.ConstructMovieAttributes(tag.Coordinates.attributes).ClassName) + "." + depth + "." + frame)
				{
					RemoveChildAt(depth, true);
				}
			}
			int name = tag.GetOption(PlaylistData.PlaceObject2Option.CharacterID);
			string classname;
			if (tag.HasOption(PlaylistData.PlaceObject2Option.ClassName))
				classname = tag.GetOption(PlaylistData.PlaceObject2Option.ClassName);
			else 
				classname = movieDef.ConstructMovieAttributes(tag.Coordinates.attributes).ClassName;
			string instancename = classname + "."+depth+"."+frame;

			// The tag's ratio is divided by 65535, so 65535 becomes 1.0 and 0 stays 0.
			float ratio = tag.GetOption(PlaylistData.PlaceObject2Option.Ratio) / 65535.0f;

			AddDisplayObject(
				name,
				classname,
				instancename,
				depth,
				false,
				tag.HasOption(PlaylistData.PlaceObject2Option.Matrix) ? tag.GetOption(PlaylistData.PlaceObject2Option.Matrix) : (Matrix?)null,
				tag.HasOption(PlaylistData.PlaceObject2Option.ColorTransform) ? tag.GetOption(PlaylistData.PlaceObject2Option.ColorTransform) : (ColorTransform?)null,
				tag.GetOption(PlaylistData.PlaceObject2Option.BlendMode),
				tag.HasOption(PlaylistData.PlaceObject2Option.Filters) ? tag.GetOption(PlaylistData.PlaceObject2Option.Filters) : null,
				ratio,
				tag.GetOption(PlaylistData.PlaceObject2Option.ClipDepth),
				tag.GetOption(PlaylistData.PlaceObject2Option.CacheAsBitmap)
				);
		}

		protected void AddDisplayObject(int characterID, string className, string name, int depth, bool replace,
			Matrix? matrix, ColorTransform? cxform, BlendMode blendMode, Filter[] filters, float ratio, int clipDepth, bool cacheAsBitmap)
		{
			DisplayObject newDispObj;

			// Character 0 makes a plain sprite sharing this sprite's definition instead of asking
			// the definition for an instance.
			if (characterID == 0)
			{
				newDispObj = new Sprite(movieDef);
			}
			else
			{
				newDispObj = movieDef.CreateDisplayObjectInstance(characterID, className, movieDef.AssetFile, ratio);
			}

			// When the definition yields nothing, an empty placeholder sprite is added in its
			// place, so the depth still receives an object.
			if (newDispObj == null)
			{
				newDispObj = new Sprite(MovieClipDefinition.EMPTY);
			}

			// Matrix, colour transform and filters are set only when given; otherwise the new
			// object keeps its own values.
			if (matrix != null)
			{
				newDispObj.SetMatrix(matrix ?? Matrix.Identity);
			}
			if (cxform != null)
			{
				newDispObj.SetColorTransform(cxform ?? ColorTransform.Default);
			}
			if (filters != null)
			{
				newDispObj.SetFilters(filters);
			}
			newDispObj.BlendMode = blendMode;
			int newDispObjDepth = depth;
			newDispObj.name = name;
			AddChild(newDispObj, newDispObjDepth);
		}
		protected void ReplaceDisplayObject(int characterID, string className, string name, int depth,
			Matrix? matrix, ColorTransform? cxform, BlendMode blendMode, Filter[] filers, float ratio, int clipDepth)
		{
			DisplayObject oldDispObj = GetChildAtDepth(depth);
			DisplayObject newDispObj;

			// The old child's position in the child list is looked up, and that position is what
			// gets removed.
			int oldDepth = GetChildIndex(oldDispObj);
			int newDepth = depth;

			if (characterID == 0)
			{
				newDispObj = new Sprite(movieDef);
			}
			else
			{
				newDispObj = movieDef.CreateDisplayObjectInstance(characterID, className, movieDef.AssetFile);
			}

			if (newDispObj != null)
			{
				if (matrix != null)
				{
					newDispObj.SetMatrix(matrix.Value);
				}
				if (cxform != null)
				{
					newDispObj.SetColorTransform(cxform.Value);
				}
				if (filers != null)
				{
					newDispObj.SetFilters(filers);
				}
				newDispObj.BlendMode = blendMode;
				newDispObj.name = name;
			}

			// The old child leaves before the new one is added at the depth. Afterwards, a
			// placeholder carrying this sprite's "instance" name is dropped and the drawn graphics
			// are cleared.
			RemoveChildAt(oldDepth, true);

			AddChildAt(newDispObj, newDepth);
			RemoveEmptyAt(GetValidName());
			Erase();
		}
		

		internal override void DoDisplay(nint renderHandler, DisplayParams displayParams)
		{
			// An invisible sprite draws neither its own content nor any child.
			if (Visible == false)
			{
				return;
			}

			base.DoDisplay(renderHandler, displayParams);

			// With graphics, only the graphics are drawn here; this method draws the children only
			// for a sprite without graphics.
			if ((flags & DisplayObjectFlags.HasGraphics) != 0)
			{
				graphics.DoDisplay(renderHandler, displayParams);
			}
			else
			{
				DisplayObject dispObj;
				for (int i = 0; i < displayList.Count; i++)
				{
					dispObj = displayList[i];
					if (dispObj is Sprite)
					{
						Sprite sprite = (Sprite)dispObj;
						sprite.DisplayWithFilters(renderHandler, displayParams);
					}
					else
					{
						dispObj.DisplayWithFilters(renderHandler, displayParams);
					}
				}
			}
		}
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
		}
		private struct PlaylistDataPtr
		{
			public int frame;
			public int index;
		}
	}
}
