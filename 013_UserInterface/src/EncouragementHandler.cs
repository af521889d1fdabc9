/*
 * Tracks encouragement texts for a level, built from a GameLogic and an EventManager. It keeps a
 * first-in first-out queue of pending EncouragementText items beside the one text showing, plus
 * flags for disposal and for whether texts are enabled. Through ISkippable it can be skipped, and
 * through IDisposable it can be released.
 */
using System;
using System.Collections.Generic;
using Game.LevelEnd;
using Game.Scripts;
using Game.Scripts.Events;
using Game.Scripts.TapLogic;
using UserInterface.MovieClips;

namespace UserInterface
{
    public class EncouragementHandler : IDisposable, ISkippable
    {
        readonly GameLogic gameLogic;
        readonly EventManager eventManager;
        /// <summary>
        /// Queue keeps pending texts in arrival order; textShowing holds the current one apart from
        /// it.
        /// </summary>
        readonly Queue<EncouragementText> textsToShow;

        EncouragementText textShowing;

        bool disposed;
        bool enabled;

        public EncouragementHandler(GameLogic gameLogic, EventManager eventManager)
        {
        }

        public void Dispose()
        {
        }

        public void Skip()
        {
        }

        void OnLevelEnding(LevelEndSequence sequence)
        {
        }

        /// <summary>
        /// Being async void, this handler cannot be awaited by its caller, and exceptions after its
        /// first await do not reach the caller.
        /// </summary>
        async void Sequence_OnCharacterStartsMovingToCenterAsync(object sender, EventArgs e)
        {
        }

        void ShowClusterText(Cluster cluster)
        {
        }

        void SendText(EncouragementText text)
        {
        }

        void TextRemovedFromStage(object sender, EventArgs args)
        {
        }

        void ProcessQueue()
        {
        }

        void EnableTexts()
        {
        }


        void DisableTexts(Cluster obj)
        {
        }
    }
}
