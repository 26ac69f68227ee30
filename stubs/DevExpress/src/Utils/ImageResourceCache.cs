// Stand-in for DevExpress Images (not served by any registry): the library's icon set is not here,
// so every icon is a blank placeholder of the size its name asks for (16x16 unless it says 32x32).
using System.Drawing;

namespace DevExpress.Images
{
    public class ImageResourceCache
    {
        public static ImageResourceCache Default { get; } = new ImageResourceCache();

        public Image GetImage(string name)
        {
            int size = name != null && name.Contains("32x32") ? 32 : 16;
            return new Bitmap(size, size);
        }
    }
}
