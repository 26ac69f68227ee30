/*
 * An exception carrying the server's error message together with the request JSON that produced
 * it, for diagnosing failed calls.
 */
using System;

namespace DraviNix.BL
{
    public class OdooException : Exception
    {
        public OdooException(string Message, string DebugInformation = null) : base(Message)
        {
            this.DebugInformation = DebugInformation;
        }

        /// <summary>
        /// Debug information (JSON)
        /// </summary>
        public string DebugInformation { get; set; }
    }
}
