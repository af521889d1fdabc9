using System.Collections.Generic;
using Ixtarex.Aspects;
using Xunit;

namespace Program.Tests.Aspects
{
	/// <summary>
	/// The fast-access dispatch, through classes written the way the generated ones are (no class
	/// of the first commit that implements IFastAccess builds yet): a caller computes the token of
	/// a member's name, and SetFastValue finds the member from its map or by reflection.
	/// </summary>
	public class FastAccessTests
	{
		// As 013's screens: the map is keyed by level and name, the lookup writes (level, token).
		private class Screen : IFastAccess
		{
			private static Dictionary<FastTokenKey, int> __FastAccessMap = new Dictionary<FastTokenKey, int>() {
				{ new FastTokenKey(FastTokenKey.LevelType.Level2, "textTitle", false, false), 0x000000f1 },
			};

			public string textTitle;

			void IFastAccess.SetFastValue(int token, int level, object value)
			{
				int memberIdx;
				if (__FastAccessMap.TryGetValue(new FastTokenKey(level, token), out memberIdx))
				{
					switch (memberIdx)
					{
						case 0x000000f1: textTitle = (string)value; break;
					}
				}
			}
		}

		// As 006's TileData: the map is keyed by name, level and type, the lookup writes (token, level).
		private class Tile : IFastAccess
		{
			private static Dictionary<FastTokenKey, int> __FastAccessMap = new Dictionary<FastTokenKey, int>() {
				{ new FastTokenKey("HintFadeTime", 1, typeof(Tile)), 0 },
			};

			public float HintFadeTime;

			void IFastAccess.SetFastValue(int token, int level, object value)
			{
				switch (__FastAccessMap[new FastTokenKey(token, level)])
				{
					case 0: this.HintFadeTime = (float)value; break;
					default: throw new InvalidFastTokenException(typeof(Tile), "token");
				}
			}
		}

		private class CritterBase
		{
			private int health;

			public int Health
			{
				get { return health; }
			}
		}

		// As 006's Critter: no map of its own, the helper sets the member by reflection.
		private class Critter : CritterBase, IFastAccess
		{
			private static Dictionary<FastTokenKey, int> __FastAccessMap;

			public string Name { get; set; }

			void IFastAccess.SetFastValue(int token, int level, object value)
			{
				FastAccess.SetFastValue<Critter>(Critter.__FastAccessMap, this, token, level, value);
			}
		}

		// As 013's Narrative: no case of its own, every token goes to the fallback.
		private class Narrative : IFastAccess
		{
			private static Dictionary<FastTokenKey, int> __FastAccessMap = new Dictionary<FastTokenKey, int>() {
				{ new FastTokenKey("title", 0), 3 },
			};

			private string title;

			public string Title
			{
				get { return title; }
			}

			void IFastAccess.SetFastValue(int token, int level, object value)
			{
				switch (this.FastGetTokenKey(token, level))
				{
					default:
					{
						this.FastSetFallback(token, level, value);
						break;
					}
				}
			}
		}

		// As 006's AntiTimeHack: a component that implements IFastAccess again hands the tokens it
		// has no case for on to Component's own (base.SetFastValue).
		private class Clock : Ixtarex.Engine.Component, IFastAccess
		{
			public float Limit;

			void IFastAccess.SetFastValue(int token, int level, object value)
			{
				if (token == FastTokenKey.Compute("Limit", 0).token)
					this.Limit = (float)value;
				else
					base.SetFastValue(token, level, value);
			}
		}

		private static void Set(IFastAccess target, string name, int level, object value)
		{
			target.SetFastValue(FastTokenKey.Compute(name, level).token, level, value);
		}

		[Fact]
		public void GeneratedMapsFindTheirMemberWhicheverOrderTheyWriteTheKeyIn()
		{
			var screen = new Screen();
			var tile = new Tile();

			Set(screen, "textTitle", (int)FastTokenKey.LevelType.Level2, "Hello");
			Set(tile, "HintFadeTime", 1, 0.5f);
			Set(screen, "textTitle", 0, "other level");

			Assert.Equal("Hello", screen.textTitle);
			Assert.Equal(0.5f, tile.HintFadeTime);
			Assert.Throws<KeyNotFoundException>(() => Set(tile, "SelectionIndicator", 1, null));
		}

		[Fact]
		public void ClassesWithoutCasesSetTheMemberByReflection()
		{
			var critter = new Critter();
			var narrative = new Narrative();

			Set(critter, "Name", 0, "Beaver");
			Set(critter, "health", 0, 3);
			Set(critter, "unknown", 0, 3);
			Set(narrative, "title", 0, "Chapter 1");

			Assert.Equal("Beaver", critter.Name);
			Assert.Equal(3, critter.Health);
			Assert.Equal("Chapter 1", narrative.Title);
			Assert.Equal(3, narrative.FastGetTokenKey(FastTokenKey.Compute("title", 0).token, 0));
			Assert.Equal(-1, narrative.FastGetTokenKey(FastTokenKey.Compute("other", 0).token, 0));
		}

		[Fact]
		public void ComparerMapsWithTokensComputedBeforehandAreFoundByName()
		{
			var map = new Dictionary<FastTokenKey, int>(0, new FastTokenKeyEqualityComparer());
			map.Add(new FastTokenKey(110209137, "AdditionalLayerNames"), 110209137);

			int token;
			Assert.True(map.TryGetValue(FastTokenKey.CreateTokenKey("AdditionalLayerNames"), out token));
			Assert.Equal(110209137, token);
			Assert.False(map.ContainsKey(FastTokenKey.CreateTokenKey("Levels")));
		}

		[Fact]
		public void ComponentsHandTheTokensTheyHaveNoCaseForOnToComponent()
		{
			Stubs.NativeStandIn.Map(typeof(Ixtarex.Engine.MainLoop).Assembly);
			var clock = new Ixtarex.Engine.GameObject("holder").AddComponent<Clock>();

			Set(clock, "Limit", 0, 2f);
			// The token of Component's own case for Name.
			((IFastAccess)clock).SetFastValue(unchecked((int)0xC8F4ADFF), 0, "clock");

			Assert.Equal(2f, clock.Limit);
			Assert.Equal("clock", clock.Name);
		}
	}
}
