/*
 * Handler signature for value-changing events, taking the sender and ValueChangingEventArgs of T.
 */
namespace Ixtarex.Util
{
    public delegate void ValueChangingEventHandler<T>(object sender, ValueChangingEventArgs<T> e);
}
