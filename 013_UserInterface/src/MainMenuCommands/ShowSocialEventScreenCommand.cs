/*
 * Base for commands that open a screen for one social event type. Subclasses choose which SEM
 * event to show, how the menu is built and when the command can run.
 */
using Game.Components;
using Game.Levels;
using Game.SocialEvents;
using Ixtarex.Engine;
using System;
using UserInterface.Commands;
using UserInterface.Components;
using UserInterface.Screens;

namespace UserInterface.MainMenuCommands
{
    public abstract class ShowSocialEventScreenCommand<TSocialEvent> : AsyncCommand
        where TSocialEvent : SocialEvent
    {
        protected abstract TSocialEvent SocialEvent { get; }

        /// <summary>
        /// Callers can set the menu factory but cannot read it back.
        /// </summary>
        public Func<TSocialEvent, UIMenu> MenuCreator { set; private get; }

        /// <summary>
        /// Looked up on every access, so subclasses always see the current SEM component.
        /// </summary>
        protected SEMComponent Sem => Find.First<SEMComponent>();

        protected ShowSocialEventScreenCommand()
        {
        }

        public abstract override bool CanExecute();

        protected abstract UIMenu CreateMenu();
    }
}
