using Ixtarex.Templates;

namespace Game.Animation.FlyerAnimator.Movement
{
    /// <summary>
    /// Where a linear flyer's path runs in the noise lattice: along x from StartPosition to
    /// EndPosition, at the y and z given, in cells of GridX, GridY and GridZ.
    /// </summary>
    public class LinearMovementParameters
    {
        public float StartPosition, EndPosition, YPositionAux, ZPositionAux, GridX, GridY, GridZ;

        public TName PlaceNamePath;
    }
}
