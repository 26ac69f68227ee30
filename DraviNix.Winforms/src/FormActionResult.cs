/*
 * Records the outcome of a form action. It starts as a success with no messages, and each SetError
 * call adds a message and marks it failed. ErrorMessage joins every recorded message and returns
 * an empty string when there are none.
 */
using System.Collections.Generic;
using System.Text;

namespace DraviNix.Winforms
{
    public class FormActionResult
    {
        public FormActionResult()
        {
            this.ErrorMessages = new List<string>();
            this.IsSucces = true;
        }
        public bool IsSucces { get; set; }
        public List<string> ErrorMessages { get; set; }
        public string ErrorMessage
        {
            get
            {
                // AppendLine puts a line break after each message, including the last, so the
                // errors "A" and "B" give "A", break, "B", break.
                StringBuilder sb = new StringBuilder();
                foreach (var item in this.ErrorMessages)
                {

                    sb.AppendLine(item);
                }
                return sb.ToString();

            }
        }
        public string MessageBoxCaption { get; set; }

        public void SetError(string Message)
        {
            this.ErrorMessages.Add(Message);
            this.IsSucces = false;
        }
    }
}
