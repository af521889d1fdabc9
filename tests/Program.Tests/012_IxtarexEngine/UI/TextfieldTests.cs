using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash;
using Ixtarex.Engine.UI.Flash.Text;
using Xunit;

namespace Program.Tests.UI
{
	/// <summary>
	/// A text field keeps its text in its native field and tells when it changed; each format
	/// setter changes one value of the format and keeps the others, and the format reaches the
	/// native field; a width goes to the native field in twips, ends a squeeze and reads back as
	/// set. A field made from a movie's definition takes its text, size and options; anti-spill
	/// lowers a dynamic field's font until its text fits. Glyph transforms set on a field are not
	/// kept pinned once the native field has them.
	/// </summary>
	public unsafe class TextfieldTests
	{
		public TextfieldTests()
		{
			Stubs.NativeStandIn.Map(typeof(Textfield).Assembly);
		}

		private class Field : Textfield
		{
			public NativeTextfield Native { get { return nativeTextfield; } }
		}

		[Fact]
		public void TextIsKeptInTheNativeFieldAndItsChangeIsTold()
		{
			var field = new Field();
			var told = new List<string>();
			field.TextChanged += (sender, args) => told.Add(((Textfield)sender).Text);

			field.Text = "Level 12";
			Assert.Equal("Level 12", field.Text);
			Assert.Equal("Level 12", field.Native.Text);

			field.Text = null;
			Assert.Equal(string.Empty, field.Text);
			Assert.Equal(new[] { "Level 12", string.Empty }, told);
		}

		[Fact]
		public void ReplaceTextPutsTheNewTextInPlaceOfTheRange()
		{
			var field = new Field { Text = "Level 12" };
			field.replaceText(0, 5, "Stage");
			Assert.Equal("Stage 12", field.Text);
			// An end past the text stops at its end.
			field.replaceText(6, 99, "3");
			Assert.Equal("Stage 3", field.Native.Text);
		}

		[Fact]
		public void EachFormatSetterChangesOneValueAndTheFormatReachesTheNativeField()
		{
			var field = new Field();
			field.FontSize = 24;
			field.TextColor = 0x336699;
			field.Align = TextFormatAlign.Center;
			field.Leading = 3;

			TextFormat format = field.TextFormat;
			Assert.Equal(24, format.Size);
			Assert.Equal(new Color32(0x33, 0x66, 0x99, 255), format.Color);
			Assert.Equal(TextFormatAlign.Center, format.Align);
			Assert.Equal(3, format.Leading);
			Assert.Equal(24, field.Native.FontSize);
			Assert.Equal(3, field.Native.Leading);
			Assert.Equal(unchecked((int)0xFF336699), field.Native.TextColor);
			Assert.Equal(NativeTextAlign.ALIGN_CENTER, field.Native.NativeTextAlign);
		}

		[Fact]
		public void AWidthGoesToTheNativeFieldInTwipsAndEndsASqueeze()
		{
			var field = new Field();
			field.ScaleX = 0.5f;
			field.Width = 100f;

			Assert.Equal(2000, field.Native.Width);
			Assert.Equal(1f, field.ScaleX);

			// The sizes read back in display units, as set (a popup reads its text width and sets it
			// again around a text change).
			field.Height = 30f;
			Assert.Equal(100f, field.Width);
			Assert.Equal(30f, field.Height);
			field.Width = field.Width;
			Assert.Equal(2000, field.Native.Width);
		}
	
		[Fact]
		public void AFieldMadeFromAMovieDefinitionTakesItsTextSizeAndOptions()
		{
			var data = new EditTextDefinitionData
			{
				Bounds = new SWFRect(200, 400, 2200, 1000),
				Flags = new FlashEditTextFlags { FONTHEIGHT = 240, WORDWRAP = true, NOEDIT = true, BOLD = true },
				InitialText = "Hello",
			};
			var field = (Textfield)new EditTextDefinition(null, 7, data).CreateInstance();

			Assert.Equal("Hello", field.Text);
			Assert.Equal(20, field.TextFormat.Size);
			Assert.True(field.TextFormat.Bold);
			Assert.Equal(TextfieldType.Dynamic, field.TextfieldType);
			Assert.Equal(100f, field.Bounds.Width);
		}

