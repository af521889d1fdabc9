/*
 * Declares the Initializer component and the serializable Data model it works with. Initializer
 * takes a DataContainer plus area and tile GameObjects. It offers several Verb, Exposed entry
 * points whose names describe setting things up from a Data object, from the area, or with random
 * symbols. Data carries a list of BallColor symbol colors, a random-colors flag and an area world
 * position.
 */
using System.Collections.Generic;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Util;
using Newtonsoft.Json;
using Random = System.Random;

using System.Runtime.CompilerServices;



#pragma warning disable 1591, 169, 807, 596, 219, 67, 414

namespace Game.Scripts.MagicBookLevelMechanic
{
    [Component("Scripts/LevelMechanics/MagicBook/SymbolInitializer")]
    public class Initializer : Component, IFastAccess
    {
        public DataContainer DataContainer
        {
            [Ixtarex.Util.Preserve]
            set { }
        }

        public GameObject AreaGameObject
        {
            [Ixtarex.Util.Preserve]
            set { }
        }

        public GameObject TileGameObject
        {
            [Ixtarex.Util.Preserve]
            set { }
        }

        /// <summary>
        /// Private property that shares its name with the Data class. Inside Initializer, Data
        /// refers to this property in member access and to the class where a type is expected.
        /// </summary>
        private Data Data
        {
            [Ixtarex.Util.Preserve]
            set { }
        }

        [Ixtarex.Util.Preserve]
        public override void OnStart()
        {
        }

        [Verb, Exposed]
        [Ixtarex.Util.Preserve]
        public void SetPropertiesOverriden()
        {

        }

        [Verb, Exposed]
        [Ixtarex.Util.Preserve]
        public void InitAreaFromData()
        {
        }

        [Verb, Exposed]
        [Ixtarex.Util.Preserve]
        public void InitData(Data data)
        {
        }

        [Verb, Exposed]
        [Ixtarex.Util.Preserve]
        public void InitWithRandomSymbolsData()
        {

        }

        [Ixtarex.Util.Preserve]
        [Verb, Exposed]
        public void InitWithFourRandomSymbols()
		{
        }

        /// <summary>
        /// InitWithRandomSymbols is overloaded, and the overload is chosen by argument count. A
        /// call with no argument reaches this form; a call with an int reaches the next one.
        /// </summary>
        [Ixtarex.Util.Preserve]
        [Verb, Exposed]
        public void InitWithRandomSymbols()
		{
        }

		[Ixtarex.Util.Preserve]
        [Verb, Exposed]
        public void InitWithRandomSymbols(int count)
        {
        }

        [Ixtarex.Util.Preserve]
        public Initializer()
        {
        }

        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
    }

    /// <summary>
    /// Marked with the engine's Serialize attribute. Its public parameterless constructor lets it
    /// be created without arguments.
    /// </summary>
    [Serialize]
    public class Data
    {
        /// <summary>
        /// BallColor is written fully qualified because Game.Utils.BallColorUtils is not imported
        /// in this file.
        /// </summary>
        public List<Game.Utils.BallColorUtils.BallColor> SymbolColors
        {
            [Ixtarex.Util.Preserve]
            set { }
        }

        public bool HasRandomSymbolColors
        {
            [Ixtarex.Util.Preserve]
            set { }
        }

        public Vector3 AreaWorldPosition
        {
            [Ixtarex.Util.Preserve]
            set { }
        }

        [Ixtarex.Util.Preserve]
        public Data()
        {
        }
    }
}
