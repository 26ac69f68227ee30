/*
 * Collects the messages of an exception and its chain of inner exceptions, outermost first, into a
 * list. SoftExeception is a plain exception carrying only a message, which the work-order
 * invoicing code throws when an invoice can't be saved.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DraviNix.BL
{
    public class SoftExeception : Exception
    {
        public SoftExeception(string Message) : base(Message)
        {
        }
    }

    public class ExceptionHelper
    {
        public static List<string> ExceptionMessages(Exception ex)
        {
            List<string> messages = new List<string>();
            getMessage(ex, messages);
            return messages;
        }
        private static void getMessage(Exception ex, List<string> messages)
        {
            messages.Add(ex.Message);
            // The depth check runs after each add, so at most 10 messages are kept; a chain of 12
            // nested exceptions yields only the first 10 messages.
            if (ex.InnerException != null && messages.Count < 10) //limit recursion depth
                getMessage(ex.InnerException, messages);
        }
    }

}
