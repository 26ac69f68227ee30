/*
 * Saves and restores DevExpress grid view layouts as XML files kept under one shared LayoutPath
 * folder.
 */
using System.IO;
using DevExpress.XtraGrid.Views.Grid;

namespace DraviNix.Winforms
{
    public class Common
    {
        public static string LayoutPath { get; set; }
        public static void RestoreGridLayout(GridView selectedGridView, string layoutFileName)
        {
            // The file name is appended with no separator, so LayoutPath must end with one; a
            // missing file leaves the grid's current layout in place.
            if (File.Exists(LayoutPath + layoutFileName))
                selectedGridView.RestoreLayoutFromXml(LayoutPath + layoutFileName);
        }

        public static void SaveGridLayout(GridView selectedGridView, string layoutFileName)
        {
            // Without a LayoutPath nothing is saved; CreateDirectory does nothing if the folder
            // already exists.
            if (!string.IsNullOrEmpty(LayoutPath))
            {
                Directory.CreateDirectory(LayoutPath);
                selectedGridView.SaveLayoutToXml(LayoutPath + layoutFileName);
            }
        }
    }
}
