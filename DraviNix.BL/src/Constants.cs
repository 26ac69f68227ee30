namespace DraviNix.BL
{
    public static class Constants
    {
        /// <summary>
        /// The answer "yes" of SalesTransactionBL.GetFeedback: the DialogResult of the question.
        /// </summary>
        public const int YesFunctionNumber = (int)System.Windows.Forms.DialogResult.Yes;
    }
}
