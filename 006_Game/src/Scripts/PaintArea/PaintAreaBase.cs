using System.Diagnostics;
using Ixtarex;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Util;
using Collider2D = Ixtarex.Engine.Collider2D;

namespace Game.Scripts.PaintArea {
    /// <summary>
    /// Abstract base for board areas whose sprite colour follows a three-valued state. Subclasses
    /// inherit the sprite, the collider and the colour mapping.
    /// </summary>
    public abstract class PaintAreaBase : Component, IFastAccess {

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        Collider2D _areaCollider;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        PaintAreaState _state = PaintAreaState.Inactive;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        float _radius;
        protected bool isDirty;
        protected PaintAreaLogic paintAreaLogic;
        SpriteComponent sprite;
        int health;


        public Color32 TransitionColor { private get; set; }
        public Color32 ActivatedColor { private get; set; }

        public Collider2D Area
        {
            get { return _areaCollider; }
            private set { _areaCollider = value; }
        }
        public PaintAreaState State
        {
            get { return _state; }
            private set { _state = value; }
        }
        public int Health
        {
            set
            {
                health = value;
                // Any change of health flags the area as needing a refresh.
                isDirty = true;
            }
        }
        public float Radius
        {
            get { return _radius; }
            // The first assignment creates the collider. The radius reaches the collider only when
            // it is a CircleCollider; for any other collider type it is kept only in _radius.
            private set
            {
                _radius = value;
                if (_areaCollider == null)
                {
                    _areaCollider = GameObject.AddComponent<Collider2D>();
                }
                var circleCollider = _areaCollider as  CircleCollider2D;
                if (circleCollider != null)
                {
                    circleCollider.Radius = value;
                }
            }
        }


        protected override void OnCreate()
        {
            // ApplyState writes to this sprite, so it must not run before OnCreate.
            sprite = GameObject.AddComponent<SpriteComponent>();
            sprite.Material = Resources.Load<Material>("level_prefab/carpet_0");
        }

        public override void OnStart()
        {
            // Starts following the tiles the area touches, so the first collection finds them.
            Area?.CollidingTiles();
        }

        public void AffectWith(Tile tile) 
        {
        }
        
        /// <summary>
        /// A collected cluster paints the area: it turns Activated.
        /// </summary>
        public void Color(Game.Scripts.TapLogic.Cluster cluster)
        {
            State = PaintAreaState.Activated;
            ApplyState();
        }

        /// <summary>
        /// The tile that painted the area was collected and not replaced: the area turns Inactive.
        /// </summary>
        public void Decolor()
        {
            State = PaintAreaState.Inactive;
            ApplyState();
        }

        /// <summary>
        /// The tile that painted the area was replaced: the area is painted again.
        /// </summary>
        public void Repaint(Tile tile)
        {
            State = PaintAreaState.Activated;
            ApplyState();
        }

        /// <summary>
        /// Whether this area paints a tile it covers; every covered tile unless a subclass says
        /// otherwise.
        /// </summary>
        public virtual bool PaintsTile(Tile tile)
        {
            return true;
        }

        /// <summary>
        /// Whether the board cursor, placed by the board position of an item outside the board,
        /// lies within the area's radius.
        /// </summary>
        public bool CanPaint(Vector3 boardPosition, Vector3 cursor)
        {
            return Vector3.Distance(boardPosition + cursor, Tile.GetCursor(GameObject.WorldPosition)) <= Radius;
        }

        public void SetLogicReference(PaintAreaLogic paintAreaLogic)
        {
            this.paintAreaLogic = paintAreaLogic;
        }

		public virtual void ApplyState(bool forceApply = false)
        {
            // A Transition state keeps its current colour unless forceApply is set. When forced,
            // it turns red.
            if (State == PaintAreaState.Transition && !forceApply)
            {
                return;
            }
            if (State == PaintAreaState.Inactive)
            {
                // Inactive areas are fully transparent rather than hidden.
                sprite.Color = Color32.Transparent;
            }
            else if (State == PaintAreaState.Activated)
            {
                sprite.Color = new Color32(50, 125, 125, 200);
            }
            else if (State == PaintAreaState.Transition)
            {
                sprite.Color = Color32.Red;
            }
        }

        /// <summary>
        /// The numeric values are explicit so that stored or serialized states keep their meaning.
        /// </summary>
        public enum PaintAreaState
        {
            Inactive = 0,
            Activated = 1,
            Transition = 2,
        }
    }
}
