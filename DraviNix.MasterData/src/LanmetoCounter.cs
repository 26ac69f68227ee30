/*
 * One meter reading of a serial-numbered device at a moment, with its colour, black, scan and fax
 * counters. It is optionally linked to the message or work execution it came from.
 */
namespace DraviNix.MasterData
{
    using System;

    public partial class LanmetoCounter
    {
        /// <summary>
        /// Needed because CounterId does not follow the class name plus Id key convention.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Key]
        public int CounterId { get; set; }


        public int ProductSerialNumberId { get; set; }
        public ProductSerialNumber ProductSerialNumber { get; set; }

        public DateTime DateTime { get; set; }

        public int ColorCounter { get; set; }

        public int BlackCounter { get; set; }

        public int ScanCounter { get; set; }

        public int FaxCounter { get; set; }


        public int? MessageId { get; set; }
        public Message Message { get; set; }


        public int? LanmetoWorkExecutionId { get; set; }
        public LanmetoWorkExecution LanmetoWorkExecution { get; set; }
    }
}
