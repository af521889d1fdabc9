/*
 * Describes where a flyer is placed, using one of four kinds of reference: a UI element path, a
 * screen ratio, a world position, or a game object with an offset. Each constructor stores one
 * reference's data and sets the matching kind. The parameterless constructor leaves the kind
 * Invalid, so IsValid stays false until RefType is set. Each setter is tied by VisibleIf to the
 * private check for its kind. WorldPosition is the only one that can be read back.
 */
using Ixtarex.Engine;
using Ixtarex.Util;

namespace Game.Flyer 
{
    public class FlyerPosition
    {
        public enum ReferenceType
        {
            /// <summary>
            /// The enum's default value, so a FlyerPosition built with no arguments starts out
            /// invalid.
            /// </summary>
            Invalid,
            UIElem,
            ScreenRatio,
            WorldPosition,
            GameObject,
        }

        private ReferenceType referenceType;
        private string uiElemPath;
        private Vector2 screenRatio;
        private Vector3 worldPosition, diffPosition;
        private GameObject gameObject;

        /// <summary>
        /// Changing the kind leaves data stored for any other kind in place.
        /// </summary>
        public ReferenceType RefType { set { referenceType = value; } }
        [VisibleIf("IsUIElem")] public string UIElemPath { set { uiElemPath = value; } }
        [VisibleIf("IsScreenRatio")] public Vector2 ScreenRatio { set { screenRatio = value; } }
        [VisibleIf("IsWorldPosition")] public Vector3 WorldPosition { get { return worldPosition; } set { worldPosition = value; } }
        [VisibleIf("IsGameObject")] public GameObject GameObject { set { gameObject = value; } }
        [VisibleIf("IsGameObject")] public Vector3 DiffPosition { set { diffPosition = value; } }

        /// <summary>
        /// Checks only the kind, not its data; for example, new FlyerPosition((string)null) still
        /// counts as valid.
        /// </summary>
        public bool IsValid => referenceType != ReferenceType.Invalid;

        /// <summary>
        /// Where in the noise lattice the flyers' embedded animations sample their path bends: the
        /// middle of a cell, where the noise is not held at zero.
        /// </summary>
        public const float EMBEDDED_ANIM_POSTIION_X = 0.5f;
        public const float EMBEDDED_ANIM_POSTIION_Y = 0.5f;
        public const float EMBEDDED_ANIM_POSTIION_Z = 0.5f;

        private bool IsUIElem => referenceType == ReferenceType.UIElem;
        private bool IsScreenRatio => referenceType == ReferenceType.ScreenRatio;
        private bool IsWorldPosition => referenceType == ReferenceType.WorldPosition;
        private bool IsGameObject => referenceType == ReferenceType.GameObject;

        public FlyerPosition() { }
        public FlyerPosition(string uiElemPath) { this.uiElemPath = uiElemPath; this.referenceType = ReferenceType.UIElem; }
        public FlyerPosition(Vector2 screenRatio) { this.screenRatio = screenRatio; this.referenceType = ReferenceType.ScreenRatio; }
        public FlyerPosition(Vector3 worldPosition) { this.worldPosition = worldPosition; this.referenceType = ReferenceType.WorldPosition; }
        /// <summary>
        /// The offset starts at zero, the same as the two-argument form given a zero vector.
        /// </summary>
        public FlyerPosition(GameObject gameObject) { this.gameObject = gameObject; this.diffPosition = new Vector3(0, 0, 0); this.referenceType = ReferenceType.GameObject; }
        public FlyerPosition(GameObject gameObject, Vector3 diffPosition) { this.gameObject = gameObject; this.diffPosition = diffPosition; this.referenceType = ReferenceType.GameObject; }
    }
}
