/*
 * Moves an object along a run of key positions by feeding each key's local position and scale, as
 * nodes, into a position transition and a scale transition. Both transitions are chosen by the
 * run's length. Init sets both transitions up and adds the nodes; Start then starts them. The key
 * list and the two indices must be set before Init.
 */
using System.Collections.Generic;
using Game.Transitions;
using Ixtarex.Engine;
using Ixtarex.Util;


namespace Game.Scripts.TenLevelChallengePianoFeature
{

	[Component("Scripts/TenLevelChallenge/Movement")]
	public class Movement : Component
	{
		#region Components
		private PositionTransitioningSelector _positionTransitioningSelector;
		private ScaleTransitioningSelector _scaleTransitioningSelector;
		#endregion

		#region Properties
		public PositionTransitioningSelector PositionTransitioningSelector { set => _positionTransitioningSelector = value; }
		public ScaleTransitioningSelector ScaleTransitioningSelector { set => _scaleTransitioningSelector = value; }
		public List<GameObject> KeyPositions
		{
			set => _keyPositions = value;
			get => _keyPositions;
		}
		public int StartKeyIndex
		{
			set => _startKeyIndex = value;
			get => _startKeyIndex;
		}
		public int EndKeyIndex { 
			set => _endKeyIndex = value;
			get => _endKeyIndex;
		}

		/// <summary>
		/// Chosen afresh from MovementLength on every access, so changing the indices changes which
		/// transition is used.
		/// </summary>
		private PositionTransitioning PositionTransitioning => _positionTransitioningSelector.ComponentFromNormalizedValue(MovementLength);
		private ScaleTransitioning ScaleTransitioning => _scaleTransitioningSelector.ComponentFromNormalizedValue(MovementLength);
		
		/// <summary>
		/// Inclusive key count: start 2 and end 4 give 3. An end before the start gives zero or
		/// less, and then no nodes are added.
		/// </summary>
		private int MovementLength => (_endKeyIndex - _startKeyIndex + 1);
		#endregion

		#region Variables
		private List<GameObject> _keyPositions;
		private int _startKeyIndex;
		private int _endKeyIndex;
		#endregion

		[Verb]
		public void Init()
		{
			InitTransitions();
			InitTransitionNodes();
		}

		[Verb]
		public void Start()
		{
			StartTransitions();
		}

		private void InitTransitions()
		{
			PositionTransitioning.Init();
			ScaleTransitioning.Init();
		}

		private void InitTransitionNodes()
		{
			for (int i = 0; i < MovementLength; i++)
			{
				var gameObject = _keyPositions[_startKeyIndex + i];
				PositionTransitioning.Settings.AddNode(new AbsoluteNodePositionSettings.Data(gameObject.Node, gameObject.LocalPosition));
				ScaleTransitioning.Settings.AddNode(new AbsoluteNodeScaleSettings.Data(gameObject.Node, gameObject.LocalScale));
			}
		}

		private void StartTransitions()
		{
			PositionTransitioning.Start();
			ScaleTransitioning.Start();
		}
	}

}
