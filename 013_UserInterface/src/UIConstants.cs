/*
 * Shared compile-time constants: a camera Y value and two character identifier strings.
 */
using System.Runtime.CompilerServices;

namespace UserInterface
{
    public static class UIConstants
    {
        public const float characterCameraY = 6.0f;
        public const string kTutorialCharacter = "C_Merlin";
        public const string kFirstCharacter = "C_Mickey";
    }
}
