using System;

namespace Ixtarex.Engine.Automation
{
	public class Screenshot : IDisposable
	{
		NativeScreenshot nativeScreenshot;
		
		public IntPtr Data { get; private set; }
		public int Size { get; private set; }
		public int Width { get; private set; }
		public int Height { get; private set; }
		public int Stride { get; private set; }
		public glitch.video.E_PIXEL_FORMAT PixelFormat { get; private set; }
		
		public Screenshot()
		{
			nativeScreenshot = NativeScreenshot.instance;
			// Subscribes to the shared singleton here; Dispose must run to unsubscribe, or the
			// singleton keeps this object alive and keeps updating it.
			nativeScreenshot.OnScreenshotTaken += OnScreenshotTaken;
		}
		
		/// <summary>
		/// Take a screenshot immediately.
		/// </summary>
		public void Take()
		{
			// The properties change only when the OnScreenshotTaken callback fires.
			nativeScreenshot.Take();
		}
		
		private void OnScreenshotTaken(NativeScreenshot sender)
		{
			// Data receives the capture's pointer, not copied pixels.
			Data = sender.Data;
			Size = sender.Size;
			Width = sender.Width;
			Height = sender.Height;
			Stride = sender.Stride;
			PixelFormat = sender.PixelFormat;
		}
		
		/// <summary>
		/// Releases all resources used by this <see cref="Screenshot"/> object.
		/// </summary>
		public void Dispose()
		{
			nativeScreenshot.OnScreenshotTaken -= OnScreenshotTaken;
		}
	}
}
