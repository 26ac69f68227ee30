/*
 * Collects the outcome of an operation as one ActionStates value plus a list of messages, each a
 * tuple of message type, affected object and text. SetError forces Error, SetWarning raises the
 * state to Warning unless it is already Error, and SetNotification leaves the state alone. Success
 * has to be set through IsSucces, and Combine folds in another result's messages through the same
 * setters.
 */
using System;
using System.Collections.Generic;

namespace DraviNix.GenericData
{
    public class ActionResult
    {
        public enum MessageTypes { Error, Warning, Notification};

        public ActionResult()
        {
            // Needed because Ok is the enum's first member and so its default value; without this
            // line a new result would read as successful.
            ActionState = ActionStates.Undefined;
            Messages = new List<Tuple<MessageTypes, string, string>>();
            
        }

        public ActionStates ActionState { get; set; }
        public List<Tuple<MessageTypes, string, string>> Messages { get; set; }

        public List<Tuple<string, string>> ErrorMessages
        {
            get
            {
                List<Tuple<string, string>> returnValue = new List<Tuple<string, string>>();
                // Copies the object and text of every message, whatever its type, and drops the
                // type; the list is built anew on each read.
                Messages.ForEach(m => returnValue.Add(new Tuple<string, string>(m.Item2, m.Item3)));
                return returnValue;
            }
        }

        public void SetError(string ObjectWithError, string Message)
        {
            ActionState = ActionStates.Error;
            Messages.Add(new Tuple<MessageTypes, string, string>(MessageTypes.Error, ObjectWithError, Message));
        }

        public void SetError(string Message)
        {
            SetError("", Message);
        }

        public void SetWarning(string ObjectWithWarning, string Warning)
        {
            if (ActionState != ActionStates.Error)
                ActionState = ActionStates.Warning;
            Messages.Add(new Tuple<MessageTypes, string, string>(MessageTypes.Warning, ObjectWithWarning, Warning));
        }

        public void SetNotification(string ObjectWithNotification, string Notification)
        {
            // Does not change ActionState, so notifications alone never make HasErrors or
            // HasWarnings true.
            Messages.Add(new Tuple<MessageTypes, string, string>(MessageTypes.Notification, ObjectWithNotification, Notification));
        }

        public bool HasErrors
        {
            get
            {
                return ActionState == ActionStates.Error;
            }
        }

        public string Message
        { 
            get
            {
                string returnValue = "";
                string Seperator = "";
                // Joins only the texts, not the object names, with CRLF: messages "A" and "B" give
                // "A\r\nB", and no messages give an empty string.
                foreach (var m in Messages)
                {
                    returnValue += Seperator + m.Item3;
                    Seperator = "\r\n";
                }
                return returnValue;

            }
        }

        public bool IsSucces
        {
            get { return ActionState == ActionStates.Ok; }
            // Only true may be assigned; false throws, so failure has to be recorded through
            // SetError or SetWarning.
            set
            {
                if (value)
                    ActionState = ActionStates.Ok;
                else
                    throw new Exception("User SetError() or SetWarning() to implicitely set IsSucces to false");
            }
        }

        public bool HasWarnings
        {
            get
            {
                // Turns false as soon as an error is recorded, even when warnings are in the list.
                return ActionState == ActionStates.Warning;
            }
        }

        public void Combine(ActionResult ResultToCombine)
        {
            // Notifications come back as warnings here, and the other result's ActionState,
            // SubSequentResult and AdditionalInfo are not taken over; a result with no messages
            // changes nothing.
            ResultToCombine.Messages.ForEach(message =>
            {
                if (message.Item1 == MessageTypes.Error)
                    this.SetError(message.Item2, message.Item3);
                else
                    this.SetWarning(message.Item2, message.Item3);
            });
        }

        public ActionResult SubSequentResult
        {
            get;
            set;
        }

        /// <summary>
        /// Extra into related to the action taken, e.g. the updated object
        /// </summary>
        public Object AdditionalInfo
        {
            get;
            set;
        }

    }
}
