namespace Game.SaveData
{
	/// <summary>
	/// A saved text, read and set as a string.
	/// </summary>
	public class SavedString
	{
		public string InnerValue { get; set; }

		public static implicit operator SavedString(string value) => new SavedString { InnerValue = value };

		public static implicit operator string(SavedString value) => value?.InnerValue;
	}
}
