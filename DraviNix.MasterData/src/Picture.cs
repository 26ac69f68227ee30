using DraviNix.GenericData;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;

namespace DraviNix.MasterData
{
    /// <summary>
    /// Stored picture with full image and thumbnail bytes, exchanged through synchronisation.
    /// </summary>
    public class Picture : BaseEntity, ISyncable
    {
        /// <summary>
        /// Unieke technische id van de de afbeelding
        /// </summary>
        public int PictureId { get; set; }

        /// <summary>
        /// Omschrijving van de afbeelding
        /// </summary>
        [MaxLength(150)]
        public string Description { get; set; }

        /// <summary>
        /// Indicatie dat dit een systeemafbeelding is (deze mag nooit verwijderd of overschreven worden)
        /// </summary>
        public bool IsSytemPicture { get; set; }

        /// <summary>
        /// De afbeelding zelf
        /// </summary>
        public byte[] PictureData { get; set; }

        /// <summary>
        /// De thumbnail van de afbeelding
        /// </summary>
        public byte[] ThumbNailData { get; set; }

        /// <summary>
        /// Concurrency token: a save fails when the row was changed since it was read.
        /// </summary>
        [Timestamp]
        public byte[] RowVersion { get; set; }

        /// <summary>
        /// Loads the picture by id from the given context and returns null when no row matches. The
        /// stream stays open because GDI+ reads from it for the lifetime of the image.
        /// </summary>
        public static System.Drawing.Image GetImage(int PictureID, DraviNixMasterContext Context)
        {
            Picture P = Context.Pictures.Where(p => p.PictureId == PictureID).FirstOrDefault();
            if (P != null)
                return System.Drawing.Image.FromStream((new MemoryStream(P.PictureData)));
            return null;
        }

        /// <summary>
        /// Builds an image from PictureData; the stream is left open because System.Drawing needs
        /// it while the image is in use.
        /// </summary>
        public System.Drawing.Image ToImage()
        {
            MemoryStream ms = new MemoryStream(this.PictureData);
            return System.Drawing.Image.FromStream(ms);
        }
    }
}