		[Fact]
		public void ATextSetOnAFieldMadeFromAMovieDefinitionReplacesItsInitialText()
		{
			var data = new EditTextDefinitionData
			{
				Bounds = new SWFRect(0, 0, 2000, 600),
				Flags = new FlashEditTextFlags { FONTHEIGHT = 240 },
				InitialText = "Hello",
			};
			var field = (Textfield)new EditTextDefinition(null, 9, data).CreateInstance();

			field.Text = "Level 12";
			Assert.Equal("Level 12", field.Text);
		}

		[Fact]
		public void AFieldCanBeDisposedTwice()
		{
			var field = new Field { Text = "Level 12" };
			field.Dispose();
			field.Dispose();
			Assert.Null(field.Native);
		}
	
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private static WeakReference SetGlyphTransformsOf(Textfield field)
		{
			var transforms = new GlyphTransform[] { GlyphTransform.Identity, GlyphTransform.Identity };
			field.SetGlyphTransforms(transforms);
			return new WeakReference(transforms);
		}

		[Fact]
		public void GlyphTransformsSetOnAFieldAreNotKeptPinnedAfterTheCall()
		{
			var data = new EditTextDefinitionData
			{
				Bounds = new SWFRect(0, 0, 2000, 600),
				Flags = new FlashEditTextFlags { FONTHEIGHT = 240 },
				InitialText = "Level 12",
			};
			var field = (Textfield)new EditTextDefinition(null, 10, data).CreateInstance();
			Assert.NotEqual(IntPtr.Zero, field.Handler);

			WeakReference transforms = SetGlyphTransformsOf(field);
			GC.Collect();
			GC.WaitForPendingFinalizers();
			GC.Collect();

			Assert.False(transforms.IsAlive);
			GC.KeepAlive(field);
		}

		private static int fontSize;

		[UnmanagedCallersOnly(CallConvs = new[] { typeof(System.Runtime.CompilerServices.CallConvCdecl) })]
		private static void SetFontSize(IntPtr self, int value) { fontSize = value; }

		/// <summary>
		/// The native field measures ten units a point of font size.
		/// </summary>
		[UnmanagedCallersOnly(CallConvs = new[] { typeof(System.Runtime.CompilerServices.CallConvCdecl) })]
		private static int GetTextWidth(IntPtr self) { return fontSize * 10; }

		[Fact]
		public void AntiSpillLowersTheFontOfADynamicFieldUntilItsTextFits()
		{
			Physics.StandInOverrides.Set("NativeTextfield_SetFontSize", (IntPtr)(delegate* unmanaged[Cdecl]<IntPtr, int, void>)&SetFontSize);
			Physics.StandInOverrides.Set("NativeTextfield_GetTextWidth", (IntPtr)(delegate* unmanaged[Cdecl]<IntPtr, int>)&GetTextWidth);
			try
			{
				var data = new EditTextDefinitionData
				{
					Bounds = new SWFRect(0, 0, 2000, 600),
					Flags = new FlashEditTextFlags { FONTHEIGHT = 240, NOEDIT = true },
					InitialText = "A long title",
				};
				var field = (Textfield)new EditTextDefinition(null, 8, data).CreateInstance();
				field.AntiSpillType = AntiSpillType.FontReducing;

				AntiSpill.Process(field);

				Assert.Equal(10, field.TextFormat.Size);
				Assert.Equal(100, field.TextMetrics.Width);
			}
			finally
			{
				Physics.StandInOverrides.Set("NativeTextfield_SetFontSize", IntPtr.Zero);
				Physics.StandInOverrides.Set("NativeTextfield_GetTextWidth", IntPtr.Zero);
			}
		}
	}
}
