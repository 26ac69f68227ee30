/*
 * Builds Picture entities from files or in-memory images, always storing the image data as PNG,
 * and shrinks image bytes into a JPEG thumbnail. Every Create overload starts from the
 * parameterless one, so each new picture is active and is not a system picture.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

using System.IO;
using DraviNix.MasterData;
using DraviNix.GenericData;

namespace DraviNix.BL
{
    public class PictureBL
    {
        public static Picture Create()
        {
            var newEntity = new Picture
            {
                // New entity is Available...
                DeleteCOID = (int)DeleteStates.Active,
                IsSytemPicture = false

            };
            return newEntity;
        }
        /// <summary>
        /// The image is re-encoded to PNG whatever its file format. The using block disposes the
        /// image, which releases the file lock that Image.FromFile holds. The description is the
        /// file name without its folder, cut to 150 characters.
        /// </summary>
        public static Picture Create(string fileName)
        {
            var picture = Create();

            MemoryStream imageStream = new MemoryStream();
            using (Image img = Image.FromFile(fileName))
                img.Save(imageStream, ImageFormat.Png);

            picture.PictureData = imageStream.ToArray();
            picture.Description = System.IO.Path.GetFileName(fileName).Truncate(150);
            return picture;
        }

        /// <summary>
        /// The description stays unset when no file name is given.
        /// </summary>
        public static Picture Create(Image image, string FileName = null)
        {
            var picture = Create();

            MemoryStream imageStream = new MemoryStream();
            image.Save(imageStream, ImageFormat.Png);

            picture.PictureData = imageStream.ToArray();
            if (!string.IsNullOrEmpty(FileName))
                picture.Description = System.IO.Path.GetFileName(FileName).Truncate(150);

            return picture;
        }

        /// <summary>
        /// Scales the image down to fit inside maxWidth by maxHeight while keeping the aspect
        /// ratio, and never enlarges it. For example, 600x400 into 300x300 gives ratios 0.5 and
        /// 0.75; the smaller one, 0.5, yields 300x200. A 200x100 image keeps its size but is still
        /// re-encoded.
        /// </summary>
        public static byte[] ResizeImage(byte[] imageBytes, int maxWidth = 300, int maxHeight = 300)
        {
            using (var originalStream = new MemoryStream(imageBytes))
            using (var image = Image.FromStream(originalStream))
            {
                int newWidth = image.Width;
                int newHeight = image.Height;
                double widthRatio = (double)maxWidth / image.Width;
                double heightRatio = (double)maxHeight / image.Height;
                double scaleFactor = System.Math.Min(widthRatio, heightRatio);
                if (scaleFactor < 1)
                {
                    // Casting to int truncates, e.g. 0.5 times 301 gives 150.
                    newWidth = (int)(image.Width * scaleFactor);
                    newHeight = (int)(image.Height * scaleFactor);
                }

                using (Bitmap bmp = new Bitmap(newWidth, newHeight))
                {
                    using (Graphics graphics = Graphics.FromImage(bmp))
                    {
                        graphics.CompositingQuality = CompositingQuality.HighQuality;
                        graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                        graphics.SmoothingMode = SmoothingMode.HighQuality;
                        graphics.DrawImage(image, 0, 0, newWidth, newHeight);
                    }

                    using (var resizedStream = new MemoryStream())
                    {
                        // The output is always JPEG, whatever the input format.
                        bmp.Save(resizedStream, ImageFormat.Jpeg);
                        return resizedStream.ToArray();
                    }
                }
            }
        }
    }
}
