/*
 * Bundles the layout and motion settings for a list control: its strategy, item type, view and
 * list rectangles, spacing, scale, looping and the multipliers. The constructor fills every field,
 * taking the list rectangle as the view rectangle when none is given, and derives UseElasticBounds
 * from whether the two differ. After that, the settings can only be replaced through write-only
 * setters.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Ixtarex.Engine.UI.Flash.Geom;

namespace Ixtarex.Engine.UI.Controls
{
    /// <summary>
    /// ExpandableObjectConverter lets property grids show the settings as an expandable group of
    /// sub-properties.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class ListSettings
    {
        public List.IListStrategy Strategy { set { this.strategy = value; } }
        public Type ItemType { set { this.itemType = value; } }
        public Rectangle ViewBounds { set { this.viewBounds = value; } }
        public Rectangle ListBounds { set { this.listBounds = value; } }
        public float ColumnSpacing { set { this.columnSpacing = value; } }
        public float ElasticBoundsDistance { set { this.elasticBoundsDistance = value; } }
        public float ItemScale { set { this.itemScale = value; } }
        public float RowSpacing { set { this.rowSpacing = value; } }
        public float ToNearestMultiplier { set { this.toNearestMultiplier = value; } }
        public float ValueToValueMultiplier { set { this.valueToValueMultiplier = value; } }
        public float ThrowMultiplier { set { this.throwMultiplier = value; } }
        public int IndexIncrements { set { this.indexIncrements = value; } }
        public bool Looped { set { this.isLooped = value; } }

        /// <summary>
        /// Set only in the constructor; assigning ViewBounds or ListBounds later leaves it as it
        /// was.
        /// </summary>
        public bool UseElasticBounds { get; private set; }

        #region Private members

        private List.IListStrategy strategy;
        private Type itemType;
        private Rectangle viewBounds;
        private Rectangle listBounds;
        private float itemScale;
        private int indexIncrements;
        private float rowSpacing;
        private float columnSpacing;
        private bool isLooped;
        private float toNearestMultiplier;
        private float valueToValueMultiplier;
        private float throwMultiplier;
        private float elasticBoundsDistance;

        #endregion

        /// <summary>
        /// Defaults give scale 1, index step 1, no spacing, no looping, multipliers 0.1, 0.1 and
        /// 0.75, and an elastic distance of 20.
        /// </summary>
        public ListSettings(List.IListStrategy strategy, Type itemType, Rectangle listBounds, Rectangle? viewBounds = null, float itemScale = 1.0f,
                            int indexIncrement = 1, float rowSpacing = 0.0f, float columnSpacing = 0.0f, bool looped = false,
                            float toNearestMultiplier = 0.1f, float valueToValueMultiplier = 0.1f,
                            float throwMultiplier = 0.75f, float elasticBoundsDistance = 20)
        {
            this.strategy = strategy;
            this.itemType = itemType;

            // A null viewBounds means the view is the whole list.
            this.viewBounds = (viewBounds != null) ? viewBounds.Value : listBounds;
            this.listBounds = listBounds;

            // Only a view rectangle that does not equal the list rectangle enables elastic bounds,
            // so leaving viewBounds null turns them off.
            this.UseElasticBounds = !this.viewBounds.Equals(this.listBounds);

            this.itemScale = itemScale;
            this.rowSpacing = rowSpacing;
            this.columnSpacing = columnSpacing;
            this.isLooped = looped;
            this.indexIncrements = indexIncrement;
            this.toNearestMultiplier = toNearestMultiplier;
            this.valueToValueMultiplier = valueToValueMultiplier;
            this.throwMultiplier = throwMultiplier;
            this.elasticBoundsDistance = elasticBoundsDistance;
        }
    }
}
