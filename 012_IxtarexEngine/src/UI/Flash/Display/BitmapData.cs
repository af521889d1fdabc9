/*
 * Wraps a native bitmap object and keeps its managed width and height in step with it. A disposed
 * bitmap is one whose NativeBitmapData is null, and most public drawing and query members then
 * return silently, null or IntPtr.Zero. SetRegion and SetDisplaySize don't touch the native bitmap
 * at once. They append a closure to pendingOps and report the bitmap dirty to FlashEngine, which
 * later calls UploadPixelData to run the closures in order. Draw first copies a source that shows
 * the main render target's colour texture into a temporary bitmap, then draws from that copy.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Ixtarex.Engine.UI.Flash.Geom;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;

namespace Ixtarex.Engine.UI.Flash.Display
{
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public partial class BitmapData : IDisposable
	{
		/// <summary>
		/// Backing fields for the properties below; their setters are private, so only the
		/// constructors, FromFile and queued ops change them.
		/// </summary>
		int width;
		int height;

		bool mutable;
		bool transparent;

		public int Width { [MethodImpl(MethodImplOptions.NoInlining)] private set { this.width = value; } [MethodImpl(MethodImplOptions.NoInlining)] get { return this.width; } }

		public int Height { [MethodImpl(MethodImplOptions.NoInlining)] private set { this.height = value; } [MethodImpl(MethodImplOptions.NoInlining)] get { return this.height; } }

		public bool Mutable { [MethodImpl(MethodImplOptions.NoInlining)] private set { this.mutable = value; } [MethodImpl(MethodImplOptions.NoInlining)] get { return this.mutable; } }

		public bool Transparent { [MethodImpl(MethodImplOptions.NoInlining)] private set { this.transparent = value; } [MethodImpl(MethodImplOptions.NoInlining)] get { return this.transparent; } }

		/// <summary>
		/// Path and the handles below read through to the native bitmap and give null or
		/// IntPtr.Zero once it has been disposed.
		/// </summary>
		public string Path { [MethodImpl(MethodImplOptions.NoInlining)] get { return NativeBitmapData?.Path; } }

		public IntPtr TextureHandle { [MethodImpl(MethodImplOptions.NoInlining)] get { return NativeBitmapData != null ? NativeBitmapData.TextureHandle : IntPtr.Zero; } }

		/// <summary>
		/// Ignored once the bitmap is disposed, as there is no native object left to take the
		/// value.
		/// </summary>
		public bool CanUseTextureAtlas { [MethodImpl(MethodImplOptions.NoInlining)] set { if (NativeBitmapData != null) NativeBitmapData.CanUseTextureAtlas = value; } }

		internal IntPtr BitmapInfoHandle { [MethodImpl(MethodImplOptions.NoInlining)] get { return NativeBitmapData != null ? NativeBitmapData.BitmapInfoHandle : IntPtr.Zero; } }

		internal NativeBitmapData NativeBitmapData { [MethodImpl(MethodImplOptions.NoInlining)] private set; [MethodImpl(MethodImplOptions.NoInlining)] get; }

		/// <summary>
		/// True once Dispose has released the native bitmap.
		/// </summary>
		public bool IsDisposed => NativeBitmapData == null;
    
		[MethodImpl(MethodImplOptions.NoInlining)]
		public BitmapData(int width, int height, bool transparent = true)
		{
			this.Width = width;
			this.Height = height;
			this.Transparent = transparent;
			this.NativeBitmapData = new NativeBitmapData();
			this.NativeBitmapData.Init(width, height, transparent, BitmapDataWrapMode.DEFAULT);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal BitmapData(int width, int height, bool transparent, BitmapDataWrapMode wrapMode)
		{
			this.Width = width;
			this.Height = height;
			this.Transparent = transparent;
			this.NativeBitmapData = new NativeBitmapData();
			this.NativeBitmapData.Init(width, height, transparent, wrapMode);
		}

		/// <summary>
		/// Adopts a native bitmap that is already initialised; width, height and the flags keep
		/// their defaults of zero and false unless the caller sets them, as FromFile does.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal BitmapData(NativeBitmapData native)
		{
			this.NativeBitmapData = native;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetRegion(float x1, float y1, float x2, float y2)
		{
			if (this.pendingOps == null) 
			{
				this.pendingOps = new List<Action>();
			}
			// The region is applied on the next upload, not now, and the bitmap may be disposed by
			// then, so the op checks first. Width and height are truncated toward zero: x1 10 and
			// x2 74.9 give a width of 64, and x2 below x1 gives a negative width.
			this.pendingOps.Add(delegate
			{
				if (this.IsDisposed)
				{
					return;
				}
				this.NativeBitmapData.SetRegion(new Vector2(x1, y1), new Vector2(x2, y2));
        this.Width = (int)(x2 - x1);
        this.Height = (int)(y2 - y1);
			});
			// With no engine instance nobody is told, and the op waits in pendingOps until
			// UploadPixelData is called.
			FlashEngine.Instance?.QueueDirtyBitmapData(this);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetDisplaySize(int width, int height)
		{
			if (this.pendingOps == null)
			{
				this.pendingOps = new List<Action>();
			}
			// Queued like SetRegion, so the new size reaches the native bitmap, Width and Height
			// only at the next upload.
			this.pendingOps.Add(delegate
			{
				if (this.IsDisposed)
				{
					return;
				}
				this.NativeBitmapData.SetDisplaySize(width, height);
        this.Width = width;
        this.Height = height;
			});
			FlashEngine.Instance?.QueueDirtyBitmapData(this);
		}

		public static BitmapData OpaqueIcon { [MethodImpl(MethodImplOptions.NoInlining)] get; }

		#region As methods

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Draw(DisplayObject source, Matrix? matrix = null, ColorTransform? colorTransform = null)
		{
			if (this.IsDisposed)
			{
				return;
			}
			if (source == null)
			{
				throw new UIInvalidArgument("Source display object cannot be null.");
			}
			BitmapData bmpData = null;
			// A source without bitmap data is read through its render handler; sourceData is then
			// null and the native Draw below is skipped.
			if(source.BitmapData == null)      
			{ 
			  this.NativeBitmapData.CopyPixels(source.GetRenderHandler(), matrix, colorTransform, source.Display);
			}

			BitmapData sourceData = source.BitmapData;
			// A source that shows the main render target's colour texture is first copied into a
			// temporary bitmap of the same size. With no main target the right side is null, the
			// lifted comparison is false, and no copy is made.
			if (sourceData != null && sourceData.TextureHandle == ((INativeReference)RenderTarget.Main?.ColorTexture)?.Self)
			{
				bmpData = new BitmapData(sourceData.Width, sourceData.Height, transparent: true);
				bmpData.CopyPixels(source);
				sourceData = bmpData;
			}
			if (sourceData != null)
			{
				this.NativeBitmapData.Draw(sourceData.NativeBitmapData, matrix, colorTransform, source.BlendMode);
			}
			// The temporary copy is only needed for the draw call above and is released here.
			if (bmpData != null)
			{
				bmpData.Dispose();
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void CopyPixels(DisplayObject source, Matrix? matrix = null, ColorTransform? colorTransform = null)
		{
			if (this.IsDisposed)
			{
				return;
			}
			if (source == null)
			{
				throw new UIInvalidArgument("Source display object cannot be null.");
			}
			this.NativeBitmapData.CopyPixels(source.GetRenderHandler(), matrix, colorTransform, source.Display);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Clear()
		{
			if (!this.IsDisposed)
			{
				this.NativeBitmapData.Clear();
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void FillRect(Rectangle rect, Color32 color)
		{
			if (this.IsDisposed)
			{
				return;
			}
			// The uint overload reads rgb as 0xRRGGBB, drawn opaque.
			this.NativeBitmapData.FillRect(rect.x, rect.y, rect.width, rect.height, color);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void FillRect(Rectangle rect, uint rgb)
		{
			if (this.IsDisposed)
			{
				return;
			}
			// Splits 0xRRGGBB with shifts and byte casts: 0x3366CC gives red 0x33, green 0x66 and
			// blue 0xCC, and any bits above the low 24 are dropped by the casts.
			this.NativeBitmapData.FillRect(rect.x, rect.y, rect.width, rect.height, new Color32((byte)(rgb >> 16), (byte)(rgb >> 8), (byte)rgb));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetPixel(float x, float y, Color32 color)
		{
			if (!this.IsDisposed)
			{
				this.NativeBitmapData.SetPixel(x, y, color);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Scroll(int x, int y)
		{
			if (!this.IsDisposed)
			{
			  this.NativeBitmapData.Scroll(x, y);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Save(string filename)
		{
			if (!this.IsDisposed)
			{
				this.NativeBitmapData.Save(filename);
			}
		}

		#endregion

		#region Input & Render

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void RenderList(IntPtr renderHandler) 
		{
			RenderProxyIface.BeginDisplayData();
			this.NativeBitmapData.RenderList(renderHandler);
			RenderProxyIface.EndDisplayData();
		}

		internal void Display(IntPtr renderHandler, DisplayParams displayParams)
		{
			// The native display offsets are multiplied by the screen scale, so an X offset of 5
			// with ScreenScaleX 2 moves RenderX by 10. displayParams is a struct copy, so the
			// caller's value stays unchanged.
			if (this.NativeBitmapData.DisplayXOff != 0 || this.NativeBitmapData.DisplayYOff != 0)
			{
				displayParams.RenderX += RenderProxyIface.ScreenScaleX * this.NativeBitmapData.DisplayXOff;
				displayParams.RenderY += RenderProxyIface.ScreenScaleY * this.NativeBitmapData.DisplayYOff;

			}
			this.NativeBitmapData.Display(renderHandler, displayParams, 1f, 1f);
		}

		internal void DisplayAlphaMask(IntPtr renderHandler, DisplayParams displayParams, BitmapData mask, Matrix maskWorldMatrix)
		{
			// mask must be non-null; its native bitmap and info handle are passed along with its
			// world matrix.
			NativeBitmapData.DisplayAlphaMask(renderHandler, displayParams, mask.NativeBitmapData, mask.BitmapInfoHandle, maskWorldMatrix);
		}

		#endregion

		#region Dispose

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Dispose()
		{
			// A second call finds NativeBitmapData null and does nothing.
			if (this.IsDisposed)
				return;

			this.DisposeResources();
		}

		private List<Action> pendingOps;

		/// <summary>
		/// Runs the changes queued since the last upload, in order; FlashEngine calls it for each
		/// bitmap it was told is dirty.
		/// </summary>
		internal void UploadPixelData()
		{
			// The list is taken and the field cleared before the ops run. An op queued meanwhile
			// then starts a new list instead of changing the one being iterated, and the next
			// upload sees only later ops.
			var ops = pendingOps;
			pendingOps = null;
			if (ops == null)
				return;
			foreach (var op in ops)
				op();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void DisposeResources()
		{
			NativeBitmapData.Dispose();
			NativeBitmapData = null;
		}

		#endregion

		/// <summary>
		/// The image file at the path as a bitmap of its size, or null when it can't be read.
		/// </summary>
		internal static BitmapData FromFile(string path)
		{
			// On failure the native object is released here, since no BitmapData takes ownership
			// of it.
			var native = new NativeBitmapData();
			if (!native.InitFromFile(path))
			{
				native.Dispose();
				return null;
			}
			return new BitmapData(native) { Width = native.Width, Height = native.Height };
		}
	}

	internal class BitmapDataManager
	{
		static BitmapData opaqueMask;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public BitmapDataManager()
		{
		}
	}
}
