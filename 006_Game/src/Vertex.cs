/*
 * Declares an internal Triangulator Vertex struct whose constructor takes a Vector2 position and
 * an int index.
 */
using Ixtarex.Engine;
using System.Runtime.CompilerServices;

namespace Game
{
    namespace Utils
    {
		namespace Triangulator
	    {
	        internal struct Vertex
	        {	[MethodImpl( MethodImplOptions.NoInlining )] 
				public Vertex( Vector2 position, int index )
	            {}
	        }
		}
	}
}
