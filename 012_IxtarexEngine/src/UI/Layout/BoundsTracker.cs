using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine.UI.Flash;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;

namespace Ixtarex.Engine.UI.Layout
{
	using Graphics = Ixtarex.Engine.UI.Flash.Display.Graphics;

	/// <summary>
	/// Helper class that tracks the bounds of all objects from a list with minimal overhead.
	/// This class provides a way to get information about the objects' encompassing bounds, content size, 
	/// distance from a view, last known state, etc. without performing a full traversal of the list,
	/// as long as you don't try to get or set a bounds whose index is beyond the last known index.
	/// As you set bounds at each index it keeps track of which bounds are known, so after you've set
	/// all of them it'll know the actual size of the whole list.
	/// </summary>
	internal partial class BoundsTracker : IList<Rectangle>
	{
		/// <summary>
		/// Raised by FlagDirty, Invalidate and Clear to mark the cached content bounds as stale.
		/// </summary>
		bool needUpdateContentBounds;
		float averageBoundsSize;
		Rectangle knownContentBounds;
		Rectangle contentBounds;

		/// <summary>
		/// Helper property that allows you to get the actual content bounds corresponding to the indices in
		/// which you've already assigned bounds.
		/// </summary>
		public Rectangle KnownContentBounds { get; private set; }

		/// <summary>
		/// Gets the calculated content bounds according to the objects' provided bounds.
		/// </summary>
		/// <value>The content bounds.</value>
		public Rectangle ContentBounds { get { ValidateContentBounds (); return contentBounds; } }

		/// <summary>
		/// Gets the content bounds, offseted by a determined amount.
		/// </summary>
		/// <value>The offsetted content bounds.</value>
		public Rectangle OffsettedContentBounds { get { ValidateContentBounds (); return contentBounds.Add (new Vector2 (0, -ContentShift)); } }


		Rectangle viewBounds;
		/// <summary>
		/// The coordinate space we're tracking, including any offsets, needs taking into account when using this class.
		/// This is bounds of the visible area, i.e. the one passed to the layout component (e.g. a UIScrollArea).
		/// </summary>
		/// <value>The view bounds.</value>
		public Rectangle ViewBounds { set { viewBounds = value; } }

		Rectangle outBounds;
		/// <summary>
		/// Extra bounds in which to inflate the visibility of contained object bounds. Useful to, for example,
		/// set the start of the scroll position from not the contentBounds.x (left bound) to before that (so that
		/// UIComponents whose origin is off-bounds but part of them should still be visible, are still visible).
		/// </summary>
		/// <value>The out bounds.</value>
		public Rectangle OutBounds { set { outBounds = value; } }

		/// <summary>
		/// Keyed by list index, so the entries can be sparse, e.g. only indices 3 and 7 present.
		/// </summary>
		Dictionary<int, Rectangle> boundsEntries = new Dictionary<int, Rectangle>();
		private Dictionary<int, Rectangle> BoundsEntries { set { boundsEntries = value; } }

		DisplayObject coordinateSpace;
		int dirtyFromIndex;
		/// <summary>
		/// Subtracted from the known extent in KnownContentSize.
		/// </summary>
		int sizeCorrection;

		Dictionary <int, Vector3> Positions { set { } }

		// this is added to the visible proportion when calculating ratios
		public Vector3 ContentOffset { set { } }

		/// <summary>
		/// When set, this one's amount will add up to the visible proportion when calculating ratios.
		/// When setting an amount, all of the cached info calculated so far will be invalidated and
		/// recalculated the next time they're requested.
		/// </summary>
		/// <value>The content main axis offset.</value>
		public float ContentMainAxisOffset { set { } }

		/// <summary>
		/// When set this form's dimensions will be used for debug drawing (i.e. so the elements draw
		/// on the form space instead of on the object's own).
		/// </summary>
		/// <value>The coordinate space.</value>
		public DisplayObject CoordinateSpace { set { } }

		/// <summary>
		/// This is the first index in which bounds are set. e.g. FirstKnownIndex = 3 means you've set bounds
		/// at index 3.
		/// </summary>
		/// <value>The first known index.</value>
		public int FirstKnownIndex { get; private set; } = -1;

		/// <summary>
		/// This is the last index in which bounds were set. As an example, if there are 10 elements to be
		/// captured, but you've only set two bounds in indices 1 and 2, then LastKnownIndex will be 2, and
		/// FirstKnownIndex will be 1.
		/// </summary>
		/// <value>The last known index.</value>
		public int LastKnownIndex { get; private set; } = -1;

