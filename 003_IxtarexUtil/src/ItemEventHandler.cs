/*
 * Handler signature for events that pass a sender and ItemEventArgs of T.
 */
namespace Ixtarex.Util
{
    public delegate void ItemEventHandler<T>(object sender, ItemEventArgs<T> e);
}
