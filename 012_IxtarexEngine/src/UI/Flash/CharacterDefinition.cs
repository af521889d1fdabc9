using Ixtarex.Engine.UI.Flash.Display;

namespace Ixtarex.Engine.UI.Flash
{
	public abstract class CharacterDefinition
	{
		private SWFFile _SwfFile;

		public int CharacterID;


		public abstract DisplayObject CreateInstance();

		public CharacterDefinition(SWFFile swfFile, int charID)
		{
			this.SwfFile = swfFile;
			this.CharacterID = charID;
		}

		/// <summary>
		/// Drops the file reference. Overrides release their own data before calling this.
		/// </summary>
		public virtual void Dispose()
		{
			SwfFile = null;
		}

		public SWFFile SwfFile { get; private set; }

		/// <summary>
		/// The name the file exports this character under, or null.
		/// </summary>
		public string ExportName
		{
			get
			{
				string name = null;
				SwfFile?.symbolMapping?.TryGetValue(CharacterID, out name);
				return name;
			}
		}
	}


	public partial class BitmapDefinition : CharacterDefinition
	{
		BitmapData bitmapData = null;

		public BitmapDefinition(SWFFile swfFile, int charID, BitmapData bitmapData) : base(swfFile, charID)
		{
			this.bitmapData = bitmapData;
		}

		/// <summary>
		/// A bitmap showing this character's image; the definition keeps the image.
		/// </summary>
		public override DisplayObject CreateInstance()
		{
			return new Bitmap(bitmapData);
		}

		public override void Dispose()
		{
			// Nulling after disposal makes a repeated Dispose skip the bitmap.
			if (this.bitmapData != null)
			{
				this.bitmapData.Dispose();
				this.bitmapData = null;
			}

			base.Dispose();
		}
	}
}
