using System.Collections.Generic;

namespace Game.Components
{
	/// <summary>
	/// The A/B test the player takes part in, when there is one: the properties of its test case
	/// switch features.
	/// </summary>
	public class ABTestManager
	{
		public static ABTestManager Instance { get; private set; }

		public static bool HasInstance() => Instance != null;

		public TestCase CurrentTestCase { get; private set; }

		public class TestCase
		{
			private readonly Dictionary<string, bool> properties = new Dictionary<string, bool>();

			/// <summary>
			/// False for a property that the case does not set.
			/// </summary>
			public bool GetPropertyBool(string name) => properties.TryGetValue(name, out bool value) && value;
		}
	}
}
