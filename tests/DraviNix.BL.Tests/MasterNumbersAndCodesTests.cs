/*
 * Checks two master-data helpers. NextNumberBL hands out numbers per group and optional reference
 * and keeps its counters across contexts once they are saved. CodeBL.LoadCodes writes code rows
 * from enums, and the test runs it twice to show that a second run succeeds.
 */
using System;
using System.Linq;
using DraviNix.GenericData;
using DraviNix.MasterData;
using Xunit;

namespace DraviNix.BL.Tests
{
    [Collection(TillFixture.Collection)]
    public class MasterNumbersAndCodesTests
    {
        [Fact]
        public void NextNumberCountsPerGroupAndReferenceAcrossSaves()
        {
            using (var context = new DraviNixMasterContext())
            {
                Assert.Equal(1, NextNumberBL.GetNextNumber(context, "Test"));
                Assert.Equal(2, NextNumberBL.GetNextNumber(context, "Test"));
                // A reference with a start value opens its own counter at 500, apart from the
                // group's plain counter.
                Assert.Equal(500, NextNumberBL.GetNextNumber(context, "Test", "2024", 500));
                context.SaveChanges();
            }
            using (var context = new DraviNixMasterContext())
            {
                // In a new context the plain counter continues at 3, so the saved row carried the
                // 2.
                Assert.Equal(3, NextNumberBL.GetNextNumber(context, "Test"));
                Assert.Equal(501, NextNumberBL.GetNextNumber(context, "Test", "2024", 500));
                Assert.Equal(1, NextNumberBL.GetNextNumber(context, "Test", "2025"));
                context.SaveChanges();
                // One row per counter: the plain one and the two references.
                Assert.Equal(3, context.NextNumbers.Count(n => n.Group == "Test"));
            }
        }

        [Fact]
        public void LoadCodesWritesOneCodePerEnumValueAndCanRunAgain()
        {
            using (var context = new DraviNixMasterContext())
                CodeBL.LoadCodes(context);
            using (var context = new DraviNixMasterContext())
            {
                CodeBL.LoadCodes(context);

                var active = context.Codes.Find((int)CommercialActionStates.Active);
                Assert.Equal(nameof(CommercialActionStates), active.CoidGroup);
                foreach (var type in new[] { typeof(DeliveryStates), typeof(SalesTransactionDetailTypes), typeof(LanmetoWorkOrderStates) })
                    Assert.Equal(Enum.GetValues(type).Cast<int>().Distinct().OrderBy(v => v), CodeBL.Get(type, context).Select(c => c.CodeId).OrderBy(v => v));
            }
        }
    }
}
