using System;

namespace Ixtarex.Templates
{
	public partial struct TName : IEquatable<TName>
	{
		TNameType type;
		string name;
		
		public TName(string name, TNameType type)
		{
			this.name = name;
			this.type = type;
		}
		
		public static TName Empty
		{
			get
			{
				// Empty has a null name typed as Integer, not an empty string.
				TNameType type = TNameType.Integer;
				return new TName(null, type);
			}
		}
		
		public string Name
		{
			get
			{
				return this.name;
			}
		}
		
		public TNameType Type
		{
			get
			{
				return this.type;
			}
		}
	}
}
