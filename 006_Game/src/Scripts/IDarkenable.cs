using Ixtarex.Engine;

namespace Game
{
    /// <summary>
    /// A board element that the board effects darken and light up.
    /// </summary>
    public interface IDarkenable
    {
        /// <summary>
        /// Darkens the element's tile.
        /// </summary>
        void DarkenTile();

        /// <summary>
        /// Takes the darkening off the element's tile.
        /// </summary>
        void ResetDarkening();

        /// <summary>
        /// Tints the element's tile with the colour given.
        /// </summary>
        void SetTileFadeColor(Color fadeTo);

        /// <summary>
        /// The fade settings the board effects give an element before they darken the board. The
        /// elements here darken and undarken at once, so they keep none of them.
        /// </summary>
        float TransitionTime { set { } }

        float TransitionInTime { set { } }

        float TransitionOutTime { set { } }

        float DarkenedFadeTarget { set { } }

        bool FadeAsGroup { set { } }

        /// <summary>
        /// The tile a tutorial points at to collect the element.
        /// </summary>
        Game.Scripts.Tile CollectibleTile { get; }
    }
}
