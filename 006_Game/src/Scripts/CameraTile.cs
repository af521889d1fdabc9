/*
 * Turns an animator collection event into a mugshot tile that is added to the game world, plus a
 * flyer from this tile to it. AnimatorEventHandler, hooked up in OnCreate, calls TakePhoto, which
 * takes the tile data's first prefab name containing "MugShot" and numbers it with a rotating
 * counter. The callback then asks the EventManager to add that tile and waits on onTileAdd for
 * that same tile before it creates the flyer. The board sees this tile as executing while pictures
 * are flying or the animator is playing.
 */
namespace Game.Scripts
{
    using Ixtarex.Engine;
    using Game.BoardElements;
    using System;
    using System.Linq;
    using Game.Flyer;
    using Game.Scripts.Conditions;
    using Game.Scripts.Events;
    using Game.Components;

    [Component("Scripts/Tiles/Camera tile", false)]
    public partial class CameraTile : Component, IBoardActivity
    {
        private int photoCounter;
        private EmbeddedAnimatorComponent animator;
        private Condition[] conditions;
        private EventManager.FlyerParameters flyerParameters;

        private int picturesFlying;

        public int PicturesFlying { get => picturesFlying; private set => picturesFlying = value; }

        private EventHandler onExecutingChanged;

        bool IBoardActivity.IsExecuting => PicturesFlying > 0 || animator.IsPlaying;

        event EventHandler IBoardActivity.OnExecutingChanged
        {
            add { onExecutingChanged += value; }
            remove { onExecutingChanged -= value; }
        }

        protected override void OnCreate()
        {
            animator.Animator.EventHandlers += AnimatorEventHandler;
        }

        private void TakePhoto(Action<string> onCollectionAnimationComplete)
        {
            string photoName = null;

            string validPhotoName = tile.GridCell.tileData.prefabNames.FirstOrDefault(p => p.Contains("MugShot"));

            if (validPhotoName != null)
            {
                // Each "MugShot" in the name gets the current counter appended, so with counter 1
                // "XMugShot" becomes "XMugShot1".
                photoName = validPhotoName.Replace("MugShot", "MugShot" + "" + photoCounter);
                // The counter cycles 0 → 1 → 2 → 0, so three numbered variants are used in turn.
                photoCounter = photoCounter < 2 ? photoCounter + 1 : 0;
            }

            onCollectionAnimationComplete(photoName);

        }

        private void AnimatorEventHandler(object sender, AnimatorEventArgs args)
        {
            if (args.Type == (int)EventType.Collection)
            {
                TakePhoto(mugShotName =>
                {
                    // No prefab name contained "MugShot", so no tile is added and no flyer is
                    // created.
                    if (mugShotName == null)
                    {
                        return;
                    }

                    Find.First<EventManager>().FireAddTileToGameWorld(mugShotName);

                    Tile mugShotTile = (Tile)GameObject.Find(mugShotName, true).GetComponent(typeof(Tile));

                    // Declared as null first so the lambda below can unsubscribe itself once the
                    // matching tile arrives; other added tiles are ignored.
                    Action<Tile, int> onTileAdd = null;

                    onTileAdd = (tileAddedEvent, index) =>
                    {
                        if (mugShotTile == tileAddedEvent)
                        {
                            Find.First<EventManager>().CreateFlyerToTile(tile, mugShotTile, OnFlyingStarted, OnFlyingEnded, flyerParameters);
                            Find.First<EventManager>().onTileAdd -= onTileAdd;
                        }
                    };

                    Find.First<EventManager>().onTileAdd += onTileAdd;
                });

            }

        }
    }
}
