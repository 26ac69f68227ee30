/*
 * Stores one container of a layout profile, with a description, grid settings, a container id and
 * its buttons. The back-reference to the profile is excluded from JSON so a profile serializes
 * with its containers without looping back.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Collections.Generic;
using DraviNix.GenericData;
using Newtonsoft.Json;

namespace DraviNix.MasterData
{
    public partial class LayoutProfileContainer : BaseEntity, ISyncable, ILayoutProfileContainer
    {
        public int LayoutProfileContainerID { get; set; }

        [MaxLength(50), Required]
        public string DescriptionContainer { get; set; }


        public int LayoutProfileID { get; set; }

        /// <summary>
        /// Without JsonIgnore, serializing profile, containers and profile again would be a
        /// reference loop, which Newtonsoft rejects by default.
        /// </summary>
        [JsonIgnore]
        public virtual LayoutProfile LayoutProfile { get; set; }


        /// <summary>
        /// GridSize and GridMargin are plain ints. The code applies no range or unit to them.
        /// </summary>
        public int GridSize { get; set; }

        public int GridMargin { get; set; }

        public int ContainerID { get; set; }

        public virtual List<LayoutProfileContainerButton> LayoutProfileContainerButtons { get; set; }


        [Timestamp]
        public byte[] RowVersion { get; set; }
    }
}
