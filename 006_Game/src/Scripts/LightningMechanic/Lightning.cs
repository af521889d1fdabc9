/*
 * Declares the Lightning component. It is an engine Component that also implements
 * IAnimationChanger and IFastAccess. It holds editor-configurable rotation settings, cloud and
 * arrow object references, and handlers for lifecycle, level start, stage transitions, explosions
 * and move ends. Its settings are exposed as setter-only properties, so other code and tools can
 * assign them but cannot read them back through these members. Private fields hold references to
 * game logic, input handling, a rotation coroutine, an explosive, a tile and an object disabler,
 * plus a level-started flag and an input block scope.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Game.Components;
using Game.Scripts.ConditionLevelMechanic;
using Game.Scripts.Powerups;
using Game.Scripts.Stages;
using Game.Utils;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Util;

using System.Runtime.CompilerServices;




#pragma warning disable 1591, 169, 807, 596, 219, 67, 414

namespace Game.Scripts.LightningMechanic
{
    /// <summary>
    /// This component is responsible to control the Lightning Level mechanic
    /// </summary>
    public class Lightning : Component, IAnimationChanger, IFastAccess
    {
        /// <summary>
        /// Single category name shared by every Category attribute in this class, so
        /// System.ComponentModel property grids list those members under one heading. Changing this
        /// constant moves all of them together.
        /// </summary>
        private const string configCategory = "EditorConfig";

        private GameLogic gameLogic;
        private InputHandler inputHandler;
        private Coroutine rotationCoroutine;
        private Explosive explosive;
        private Tile tile;
        private ObjectDisabler objectDisabler;
        /// <summary>
        /// Per-instance flag that starts as false, the default for a bool field.
        /// </summary>
        private bool levelStarted;
        private InputBlockScope inputBlock;

        /// <summary>
        /// Each of the four settings tagged with this category has a setter and no getter, so it
        /// can be written from outside but not read through the property.
        /// </summary>
        [Category(configCategory)]
        public bool ClockWiseRotation
        {
            [Ixtarex.Util.Preserve]
            set { }
        }

        [Category(configCategory)]
        public List<Directions> UsedDirections
        {
            [Ixtarex.Util.Preserve]
            set { }
        }

        [Category(configCategory)]
        public int CurrentDirectionIndex
        {
            [Ixtarex.Util.Preserve]
            set { }
        }

        [Category(configCategory)]
        public float RotationTimeMS
        {
            [Ixtarex.Util.Preserve]
            set { }
        }

        /// <summary>
        /// Unlike the four settings above, these members carry no Category attribute, so property
        /// grids do not group them under the configCategory heading.
        /// </summary>
        public GameObject CloudObject
        {
            [Ixtarex.Util.Preserve]
            set { }
        }

        public GameObject ArrowObject
        {
            [Ixtarex.Util.Preserve]
            set { }
        }

        public float DegreeRotation
        {
            [Ixtarex.Util.Preserve]
            set { }
        }

        public float OffsetRotation
        {
            [Ixtarex.Util.Preserve]
            set { }
        }

        public string InsideClamClipName
        {
            [Ixtarex.Util.Preserve]
            set { }
        }

        [Ixtarex.Util.Preserve]
        protected override void OnCreate()
        {
        }

        [Ixtarex.Util.Preserve]
        public override void OnStart()
        {
        }

        [Ixtarex.Util.Preserve]
        public override void OnActivate()
        {
        }

        [Ixtarex.Util.Preserve]
        public override void OnDeactivate()
        {
        }

        [Ixtarex.Util.Preserve]
        public override void OnStop()
        {
        }

        [Ixtarex.Util.Preserve]
        private void OnLevelStarted()
        {
        }

        [Ixtarex.Util.Preserve]
        private void OnStageTransitionFinished(Stage obj)
        {
        }

        [Ixtarex.Util.Preserve]
        /// <summary>
        /// Updates the rotation of the arrow according to the UsedDirections and the CurrentDirectionIndex
        /// </summary>
        public void UpdateArrowRotation()
        {
        }

        [Ixtarex.Util.Preserve]
        public void SetPropertiesOverriden()
        {
        }

        /// <summary>
        /// Public and tagged with Verb and the EditorConfig category, which places it next to the
        /// settings above. Its private counterpart, PositionArrowToNextState, can only be called
        /// from inside this class.
        /// </summary>
        [Ixtarex.Util.Preserve]
        [Verb]
        [Category(configCategory)]
        public void PositionArrowToNextStateEditor()
        {
        }

        [Ixtarex.Util.Preserve]
        private void OnExploded()
        {
        }

        [Ixtarex.Util.Preserve]
        private void OnMoveEnded()
        {
        }

        [Ixtarex.Util.Preserve]
        /// <summary>
        /// Updates the arrow rotation to point to the next state and overrides the current animation to play
        /// </summary>
        private void PositionArrowToNextState()
        {
        }

        [Ixtarex.Util.Preserve]
        private void ChangeCurrentDirectionIndex()
        {
        }

        [Ixtarex.Util.Preserve]
        public void ChangeAnimation()
        {
        }

        /// <summary>
        /// A public parameterless constructor lets the component be created without arguments, for
        /// example through Activator.CreateInstance.
        /// </summary>
        [Ixtarex.Util.Preserve]
        public Lightning()
        {
        }

        /// <summary>
        /// Explicit interface implementation: it can be called only through an IFastAccess
        /// reference, not through a variable typed as Lightning.
        /// </summary>
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
    }
}