		/// <summary>
		/// When setting a Count greater than 0, this instance becomes predictive, which means it'll assume
		/// it knows the bounds of elements that haven't been set (using a combination of extimates like
		/// the average width/height, the specified X and Y spacings between elements, and also the average
		/// sizes of the groups of bounds).
		/// FIrst call SetCount, then set the bounds with as many indices of the bounds list as possible, each
		/// time you do a FlagDirty so that the extimation of these unknown bounds gets progressively more
		/// accurate. After you've set all of them, the class will stop performing estimations about the 
		/// content bounds.
		/// </summary>
		/// <value>The count.</value>
		public int Count
		{
			get { return count; }
			set
			{
				count = value;
				// Replacing the count discards every stored bound, but unlike Clear it leaves
				// FirstKnownIndex and LastKnownIndex as they were.
				boundsEntries.Clear();
				Positions = new Dictionary<int, Vector3>( );
			}
		}

		int count;

		int boundsPerGroup;

		/// <summary>
		/// Specifies how many bounds should be comprised in a single group for calculation of the group's size.
		/// Normally this is used to define how many elements are in a row of a multi-axis layout.
		/// </summary>
		/// <value>The bounds per group.</value>
		public int BoundsPerGroup { set { boundsPerGroup = value; } }

		/// <summary>
		/// This is the spacing specified between groups of bounds in the main orientation.
		/// </summary>
		/// <value>The main orientation bounds spacing.</value>
		public float MainOrientationBoundsSpacing { set { mainOrientationBoundsSpacing = value; } }
		float mainOrientationBoundsSpacing;

		/// <summary>
		/// This is the main orientation used for calculating the bounds position as the list is scrolled.
		/// </summary>
		/// <value>The main orientation.</value>
		public Orientation MainOrientation { set { mainOrientation = value; } }
		Orientation mainOrientation;

		/// <summary>
		/// Indexer bursting properties,. Note that you can still use the get accessor of known control points
		/// even if they're "beyond" FirstKnownIndex-LastKnownIndex range.
		/// It will return correctly the projected position as well for the set operations.
		/// Like this you can also query this class even before settings the Count with SetCount.
		/// </summary>
		public Rectangle this[int index] { get { Rectangle bounds; boundsEntries.TryGetValue( index, out bounds ); return bounds; } set {} }

		public float ContentMinEdge { get; private set; }
		public float ContentMaxEdge { get; private set; }
		public float ContentSize { get; private set; }

		public float ViewMinEdge { get; set; }
		public float ViewMaxEdge { get; set; }
		public float ViewSize { get { return ViewMaxEdge - ViewMinEdge; } }

		/// <summary>
		/// When the content is larger than the view, the denominator reduces to ViewSize and the
		/// ratio is 1. E.g. a view of 200 with content 500 gives 200 / 200 = 1, while content 100
		/// gives 200 / 100 = 2.
		/// </summary>
		public float ViewRatio { get { return ViewSize / ( ContentSize - TravelRange ); } }

		/// <summary>
		/// The x and width of outBounds are read as margins, not as a position and size. E.g.
		/// ViewMinEdge 50 with outBounds.x 20 gives OutMinEdge 30.
		/// </summary>
		public float OutMinEdge { get { return ViewMinEdge - outBounds.x; } }
		public float OutMaxEdge { get { return ViewMaxEdge - outBounds.width; } }

		/// <summary>
		/// E.g. content 0 to 500 and view 0 to 200 give a TravelRange of 300, so the result is 500
		/// - 200 + 300 = 600.
		/// </summary>
		public float PositionAtEnd { get { return ContentMaxEdge-ViewMaxEdge+TravelRange; } }
		public float PositionAtBeginning { get { return ContentMinEdge-ViewMinEdge; } }

		/// <summary>
		/// E.g. view 100 to 300, outBounds.x 0 and content 0 to 1000 give (100 - 0) / (1000 - 100 -
		/// (100 + 150)) = 100 / 650, about 0.15. A zero denominator gives Infinity or NaN rather
		/// than an exception.
		/// </summary>
		public float PositionRatio { get { return (OutMinEdge-ContentMinEdge)/(ContentMaxEdge-OutMinEdge-(ViewMinEdge+3*ViewSize/4)); } }
		/// <summary>
		/// Clamped at zero so content shorter than the view has no travel. E.g. content 500 with a
		/// view of 200 gives 300, and content 100 gives 0.
		/// </summary>
		public float TravelRange { get { return System.Math.Max( 0, ContentSize - ViewSize ); } }

		/// <summary>
		/// The 0.001 tolerance treats tiny float residues in contentBounds.x as zero. Only a
		/// nonzero x makes the shift depend on the view edge.
		/// </summary>
		float ContentShift { get { return System.Math.Abs( contentBounds.x ) > 0.001f ? ViewMinEdge - outBounds.x : outBounds.x; } }

