using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Templates;
using Ixtarex.Util;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Game.Scripts
{
    /// <summary>
    /// Force field.
    /// </summary>
    [Component("Scripts/Force Field")]
    public class ForceField : Component
    {
        /// <summary>
        /// The force method type.
        /// </summary>
        public enum ForceMethodType
        {
            Vector,
            AngleMagnitude,
        };
        
        /// <summary>
        /// The displacement calculation method type.
        /// </summary>
        public enum DisplacementCalculationMethodType
        {
            None,
            ApproximateOnTop,
        };
        
        private const string kConfigCategory = "Config";
        
        private const string kForceCategory = "Force";
        
        private const string kEditorCategory = "Editor";
        
        /// <summary>
        /// Gets one entry per AddBody call with no check for an existing entry, so the same body
        /// can be listed more than once.
        /// </summary>
        private readonly List<RigidBody2D> bodiesInside = new List<RigidBody2D>();

        private Collider2D collider;
        
        private ForceMethodType forceMethod;
        
        private float forceMagnitude;
        
        private DisplacementCalculationMethodType displacementCalculationMethod;
        
        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="Game.Scripts.ForceField"/> disables world gravity.
        /// </summary>
        /// <value><c>true</c> if disables world gravity; otherwise, <c>false</c>.</value>
        [Category(kConfigCategory)]
        public bool DisablesWorldGravity { get; set; }

        /// <summary>
        /// Gets or sets the force method.
        /// </summary>
        /// <value>The force method.</value>
        [Category(kForceCategory)]
        [ForceEnumList]
        public ForceMethodType ForceMethod
        {
            get
            {
                return forceMethod;
            }

            set
            {
                forceMethod = value;
            }
        }

        /// <summary>
        /// Gets or sets the force vector.
        /// </summary>
        /// <value>The force vector.</value>
        [Category(kForceCategory)]
        [VisibleIf("ForceMethodIsVector")]
        public Vector2 ForceVector { get; set; }

        /// <summary>
        /// Gets or sets the force angle.
        /// </summary>
        /// <value>The force angle.</value>
        [Category(kForceCategory)]
        [VisibleIfNot("ForceMethodIsVector")]
        public Angle ForceAngle { get; set; }
        
        /// <summary>
        /// Pairs with ForceAngle when ForceMethod is AngleMagnitude, and is hidden in the editor
        /// for the Vector method.
        /// </summary>
        [Category(kForceCategory)]
        [VisibleIfNot("ForceMethodIsVector")]
        public float ForceMagnitude
        {
            get
            {
                return forceMagnitude;
            }
            
            set
            {
                forceMagnitude = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="Game.Scripts.ForceField"/> affects linear drag.
        /// </summary>
        /// <value><c>true</c> if affects linear drag; otherwise, <c>false</c>.</value>
        [Category(kConfigCategory)]
        public bool AffectsLinearDrag { get; set; }

        /// <summary>
        /// Gets or sets the linear drag.
        /// </summary>
        /// <value>The linear drag.</value>
        [Category(kConfigCategory)]
        [EnabledIf("AffectsLinearDrag")]
        public float LinearDrag { get; set; }
        
        [Category(kConfigCategory)]
        public DisplacementCalculationMethodType DisplacementCalculationMethod
        {
            get
            {
                return displacementCalculationMethod;
            }
            
            set
            {
                displacementCalculationMethod = value;
            }
        }
        
        /// <summary>
        /// Named by string in the VisibleIf and VisibleIfNot attributes above, so renaming it means
        /// updating those strings too.
        /// </summary>
        public bool ForceMethodIsVector
        {
            get
            {
                return ForceMethod == ForceMethodType.Vector;
            }
        }
        
        /// <summary>
        /// Gets or sets the color.
        /// </summary>
        /// <value>The color.</value>
        [Category(kEditorCategory)]
        public Color Color { get; set; }
        
        public event Action<RigidBody2D> OnBodyEntered;

        public event Action<RigidBody2D> OnBodyExited;
        
        /// <summary>
        /// Raises the activate event.
        /// </summary>
        public override void OnActivate()
        {
            base.OnActivate();
                        
            // Refreshed on every activation, so a collider swapped while inactive is picked up on
            // the next activate.
            collider = ComponentCache.Get<Collider2D>(this);
            if (collider != null)
            {
                collider.OnTriggerEnter2D += TriggerEnter;
                collider.OnTriggerExit2D += TriggerExit;
            }
            AddAllBodiesInTrigger();
        }

        public override void OnStart()
        {
            // The engine's first enable starts the component without activating it.
            OnActivate();
        }
        
        /// <summary>
        /// Raises the deactivate event.
        /// </summary>
        public override void OnDeactivate()
        {
            base.OnDeactivate();
            if (collider != null)
            {
                collider.OnTriggerEnter2D -= TriggerEnter;
                collider.OnTriggerExit2D -= TriggerExit;
            }
            // Empties the list on deactivation so every OnBodyExited subscriber gets an exit for
            // each body still recorded.
            RemoveAllBodiesInside();
        }
        
        private void AddAllBodiesInTrigger()
        {
            var collidersInside = ComponentCache.GetCollidersInside(this);
            
            // This loop variable hides the collider field. Inside the loop the name means each
            // collider found inside, not this component's own.
            foreach (var collider in collidersInside)
            {
                TriggerEnter(collider);
            }
        }
        
        private void RemoveAllBodiesInside()
        {
            // Walks from the last entry to the first because RemoveBody shrinks the list. With
            // three bodies it reads indexes 2, 1, 0, so each removal only drops an entry already
            // visited.
            for (var index = bodiesInside.Count;  index > 0; --index) 
            {
                var body = bodiesInside[index - 1];
                RemoveBody(body);
            }
        }
        
        private void TriggerEnter(Collider2D otherCollider)
        {
            var rigidBody = otherCollider.CachedRigidbody;

            AddBody(rigidBody);
        }
        
        private void TriggerExit(Collider2D otherCollider)
        {
            var rigidBody = otherCollider.CachedRigidbody;
            
            RemoveBody(rigidBody);
        }
        
        private void AddBody(RigidBody2D body)
        {
            bodiesInside.Add(body);
            
            // Checked against null because invoking an event with no subscribers would throw.
            if (OnBodyEntered != null)
            {
                OnBodyEntered(body);
            }
        }
        
        private void RemoveBody(RigidBody2D body)
        {
            // OnBodyExited fires after this call whatever the removal outcome. RemoveTile checks
            // Contains first, so it raises the event only for listed bodies.
            bodiesInside.Remove(body);
            
            if (OnBodyExited != null)
            {
                OnBodyExited(body);
            }
        }

        private void RemoveTile(Tile tile)
        {
            if (bodiesInside.Contains(tile.Collider.CachedRigidbody))
                RemoveBody(tile.Collider.CachedRigidbody);
        }

        /// <summary>
        /// Raised when the shape of the field's collider changes.
        /// </summary>
        public event Action OnShapeChanged
        {
            add { ComponentCache.Get<Collider2D>(this).OnShapeChanged += value; }
            remove { ComponentCache.Get<Collider2D>(this).OnShapeChanged -= value; }
        }

        /// <summary>
        /// The component on the field's object that interpolates the velocity of the bodies inside.
        /// </summary>
        [Category(kForceCategory)]
        public Component VelocityInterpolator { get; set; }
    }
}
