/*
 * Parameterless void delegate type that gives anonymous methods a concrete type for
 * Dispatcher.BeginInvoke.
 */
namespace DTMTTx200HART.Ui
{
    internal delegate void InvokeDelegate();
}
