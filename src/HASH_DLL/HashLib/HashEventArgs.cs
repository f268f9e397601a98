/*
 * Declares three event-argument types that add no members to System.EventArgs.
 */
namespace HASH.HashLib
{
    #region Event Arguments

    public class HashProgressEventArgs : System.EventArgs { }
    public class HashResultEventArgs   : System.EventArgs { }
    public class HashEventArgs         : System.EventArgs { }

    #endregion
}
