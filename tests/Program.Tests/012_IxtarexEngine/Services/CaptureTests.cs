/*
 * Tests audio capture's WavWriter and two native-facing objects, a video and a screenshot. The
 * WAVE tests write into a MemoryStream and read the bytes back in order, so each assertion pins
 * one header field at its offset. The native tests install an UnmanagedCallersOnly function as the
 * override for one native entry point and record what the engine passes to it in a static field.
 * They then clear the override in finally, so the next test starts without it.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using Ixtarex.Engine;
using Program.Tests.Physics;
using Xunit;

namespace Program.Tests.Services
{
	/// <summary>
	/// Captured audio is written as a WAVE file: the RIFF block, the format block and one data
	/// block a call, each with its length, odd lengths padded; samples need the header first.
	/// </summary>
	public class CaptureTests
	{
		/// <summary>
		/// Every focus call the native entry receives, in order. It is static because an
		/// UnmanagedCallersOnly method must be static and so cannot reach instance state, and it is
		/// cleared before each run.
		/// </summary>
		static readonly System.Collections.Generic.List<(IntPtr Video, int HasFocus)> focusCalls = new System.Collections.Generic.List<(IntPtr, int)>();

		[UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvCdecl) })]
		static void SetFocus(IntPtr video, int hasFocus)
		{
			focusCalls.Add((video, hasFocus));
		}

		/// <summary>
		/// A video tells the native player when the app's window loses and gains the focus,
		/// until it is disposed.
		/// </summary>
		[Fact]
		public unsafe void AVideoFollowsTheAppsFocusUntilItIsDisposed()
		{
			Stubs.NativeStandIn.Map(typeof(GameObject).Assembly);
			// The function pointer's signature must match SetFocus exactly; the cast to IntPtr is
			// the form the override table stores.
			StandInOverrides.Set("NativeVideo2_SetFocus", (IntPtr)(delegate* unmanaged[Cdecl]<IntPtr, int, void>)&SetFocus);
			// The focus handlers are private statics, so they are reached by reflection and
			// invoked with no target and no arguments.
			MethodInfo lost = typeof(AppLifecycle).GetMethod("OnApplicationWindowFocusLost", BindingFlags.NonPublic | BindingFlags.Static);
			MethodInfo gained = typeof(AppLifecycle).GetMethod("OnApplicationWindowFocusGained", BindingFlags.NonPublic | BindingFlags.Static);
			focusCalls.Clear();
			try
			{
				var video = (NativeVideo2)Activator.CreateInstance(typeof(NativeVideo2), true);
				IntPtr self = ((INativeReference)video).Self;

				// Lost records (self, 0) and gained records (self, 1). After Dispose the second
				// lost must record nothing, so exactly two entries are expected.
				lost.Invoke(null, null);
				gained.Invoke(null, null);
				video.Dispose();
				lost.Invoke(null, null);

				Assert.Equal(new[] { (self, 0), (self, 1) }, focusCalls);
			}
			finally
			{
				// Raises gained again so the app's focus is not left lost for later tests,
				// whatever the assertions did.
				gained.Invoke(null, null);
				StandInOverrides.Set("NativeVideo2_SetFocus", IntPtr.Zero);
			}
		}

		[Fact]
		public void WaveFileHoldsHeaderFormatAndSamplesWithTheirLengths()
		{
			var stream = new MemoryStream();
			using (var wav = new WavWriter(stream, true))
			{
				wav.WriteHeader(WavWriter.AudioFormat.PCM, 2, 16, 44100);
				wav.WriteSampleData(new byte[] { 1, 2, 3, 4 });
			}
			var reader = new BinaryReader(new MemoryStream(stream.ToArray()));

			Assert.Equal("RIFF", Encoding.ASCII.GetString(reader.ReadBytes(4)));
			// The RIFF size counts everything after its own 8 bytes: 4 for WAVE, 8 + 16 for the
			// format block and 8 + 4 for the data block, 40 in all.
			Assert.Equal(4 + 8 + 16 + 8 + 4, reader.ReadInt32());
			Assert.Equal("WAVE", Encoding.ASCII.GetString(reader.ReadBytes(4)));
			Assert.Equal("fmt ", Encoding.ASCII.GetString(reader.ReadBytes(4)));
			Assert.Equal(16, reader.ReadInt32());
			Assert.Equal(1, reader.ReadUInt16());
			Assert.Equal(2, reader.ReadUInt16());
			Assert.Equal(44100, reader.ReadInt32());
			// Byte rate is 44100 samples × 2 channels × 2 bytes = 176400; the block align that
			// follows is 2 × 2 = 4.
			Assert.Equal(176400, reader.ReadInt32());
			Assert.Equal(4, reader.ReadUInt16());
			Assert.Equal(16, reader.ReadUInt16());
			Assert.Equal("data", Encoding.ASCII.GetString(reader.ReadBytes(4)));
			Assert.Equal(4, reader.ReadInt32());
			Assert.Equal(new byte[] { 1, 2, 3, 4 }, reader.ReadBytes(4));
			// Nothing may follow the 4 sample bytes; the reader must stop exactly at the stream's
			// end.
			Assert.Equal(stream.Length, reader.BaseStream.Position);
		}

		[Fact]
		public void SamplesBeforeTheHeaderAreRefusedAndOddBlocksArePadded()
		{
			var stream = new MemoryStream();
			var wav = new WavWriter(stream, true);
			// Before WriteHeader no format is known, so sample data is refused.
			Assert.Throws<InvalidOperationException>(() => wav.WriteSampleData(new byte[] { 1 }));

			wav.WriteHeader(WavWriter.AudioFormat.Float, 1, 32, 8000);
			wav.WriteSampleData(new byte[] { 7, 8, 9 });
			wav.Close();
			byte[] bytes = stream.ToArray();

			// 12 for the RIFF header, 24 for the format block, 8 for the data header, 3 samples
			// and 1 pad byte make 48, since an odd-length block is padded to an even length.
			Assert.Equal(12 + 24 + 8 + 3 + 1, bytes.Length);
			Assert.Equal(bytes.Length - 8, BitConverter.ToInt32(bytes, 4));
			// Offset 40 is the data length field (12 + 24 + 4). It holds 3, the unpadded length,
			// while the pad byte is still written as zero.
			Assert.Equal(3, BitConverter.ToInt32(bytes, 40));
			Assert.Equal(0, bytes[bytes.Length - 1]);
		}

		/// <summary>
		/// Receives the callback pointer the screenshot hands to its native construct entry.
		/// </summary>
		static IntPtr renderCallback;

		[UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvCdecl) })]
		static IntPtr ConstructScreenshot(IntPtr callback)
		{
			renderCallback = callback;
			// A zero handle is returned; the test only looks at the callback.
			return IntPtr.Zero;
		}

		/// <summary>
		/// A screenshot hands the native core the callback that draws the frame to capture; with
		/// no view to draw, it answers that nothing was drawn.
		/// </summary>
		[Fact]
		public unsafe void AScreenshotHandsTheNativeCoreItsRenderCallback()
		{
			Stubs.NativeStandIn.Map(typeof(GameObject).Assembly);
			renderCallback = IntPtr.Zero;
			StandInOverrides.Set("NativeScreenshot_Construct", (IntPtr)(delegate* unmanaged[Cdecl]<IntPtr, IntPtr>)&ConstructScreenshot);
			try
			{
				using (new NativeScreenshot())
				{
					Assert.NotEqual(IntPtr.Zero, renderCallback);
					Assert.Null(MainView.View);
					// Calls the render callback the way the native side would; with MainView.View
					// null it answers 0.
					Assert.Equal(0, ((delegate* unmanaged[Cdecl]<byte>)renderCallback)());
				}
			}
			finally
			{
				StandInOverrides.Set("NativeScreenshot_Construct", IntPtr.Zero);
			}
		}
	}
}
