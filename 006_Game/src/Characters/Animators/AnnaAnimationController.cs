/*
 * Anna's animation controller throws at tiles one by one: each "Throw" animator event takes the
 * next tile from targets in turn and plays a melee motion whose hit runs the board skill biased
 * toward that tile.
 */
using System.Collections.Generic;
using Game.Scripts;
using Game.Scripts.TapLogic;
using Ixtarex.Aspects;
using Ixtarex.Engine;

namespace Game.Characters.Animators
{
	[Component("Animations/CharacterAnimationController/Anna", false)]
	public class AnnaAnimationController : CharacterAnimationController, IFastAccess
	{
		private List<Tile> targets;

		private int idx;

		[FastAccess]
		protected override void OnSkillClusterActivated(Cluster cluster)
		{
			// Each activation starts with an empty target list, while idx is carried over.
			targets = new List<Tile>();
			base.OnSkillClusterActivated(cluster);
			InitOrThrow(initialize: false);
		}

		[FastAccess]
		protected override void Animator_EventHandlers(object sender, AnimatorEventArgs e)
		{
			base.Animator_EventHandlers(sender, e);
			if (string.Compare(e.Name, "Throw", ignoreCase: true) == 0)
			{
				Throw(e);
			}
		}

		[FastAccess]
		private void Throw(AnimatorEventArgs e)
		{
			Tile targetTile = targets[idx];
			// Wraps round-robin: with three targets idx goes 0, 1, 2, 0.
			idx = (idx + 1) % targets.Count;
			MeleeAttackMotion meleeAttackMotion = new MeleeAttackMotion(skillClusterOrigin.First().GameObject, targetTile.GameObject, delegate
			{
				skillClusterTarget.TryExecuteBoardSkill(null, delegate(BoardState initialState)
				{
					initialState.IncreaseBoDt();
					// The aimed tile weighs 1000 against 1 for every other tile.
					initialState.SetImpactChancesModifier((Tile impactTile) => (impactTile != targetTile) ? 1f : 1000f, 11);
				}, base.OnAttackEnd);
			});
			meleeAttackMotion.ElasticSpeed = 2.4f;
			meleeAttackMotion.Origin = targetTile.GameObject.WorldPosition;
			meleeAttackMotion.WorldPositionOffset = hitWorldPositionOffset;
			meleeAttackMotion.Start();
		}
	}
}
