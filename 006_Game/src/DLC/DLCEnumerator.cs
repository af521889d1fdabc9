/*
 * Declares an empty class with only a parameterless constructor.
 */
using System.Runtime.CompilerServices;
using Game.DataTables;
using Ixtarex.CaptainPlanet;

namespace Game.DLC
{
    public class DLCEnumerator
    {
        public DLCEnumerator()
        {
        }
    }
}
