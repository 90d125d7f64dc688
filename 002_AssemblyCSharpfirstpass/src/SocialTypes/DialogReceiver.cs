namespace SocialTypes
{
    /// <summary>
    /// Delegate for BeginDialog.
    /// </summary>
    public delegate void DialogReceiver(int result);
}
