/*
 * An abstract cluster provider fixed to the Preview type: it hands out the tiles held in its area
 * list as the affected tiles and asks for the default ending action for every tile.
 */
using System;
using System.Collections.Generic;
using Game.Scripts.TapLogic;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Util;

namespace Game.Scripts {
public abstract class AreaBase : ClusterProviderBase {
	/// <summary>
	/// The initializer sets the type once, and with no setter it stays Preview for the object's
	/// lifetime.
	/// </summary>
	public override ClusterProviderType ProviderType { get; } = ClusterProviderType.Preview;

	[Setter] [Choice("Tags")] [System.ComponentModel.Category("Config")] public string TargetTag { set{} }

	[Setter] public bool MoveToVerticalCenter { set {} }

	[Setter] [VisibleIf( "MoveToVerticalCenter")]
	public float SmoothTimeInSeconds { set{} }

	[Setter] [VisibleIf( "MoveToVerticalCenter")]
	public float MaxSpeed { set{} }

	[Setter] [VisibleIf( "MoveToVerticalCenter")]
	public float TriggerDistance {
		set{}
	}

	[Setter] public Action<Tile> OnFinishCollection {
		set{}
	}

	private Dictionary<string, string> Tags {get;}

	/// <summary>
	/// The tiles that are in the area.
	/// </summary>
	public override IEnumerable<Tile> GetAffectedTiles() {
		// When no list is held, a new empty list is returned, so callers never receive null and
		// can enumerate at once.
		return tilesInArea ?? new List<Tile>();
	}

	/// <summary>
	/// An area asks for no particular ending action for the tiles it collects.
	/// </summary>
	public override EndingAction GetActionOnEnd(Tile tile) {
		// Gives the zero value of EndingAction, or null if it is a reference type.
		return default(EndingAction);
	}

	public override void OnUpdate() {}

	private void HandleMoveVerticalCenter(Tile tile, BoxCollider2D collider) {}

	private void FinishCollection(Tile tile) {}
	protected override void OnCreate() { }
	protected override void OnDestroy() { }
	private void OnTriggerEnter2D(Collider2D collider) {}
	private List<Tile> tilesInArea;
	private Dictionary<Tile, int> tilesToCenter;
	private Level level;
	private void MoveTileToVerticalCenter(Tile tile, BoxCollider2D collider, float distance) {}
}
}
