/*
 * SpritesManager keeps a name-to-sprite map for one container's children. SetSprite adds or
 * replaces the sprite under a name, and the container's child-added and child-removed events keep
 * the map in step for children whose names are in the managed list. SpriteAdded and SpriteRemoved
 * report only children added or removed by other code, never the ones the manager placed itself.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine.UI.Flash.Display;

namespace Ixtarex.Engine.UI.Controls
{
    internal class SpritesManager
    {
        internal delegate void SpriteChange(DisplayObject sprite, string spriteName);
        
        private Dictionary<string, DisplayObject> sprites;
        private IEnumerable<string> spritesNames;

        /// <summary>
        /// Holds the sprites that SetSprite placed, so the child events can hold back SpriteAdded
        /// and SpriteRemoved for them.
        /// </summary>
        private List<DisplayObject> addedByManager;

        private DisplayObjectContainer container;

        internal SpriteChange SpriteAdded;
        internal SpriteChange SpriteRemoved;
        
        public SpritesManager(DisplayObjectContainer container, IEnumerable<string> managedSpritesNames)
        {
            this.container = container;
            this.spritesNames = managedSpritesNames;
            
            addedByManager = new List<DisplayObject>(5);
            sprites = new Dictionary<string, DisplayObject>(5);

            container.ChildAdded += OnChildAdded;
            container.ChildRemoved += OnChildRemoved;
        }

        /// <summary>
        /// Puts the sprite in the container under the name, in place of the one the name held.
        /// </summary>
        internal void SetSprite(DisplayObject sprite, string spriteName)
        {
            DisplayObject previous;
            if (sprites.TryGetValue(spriteName, out previous) && previous != null && previous != sprite)
            {
                // The previous sprite is removed while still listed in addedByManager, so
                // OnChildRemoved raises no SpriteRemoved for it.
                if (previous.Parent == container)
                    container.RemoveChild(previous);
                addedByManager.Remove(previous);
            }

            sprites[spriteName] = sprite;
            if (sprite != null && sprite.Parent != container)
            {
                sprite.Name = spriteName;
                // The sprite is recorded before AddChild, so OnChildAdded, raised by that call,
                // skips it. A sprite already in the container is only mapped and keeps its own
                // name.
                addedByManager.Add(sprite);
                container.AddChild(sprite);
            }
        }

        private void OnChildAdded(DisplayObjectContainer sender, DisplayListEventArgs eventArgs)
        {
            // With no managed names, the child events change nothing, and only SetSprite updates
            // the map.
            if (spritesNames == null)
                return;

            if (addedByManager.Contains(eventArgs.Child))
                return;

            string spriteName = eventArgs.Child.Name;

            if (spritesNames.Contains(spriteName))
            {
                // The handler runs before the map is updated, so it still finds the previous
                // sprite under that name.
                if (SpriteAdded != null)
                    SpriteAdded.Invoke(eventArgs.Child, spriteName);

                sprites[spriteName] = eventArgs.Child;
            }
        }

        private void OnChildRemoved(DisplayObjectContainer sender, DisplayListEventArgs eventArgs)
        {
            if (spritesNames == null)
                return;

            string spriteName = eventArgs.Child.Name;

            if (spritesNames.Contains(spriteName))
            {
                if (SpriteRemoved != null && !addedByManager.Contains(eventArgs.Child))
                    SpriteRemoved.Invoke(eventArgs.Child, spriteName);

                // The name stays in the map with a null value rather than being removed.
                sprites[spriteName] = null;
            }
        }
    }
}
