using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine;
using Ixtarex.Util;


namespace Game.Scripts.TenLevelChallengePianoFeature
{

	/// <summary>
	/// Sets up one jump between two key indices and starts it.
	/// </summary>
	[Component("Scripts/TenLevelChallenge/CharacterMovementController")]
	public class CharacterMovementController : Component
	{
		#region Components
		private Movement _movement;
		private AnimationSequenceSelector _animationSequenceSelector;
		#endregion

		#region Properties
		public Movement Movement { set => _movement = value; }
		public AnimationSequenceSelector AnimationSequenceSelector { set => _animationSequenceSelector = value; }
		public int JumpFromKeyPositionIndex
		{
			set => _jumpFromKeyPositionIndex = value;
			get => _jumpFromKeyPositionIndex;
		}
		public int JumpToKeyPositionIndex
		{
			set => _jumpToKeyPositionIndex = value;
			get => _jumpToKeyPositionIndex;
		}
		#endregion

		#region Variables
		private int _jumpFromKeyPositionIndex;
		private int _jumpToKeyPositionIndex;
		#endregion

		[Verb]
		public void Init()
		{
			InitMovement();
		}

		[Verb]
		public void StartJump()
		{
			_movement.Start();
			Animate();
		}

		private void Animate()
		{
			// Every sequence in the list is played; the ranges are not consulted here.
			foreach (var item in _animationSequenceSelector.AllComponentByRange)
			{
				item.Component.PlayAnimationSequence();
			}
		}

		private void InitMovement()
		{
			// Movement.InitTransitionNodes reads these scales as the first and last scale nodes.
			// Set them before that runs.
			_movement.KeyPositions[_jumpFromKeyPositionIndex].LocalScale = new Vector3(1.0f, 0.5f, 1.0f);
			_movement.KeyPositions[_jumpToKeyPositionIndex].LocalScale = new Vector3(1.2f, 0.6f, 1.2f);

			// Both indices must lie within Movement.KeyPositions.
			_movement.StartKeyIndex = _jumpFromKeyPositionIndex;
			_movement.EndKeyIndex = _jumpToKeyPositionIndex;
		}

		/// <summary>
		/// The world positions of the keys the character moves between, in key order.
		/// </summary>
		public List<Vector3> PositionWorldSpaces => _movement.KeyPositions.Select(key => key.Transform.Position).ToList();

		/// <summary>
		/// Walks the character from the key nearest its position to the key at the target position.
		/// </summary>
		public void PlayWalkToNextPosition(Vector3 currentPosition, Vector3 targetPosition)
		{
			SetJump(currentPosition, targetPosition);
			Init();
			StartJump();
		}

		/// <summary>
		/// Sets the jump from the first position to the second up, without starting it.
		/// </summary>
		public void JumpToFirstPosition(Vector3 firstPosition, Vector3 secondPosition)
		{
			SetJump(firstPosition, secondPosition);
			Init();
		}

		private void SetJump(Vector3 from, Vector3 to)
		{
			var positions = PositionWorldSpaces;
			int Nearest(Vector3 position) => positions.IndexOf(positions.OrderBy(key => Vector3.Distance(key, position)).First());
			_jumpFromKeyPositionIndex = Nearest(from);
			_jumpToKeyPositionIndex = Nearest(to);
		}
	}

}
