/*
 * Shows saved pointcuts placed at MainLvl through the PointcutDisplayManager service, then keeps
 * listening for new ones. Execute plays at most one matching saved pointcut and subscribes to
 * ShowedPointcut. Each later notification shows the scheduler's ArrivedPointcut. Pointcuts that
 * are already played are skipped on both paths. Dispose removes the subscription once.
 */
using UserInterface.Commands;
using Ixtarex.Engine;
using System;
using Game.Online;
using Game.Localization;
using Game.Components;

namespace UserInterface.MainMenuCommands
{
    public class ShowSavedPointcuts : Command, IDisposable
    {
        private bool disposed;

        public ShowSavedPointcuts()
        {
        }

        public void Dispose()
        {
            if (disposed)
                return;

            // Unsubscribes from the same scheduler lookup used in Execute. The disposed flag makes
            // later calls return early.
            Find.First<PointcutSchedulerManager>().ShowedPointcut -= OnPointcutArrived;

            disposed = true;
        }

        public override void Execute()
        {
            var pointcutsManager = Find.First<PointcutSchedulerManager>();

            var pointcutsList = pointcutsManager.AvailSavedPointcuts;
            // Stops at the first MainLvl entry. With saved entries [Other, MainLvl A, MainLvl B],
            // only A is passed on. If A is already played, B is not tried.
            foreach (var pointcut in pointcutsList)
            {
                if (pointcut.Placement == PointcutPlacement.MainLvl)
                {
                    ShowPointcut(pointcut);
                    break;
                }
            }

            // The subscription is added after the saved list is handled, so only pointcuts
            // arriving afterward reach OnPointcutArrived.
            Find.First<PointcutSchedulerManager>().ShowedPointcut += OnPointcutArrived;
        }

        private void ShowPointcut(PointcutData pointcutData)
        {   
            // Guard shared by saved and arrived pointcuts: a played pointcut is not shown again
            // from here.
            if (pointcutData.IsPlayed)
                return;

            Services.GetService<PointcutDisplayManager>().ShowPointcutFromStart(pointcutData);
        }

        private void OnPointcutArrived()
        {   
            var pointcutsManager = Find.First<PointcutSchedulerManager>();
            var arrivedPointcut = pointcutsManager.ArrivedPointcut;

            ShowPointcut(arrivedPointcut);
        }
    }
}
