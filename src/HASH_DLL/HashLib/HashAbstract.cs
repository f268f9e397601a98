/*
 * Declares three event handler types, each taking a sender and its own event-argument type.
 */
namespace HASH.HashLib
{
    #region Delegates

    public delegate void HashProgressHandler(object sender, HashProgressEventArgs e);
    public delegate void HashResultHandler  (object sender, HashResultEventArgs e);
    public delegate void HashEventHandler   (object sender, HashEventArgs e);

    #endregion
}
