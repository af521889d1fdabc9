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
			nativeScreenshot.TakeScreenshot();
		}
		
		private void OnScreenshotTaken(NativeScreenshot sender)
		{
			// The texture is locked before its fields are read; Data receives the texture's
			// pointer, not copied pixels.
			sender.Texture.Lock();			
			Data = sender.Texture.data;
			Size = sender.Texture.dataSize;
			Width = sender.Texture.width;
			Height = sender.Texture.height;
			Stride = sender.Texture.stride;
			
			glitch.video.TextureEditor texEditor;	
			texEditor = new glitch.video.TextureEditor(sender.Texture);
			PixelFormat = texEditor.Format;			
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
