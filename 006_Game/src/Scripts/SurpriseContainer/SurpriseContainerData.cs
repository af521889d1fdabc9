/*
 * Plain data for a surprise container: a list of tile-type and count pairs, and the path of its
 * template. The setters are public and the getters private, so only these classes read the values.
 */
using System.Collections.Generic;

namespace Game.Scripts.SurpriseContainer
{
    public class SurpriseContainerData
    {
        public List<TileTypes> SurpriseTypes
        {
            private get;
            set;
        } = new List<TileTypes>();

        public string SurpriseContainerTemplatePath
        {
            private get;
            set;
        }

        public class TileTypes 
        {
            public string TileType
            {
                private get;
                set;
            }

            public int Count
            {
                private get;
                set;
            }
        }
    }
}
