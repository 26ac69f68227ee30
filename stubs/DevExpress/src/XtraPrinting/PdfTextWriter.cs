// Stand-in for DevExpress XtraPrinting (not served by any registry): writes text lines as a PDF in
// the standard Helvetica font, so no font files are needed.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace DevExpress.XtraPrinting.Native
{
    internal static class PdfTextWriter
    {
        const float FontSize = 10f, Leading = 12f, Margin = 50f;

        /// <summary>
        /// Page size in points; long lines wrap at the page width, and pages break as needed.
        /// </summary>
        public static void Write(Stream stream, IEnumerable<string> lines, float pageWidth, float pageHeight)
        {
            int perLine = Math.Max(20, (int)((pageWidth - 2 * Margin) / (FontSize * 0.5f)));
            int perPage = Math.Max(1, (int)((pageHeight - 2 * Margin) / Leading));
            var wrapped = lines.SelectMany(l => Wrap(l ?? "", perLine)).ToList();
            var pages = new List<List<string>>();
            for (int i = 0; i < wrapped.Count || pages.Count == 0; i += perPage) pages.Add(wrapped.Skip(i).Take(perPage).ToList());

            var objects = new List<string>
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [" + string.Join(" ", pages.Select((p, i) => (4 + 2 * i) + " 0 R")) + "] /Count " + pages.Count + " >>",
                "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding /WinAnsiEncoding >>",
            };
            var inv = CultureInfo.InvariantCulture;
            for (int i = 0; i < pages.Count; i++)
            {
                objects.Add(string.Format(inv, "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 {0:0.##} {1:0.##}] /Resources << /Font << /F1 3 0 R >> >> /Contents {2} 0 R >>", pageWidth, pageHeight, 5 + 2 * i));
                var content = new StringBuilder(string.Format(inv, "BT /F1 {0} Tf {1} TL {2} {3:0.##} Td\n", FontSize, Leading, Margin, pageHeight - Margin));
                foreach (var line in pages[i]) content.Append('(').Append(Escape(line)).Append(") Tj T*\n");
                content.Append("ET");
                objects.Add("<< /Length " + content.Length + " >>\nstream\n" + content + "\nendstream");
            }

            var pdf = new StringBuilder("%PDF-1.4\n");
            var offsets = new List<int>();
            for (int i = 0; i < objects.Count; i++)
            {
                offsets.Add(pdf.Length);
                pdf.Append(i + 1).Append(" 0 obj\n").Append(objects[i]).Append("\nendobj\n");
            }
            int xref = pdf.Length;
            pdf.Append("xref\n0 ").Append(objects.Count + 1).Append("\n0000000000 65535 f \n");
            foreach (var offset in offsets) pdf.Append(offset.ToString("D10")).Append(" 00000 n \n");
            pdf.Append("trailer\n<< /Size ").Append(objects.Count + 1).Append(" /Root 1 0 R >>\nstartxref\n").Append(xref).Append("\n%%EOF\n");
            var bytes = Encoding.ASCII.GetBytes(pdf.ToString());
            stream.Write(bytes, 0, bytes.Length);
        }

        static IEnumerable<string> Wrap(string line, int width)
        {
            do
            {
                yield return line.Length <= width ? line : line.Substring(0, width);
                line = line.Length <= width ? "" : line.Substring(width);
            } while (line.Length > 0);
        }

        /// <summary>
        /// Keeps the file ASCII: characters outside it become WinAnsi octal escapes, or '?' when
        /// WinAnsi lacks them.
        /// </summary>
        static string Escape(string text)
        {
            var sb = new StringBuilder();
            foreach (char c in text)
            {
                if (c == '(' || c == ')' || c == '\\') sb.Append('\\').Append(c);
                else if (c >= 32 && c < 127) sb.Append(c);
                else
                {
                    int code = c == '\u20AC' ? 0x80 : c >= 0xA0 && c <= 0xFF ? c : '?';
                    sb.Append(code == '?' ? "?" : "\\" + Convert.ToString(code, 8).PadLeft(3, '0'));
                }
            }
            return sb.ToString();
        }
    }
}
