/*
 * Hands out sequential numbers for each combination of group and reference.
 */
using DraviNix.MasterData;
using System.Linq;

namespace DraviNix.BL
{
    public class NextNumberBL
    {
        /// <summary>
        /// A database query does not see rows that were added but not yet saved, so the Local set
        /// is searched too. This keeps repeated calls before saving from adding duplicate rows. A
        /// new counter returns StartingValue, for example 1, and keeps 2 for the next call. Nothing
        /// is saved here, so the caller must call SaveChanges.
        /// </summary>
        public static int GetNextNumber(DraviNixMasterContext masterContext, string Group, string Reference = null, int StartingValue = 1)
        {
            var nextNumber = masterContext.NextNumbers.FirstOrDefault(nn => nn.Group == Group && nn.Reference == Reference);
            if (nextNumber == null)
                nextNumber = masterContext.NextNumbers.Local.FirstOrDefault(nn => nn.Group == Group && nn.Reference == Reference);

            if (nextNumber == null)
            {
                nextNumber = new NextNumber() { Group = Group, Reference = Reference, Value = StartingValue };
                masterContext.NextNumbers.Add(nextNumber);
            }

            int result = nextNumber.Value;
            nextNumber.Value++;

            return result;
        }
    }
}
