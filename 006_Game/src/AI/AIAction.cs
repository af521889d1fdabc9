/*
 * Base for an AI move: each action keeps the environment it was built with, and subclasses supply
 * the move itself in DoAction.
 */
using Game.Components;
using System.Diagnostics;
using Ixtarex.Engine;

namespace Game.AI
{
    public abstract class AIAction : IAIAction
    {
        /// <summary>
        /// Hidden from the debugger's variable view; the same value shows through the AIEnvironment
        /// property.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] 
        private readonly AIEnvironment aiEnvironment;
        public abstract void DoAction();
        public AIEnvironment AIEnvironment => aiEnvironment;

        public AIAction(AIEnvironment aiEnvironment)
        {
            this.aiEnvironment = aiEnvironment;
        }
    }
}
