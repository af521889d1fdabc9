/*
 * Marker attributes for classes and properties with no logic of their own; whatever reads them by
 * reflection decides what they mean. Most carry no data. The file name attribute alone holds
 * settings: a tag and a filter fixed by its constructor, plus three flags set as named arguments.
 * NonCollectionAttribute applies to classes only, and the file name attribute carries it itself.
 */
using System;
using System.Runtime.CompilerServices;

namespace Ixtarex.Util
{
	[AttributeUsage( AttributeTargets.Class)]
	public class NonCollectionAttribute : Attribute
	{
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public NonCollectionAttribute()
		{}
	}
	
	/// <summary>
	/// AllowMultiple is left at its default of false, so a class or property takes at most one of
	/// these.
	/// </summary>
	[AttributeUsage( AttributeTargets.Class | AttributeTargets.Property)]
	[NonCollectionAttribute]
	public class FileNameAttribute : System.Attribute {
		/// <summary>
		/// With no arguments, Tag is "All" and Filter is "*.*"; any string, null included, is
		/// stored as given without a check.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public FileNameAttribute(string tag = "All", string filter = "*.*")
		{
			Tag = tag;
			Filter = filter;
		}

		/// <summary>
		/// The private setter means Tag and Filter can only come from the constructor. The flags
		/// below have public setters, so they are given as named arguments, as in
		/// [FileName(MustExist = true)].
		/// </summary>
		public string Tag
		{
		[MethodImpl(MethodImplOptions.NoInlining)]
			private set;
		[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		public string Filter
		{
		[MethodImpl(MethodImplOptions.NoInlining)]
			private set;
		[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		/// <summary>
		/// This flag and the two after it are false unless named where the attribute is applied.
		/// </summary>
		public bool MustExist
		{
		[MethodImpl(MethodImplOptions.NoInlining)]
			set;
		[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		public bool AuthorizeAllFiles
		{
		[MethodImpl(MethodImplOptions.NoInlining)]
			set;
		[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		public bool UpdateOnTextChange
		{
		[MethodImpl(MethodImplOptions.NoInlining)]
			set;
		[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}
	}

	[AttributeUsage( AttributeTargets.Class | AttributeTargets.Property)]
	public class FolderAttribute : System.Attribute {
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public FolderAttribute()
		{}
	}

	[AttributeUsage( AttributeTargets.Class | AttributeTargets.Property)]
	public class IconAttribute : System.Attribute {
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public IconAttribute()
		{}
	}

	/// <summary>
	/// Allowed on properties only, like each attribute after it in this file.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public class SoundAttribute : System.Attribute {
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public SoundAttribute()
		{}
	}

	[AttributeUsage( AttributeTargets.Property)]
	public class AnimationClipAttribute : System.Attribute {
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public AnimationClipAttribute()
		{}
	}


	[AttributeUsage( AttributeTargets.Property)]
	public class MorphemeAnimationClipAttribute : System.Attribute {

		[MethodImpl(MethodImplOptions.NoInlining)]
		public MorphemeAnimationClipAttribute()
		{}
	}

	[AttributeUsage( AttributeTargets.Property)]
	public class TextureAttribute : System.Attribute {

		[MethodImpl(MethodImplOptions.NoInlining)]
		public TextureAttribute()
		{}
	}

	[AttributeUsage( AttributeTargets.Property)]
	public class LocalizationStringAttribute : System.Attribute {

		[MethodImpl(MethodImplOptions.NoInlining)]
		public LocalizationStringAttribute()
		{}
	}



	[AttributeUsage(AttributeTargets.Property)]
	public class InfoTextAttribute : System.Attribute {
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public InfoTextAttribute()
		{}
	}

	[AttributeUsage(AttributeTargets.Property)]
	public class MultilineTextAttribute : System.Attribute {

		[MethodImpl(MethodImplOptions.NoInlining)]
		public MultilineTextAttribute()
		{}
	}
}
