/*
 * Creates attached-document records dated today, and opens one by writing its bytes to a local
 * temp folder and starting that file.
 */
using DraviNix.GenericData;
using DraviNix.MasterData;
using System;
using System.Diagnostics;
using System.IO;

namespace DraviNix.BL
{
    public class AttachedDocumentBL
    {
        public static AttachedDocument Create()
        {
            AttachedDocument result = new AttachedDocument { CreatedDate = DateTime.Today };
            return result;
        }

        public static void Open(AttachedDocument attachedDocument)
        {
            try
            {
                byte[] ByteArray = attachedDocument.DocumentData;
                string basePath = Settings.LocalPath(@"c:\DraviNix\temp");
                Directory.CreateDirectory(basePath);
                // Only the file name part is kept, so any folders in the stored name are dropped,
                // and an existing file with that name is overwritten.
                string fileName = Path.Combine(basePath, Path.GetFileName(attachedDocument.FileName));
                File.WriteAllBytes(fileName, ByteArray);
                // Any failure while writing or starting the file is caught here, and nothing is
                // reported to the caller.
                Process process = System.Diagnostics.Process.Start(fileName);
            }
            catch (Exception)
            {
            }
        }
    }
}
