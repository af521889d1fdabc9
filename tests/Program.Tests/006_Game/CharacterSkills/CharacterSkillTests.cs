using System.Linq;
using Game.Characters;
using Game.CharacterSkills;
using Game.DataTables;
using Game.Scripts;
using Game.Scripts.CharacterSkills;
using Game.Scripts.Events;
using Ixtarex.Engine;
using Program.Tests.GameModel;
using Xunit;

namespace Program.Tests.GameBoard
{
	/// <summary>
	/// G10: the cluster a player's move collects charges the skill of the character that landed for
	/// the level; a skill fires only on a full meter, then takes the board's largest colour of tiles
	/// and collects them as a skill does.
	/// </summary>
	[Collection("Start")]
	public class CharacterSkillTests
	{
		[Fact]
		public void APlayersClustersChargeTheSkillAndAFullMeterFiresItOnTheLargestColour()
		{
			GameRun.InWorld(application =>
			{
				var world = application.World;
				var logic = GameLogicTests.LoadLevel(application, 20);
				var table = DataTableTests.AddTable<CharacterDataTable>(application, @"[ { ""Id"": ""g10hero"", ""Exclusive"": true } ]");
				RewardFacadeTests.AddPlayer(application);
				var hero = table["g10hero"];
				var characters = new GameObject(world, "Characters");
				world.Root.AddChild(characters);
				var manager = characters.AddComponent<CharacterManager>();
				manager.SelectedCharacter = hero;
				logic.GameObject.AddComponent<SkillCharge>().NumTilesToChargeSkillAnyBall = 4;
				// The character's object as its template makes it: with its skill.
				var skill = CharacterFactory.Instance.GetCharacterObject(hero).AddComponent<DonaldSkill>();
				var landing = new GameObject(world, "Landing");
				characters.AddChild(landing);
				landing.AddComponent<CharacterLanding>();
				var tilesObject = new GameObject(world, "Tiles");
				logic.Level.GameObject.AddChild(tilesObject);
				tilesObject.AddComponent<TilesParent>();
				Tile Colour(Tile tile, string colour)
				{
					tile.GameObject.AddComponent<Game.Components.Tag>().TagName = colour;
					logic.Level.AddTile(tile);
					return tile;
				}
				var leaves = GameLogicTests.NewCluster(application, 3).Select(t => Colour(t, "leaf")).ToList();
				Tile Ball(int i)
				{
					var ball = new GameObject(world, "Berry" + i);
					ball.AddComponent<RigidBody2D>();
					ball.AddComponent<MaterialComponent>();
					return Colour(ball.AddComponent<Tile>(), "berry");
				}
				var berries = Enumerable.Range(0, 3).Select(Ball).ToList();
				var activated = 0;
				EventManager.Instance.OnSkillActivated += cluster => activated++;

				EventManager.Instance.OnCharacterLandedOnTopScene(landing);
				EventManager.Instance.OnLevelStarted();
				Assert.Same(skill, manager.Character.Skill);

				leaves[0].OnPointerDown();
				Assert.Equal(3, skill.SkillScore);
				skill.Prepare();
				Assert.Equal(0, activated);

				SkillCharge.ChargeSkill();
				skill.Prepare();

				Assert.Equal(1, activated);
				Assert.Equal(0, skill.SkillScore);
				Assert.Equal(CharacterSkill.CharacterSkillState.Idle, skill.State);
				Assert.All(berries, b => Assert.True(b.IsBeingCollectedBySkill && b.IsBeingCollected));
				Assert.False(leaves[1].IsBeingCollectedBySkill);
			});
		}
	}
}
