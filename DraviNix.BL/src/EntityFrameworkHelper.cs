namespace DraviNix.BL
{
    public static class EntityFrameworkHelper
    {
        /// <summary>
        /// Compares two rowversions byte by byte (big-endian), like SQL Server compares binary
        /// values. Inside a LINQ to Entities query EF turns "Compare(a, b) > 0" into "a > b" on
        /// the database, so it may be used there too.
        /// </summary>
        public static int Compare(byte[] b1, byte[] b2)
        {
            if (b1 == null || b2 == null)
                return b1 == null ? (b2 == null ? 0 : -1) : 1;
            int length = System.Math.Min(b1.Length, b2.Length);
            for (int i = 0; i < length; i++)
            {
                if (b1[i] != b2[i])
                    return b1[i] < b2[i] ? -1 : 1;
            }
            return b1.Length.CompareTo(b2.Length);
        }
    }
}
