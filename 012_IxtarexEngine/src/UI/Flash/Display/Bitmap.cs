using System;
using System.Collections.Generic;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Events;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;

namespace Ixtarex.Engine.UI.Flash.Display
{
	/// <summary>
	/// Represents a Bitmap widget.
	/// </summary>
	/// 
	/// <description>
	/// Bitmap class objects are used in order to display the images of .png format that are imported inside the scene.
	/// <para>Concerning the methods "SetRegion" and "SetDisplaySize", they are necessary due to the fact that any given 
	/// .png image may not respect the automatic scaling that is enabled into the design of the UI by default.</para>
	/// <para>This may be extremely useful for icons that are in .png format and are not scaling correctly on different resolutions.</para>
	/// </description>
	public class Bitmap : DisplayObject, IFastAccess
	{
		private BitmapData bitmapData;
		private bool autoDisposeBitmapData = false;

		public new BitmapData BitmapData
		{
			get { return this.bitmapData; }
			set
			{
				// Assigning the same data again is a no-op, so it neither disposes anything nor
				// reapplies the layout.
				if (this.bitmapData != value)
				{
					DisplayParams? disp = null;

					// Captures the current render position and size before the swap, so they can
					// be reapplied to the new data afterwards.
					if(this.Display != null)
           {
    	      disp = this.Display.Value;

            disp = new DisplayParams(disp.Value.RenderX, disp.Value.RenderY, disp.Value.RenderWidth, disp.Value.RenderHeight, false);
      		}
          
					// The old data is disposed only when this bitmap owns it. The incoming value
					// is never touched.
					if (this.bitmapData != null && this.autoDisposeBitmapData)
					{
					  System.IDisposable d = this.bitmapData;
					  d.Dispose();
					}

					this.bitmapData = value;
					// Only scale-9 data that has no bitmap of its own is marked for rebuild.
					if (this.internalScale9Data != null && this.internalScale9Data.BitmapData == null)
						this.Invalidate(RenderInvalidationState.Scale9);

          if(disp.HasValue)
          {
        	  this.UpdateRenderCoords(disp.Value);
          }	
				}
			}
		}

		/// <summary>
		/// Assigning Width or Height has no effect on a Bitmap.
		/// </summary>
		public override float Width
		{
			set { }
		}

		public override float Height
		{
			set { }
		}

		/// <summary>
		/// Discards the bitmap resource after rendering.
		/// </summary>
		public bool AutoDisposeBitmapData
		{
			// Ownership is checked when the data is replaced and when this bitmap is disposed.
			set { this.autoDisposeBitmapData = value; }
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public Bitmap(BitmapData bitmapData = null, bool autoDisposeBitmapData = false)
		{
			// The previous data is null at this point, so this assignment never disposes anything.
			this.BitmapData = bitmapData;
			this.AutoDisposeBitmapData = autoDisposeBitmapData;
		}

		internal override void DoDisplay(IntPtr renderHandler, DisplayParams displayParams)
		{
			if (this.bitmapData != null)
			{
        ColorTransform? clrtransform = null;
				// With a parent, this bitmap's own transform is kept and set back after drawing.
				// The current frame still uses this bitmap's own transform.
				if(Parent != null)
          clrtransform = this.ColorTransform;

				displayParams = displayParams.PatchColorTransform(this.ColorTransform);
				this.bitmapData.Display(renderHandler, displayParams);
        
        if(clrtransform != null)
          this.ColorTransform = clrtransform.Value;
			}

		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void Dispose()
		{
			if (!this.IsDisposed)
			{
				if (this.autoDisposeBitmapData && this.bitmapData != null)
					this.bitmapData.Dispose();

				base.Dispose();
			}
		}

#region IFastAccess implementation
    /// <summary>
    /// Each index here must match its case in SetFastValue below.
    /// </summary>
    private static Dictionary<FastTokenKey,int> __FastAccessMap = new Dictionary<FastTokenKey,int>
    {
    	{new FastTokenKey("filters",String.Empty),0},
    	{new FastTokenKey("targetPath",String.Empty),1},
    	{new FastTokenKey("_root." + "MovieClip", String.Empty),2},
    	{new FastTokenKey("bitmapData",String.Empty),3},
    	{new FastTokenKey("_focusrect",String.Empty),4},
    	{new FastTokenKey("scale9Grid",String.Empty),5},
    	{new FastTokenKey("softkeys",String.Empty),6}
    };

    private void ApplyBitmapData(BitmapData value)
    {
      this.BitmapData = value;
    }

    void IFastAccess.SetFastValue(int token, int level, object value)
    {
      // Values are cast directly, so a value of the wrong type throws InvalidCastException.
      // Unknown tokens are ignored.
      switch(token)
      {
    	  case 0: ApplyFilters((Filters.Filter[])value); break;
    	  case 1: ApplyTargetPath((string)value); break;
    	  case 2: ApplyRoot((string)value); break;
        case 3: ApplyBitmapData((BitmapData)value); break;
    	  case 4: ApplyFocusrect((Ixtarex.Engine.UI.Flash.Display.DisplayObject.MovieClipField.Focusrect)value); break;
    	  case 5: ApplyScale9Grid((Geom.Rectangle)value); break;
    	  case 6: ApplySoftkeys((DisplayObject.MovieClipField.Softkeys[])value); break;
      }
    }
#endregion
	}
}
