/*
 * Observer of a parameter (or of the scope): told when the observed value changes.
 */
namespace Seltefen
{
    public interface IObserver
    {
        void ForceUPropertyChangedEvent();
    }
}
