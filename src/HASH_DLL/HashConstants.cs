/*
 * Declares a callback type carrying a sender and an integer percent.
 */
namespace HASH
{
    public delegate void ProgressChangedDelegate(object sender, int percent);
}
