/*
 * Currency change event arguments that also carry a presentation task, which only this class can
 * read.
 */
using System.Threading.Tasks;
using Game.Scripts.Events;

namespace Game.LevelEnd
{
    public class GoldPresentedEventArgs : CurrencyChangedEventArgs
    {
        public Task PresentationTask { set; private get; }
    }
}
