/*
 * A Control that only holds a CharacterUnlockToken in its public token field; the class itself
 * never calls into that token.
 */
using UserInterface.Components;
using Ixtarex.Aspects;
using Ixtarex.Collections;
using Ixtarex.Engine;
using Game;
using Game.Components;
using Game.DataTables;
using Ixtarex.Engine.Input;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Flash;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;

using Ixtarex.Engine.UI.Controls;

namespace UserInterface.MovieClips
{
    public class CharacterUnlockTokenAnim : Ixtarex.Engine.UI.Controls.Control
    {
        public CharacterUnlockToken token;
    }
}
