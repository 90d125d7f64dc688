namespace SocialTypes
{
    /// <summary>
    /// Buttons of a dialog, as passed to DialogReceiver.
    /// </summary>
    public static class DialogButton
    {
        /// <summary>
        /// Indexes of the dialog's buttons, counted from 0.
        /// </summary>
        public const int Ok = 0;
        public const int Cancel = 1;
    }
}