		/// <summary>
		/// Takes x and y from the entry with the smallest x, and the far corner from the entry with
		/// the largest right edge, so y and height are not the minimum or maximum over all entries.
		/// On ties, First picks whichever matching entry the dictionary enumerates first. With no
		/// entries the result is a default Rectangle.
		/// </summary>
		Rectangle KnownContentBoundsFromEntries
		{
			get
			{
				if ( boundsEntries.Count > 0 )
				{
					var firstKnownBounds = boundsEntries.First( b => b.Value.x == boundsEntries.Min( k => k.Value.x ) ).Value;
					var secondKnownBounds = boundsEntries.First( b => b.Value.x + b.Value.width == boundsEntries.Max( k => k.Value.x + k.Value.width ) ).Value;

					// E.g. entries (10, 0, 50, 20) and (60, 20, 40, 30) give x 10, y 0, width 100
					// - 10 = 90 and height 20 + 30 - 0 = 50.
					return new Rectangle( firstKnownBounds.x, firstKnownBounds.y, secondKnownBounds.x + secondKnownBounds.width - firstKnownBounds.x, secondKnownBounds.y + secondKnownBounds.height - firstKnownBounds.y );
				}
				return new Rectangle( );
			}
		}
		float KnownContentMinEdge { get { return KnownContentBounds.x; } }

		float KnownContentMaxEdge { get { return KnownContentBounds.x + KnownContentBounds.width; } }
		/// <summary>
		/// Reads the KnownContentBounds property, not the knownContentBounds field or
		/// KnownContentBoundsFromEntries. E.g. x 10 and width 90 give 90 minus sizeCorrection.
		/// </summary>
		float KnownContentSize { get { return KnownContentMaxEdge - KnownContentMinEdge-sizeCorrection; } }

		public bool IsReadOnly { get { return true; } }

		/// <summary>
		/// Offsets the specified index + all elements after it by the specified amount in the specified axis.
		/// </summary>
		/// <param name="startIndex">Start index.</param>
		/// <param name="offset">Offset.</param>
		public void OffsetFromIndex( int startIndex, float offset )
		{
			
		}

		/// <summary>
		/// Don't use this yet.
		/// </summary>
		/// <param name="index">Index.</param>
		/// <param name="translation">Translation.</param>
		public void SetCachedPositionAtIndex( int index, Vector3 translation )
		{
		}

		
		/// <summary>
		/// Only raises the flag; nothing is recalculated here.
		/// </summary>
		public void FlagDirty( int fromIndex = 0 )
		{
			needUpdateContentBounds = true;
		}

		/// <summary>
		/// Widens the known range before storing, then passes false so SetAtIndex does not widen it
		/// again. A FirstKnownIndex below zero means nothing is known yet, so the first insert
		/// takes the index as is. E.g. inserting at 5 and then 2 leaves the range 2 to 5.
		/// </summary>
		public void Insert( int index, Rectangle item )
		{
			LastKnownIndex = System.Math.Max( LastKnownIndex, index );
			FirstKnownIndex = FirstKnownIndex < 0 ? index : System.Math.Min( FirstKnownIndex, index );
			SetAtIndex( index, item, false );
		}



		public void RemoveAt( int index )
		{

		}

		public void Add( Rectangle item )
		{
		}

		/// <summary>
		/// Resets both indices to -1, the same value they start with to mean nothing is known, then
		/// marks the cache stale.
		/// </summary>
		public void Clear()
		{
			boundsEntries.Clear();
			FirstKnownIndex = -1;
			LastKnownIndex = -1;
			Invalidate();
		}

		public void Invalidate() { FlagDirty(); }

		/// <summary>
		/// The index of the first known bounds equal to the item, or -1.
		/// </summary>
		public int IndexOf( Rectangle item )
		{
			foreach ( var entry in boundsEntries.OrderBy( e => e.Key ) )
				if ( entry.Value.Equals( item ) )
					return entry.Key;
			return -1;
		}

		public bool Contains( Rectangle item ) { return IndexOf( item ) >= 0; }

		public bool Remove( Rectangle item )
		{
			int index = IndexOf( item );
			if ( index >= 0 )
				RemoveAt( index );
			return index >= 0;
		}

		/// <summary>
		/// The known bounds in index order.
		/// </summary>
		public IEnumerator<Rectangle> GetEnumerator()
		{
			return boundsEntries.OrderBy( e => e.Key ).Select( e => e.Value ).GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

		/// <summary>
		/// Updates the content bounds only when they were flagged dirty since the last update.
		/// </summary>
		void ValidateContentBounds()
		{
			if ( needUpdateContentBounds )
			{
				UpdateContentBounds();
				needUpdateContentBounds = false;
			}
		}

		public void CopyTo( Rectangle[] array, int arrayIndex ) { }

		public void Draw( Graphics graphics)
		{
		}

		void SetAtIndex( int index, Rectangle bounds, bool updateKnownRange = true )
		{
		}

		public BoundsTracker()
		{
		}

		/// <summary>
		/// Updates the cached ContentBounds property.
		/// This is a costy operation, so it will only be performed again if the bounds tracked haven't
		/// changed since the last time it was invoked.
		/// </summary>
		void UpdateContentBounds()
		{
		}
	}
}
