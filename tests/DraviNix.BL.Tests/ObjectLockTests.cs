/*
 * Exercises ObjectLockBL.PutLock and ReleaseLock on the master database, with locks keyed by
 * object name and object id. The first test takes over an expired lock and is then refused a
 * second, running one. The second test holds the BloxSync lock itself and runs BloxService.Sync.
 * Sync is expected to log the refusal and leave the lock in place until the finally block releases
 * it.
 */
using System;
using System.Linq;
using DraviNix.GenericData;
using DraviNix.MasterData;
using Xunit;

namespace DraviNix.BL.Tests
{
    /// <summary>
    /// Locks on back-office objects (ObjectLockBL): a second lock on the same object runs into the
    /// unique index, which SaveChangesExtended reads as SQL Server's duplicate key.
    /// </summary>
    [Collection(TillFixture.Collection)]
    public class ObjectLockTests
    {
        public ObjectLockTests(TillFixture fixture)
        {
            BackOffice.Of(fixture);
        }

        [Fact]
        public void AnExpiredLockIsTakenOverAndARunningOneRefused()
        {
            // A fresh GUID keeps this lock apart from any lock left by earlier runs.
            var objectId = Guid.NewGuid().ToString("N");
            // A negative duration stores a lock that has already expired.
            Assert.True(ObjectLockBL.PutLock("PurchaseOrder", objectId, TimeSpan.FromMinutes(-1)).IsSucces);

            var takeOver = ObjectLockBL.PutLock("PurchaseOrder", objectId, TimeSpan.FromMinutes(10));

            Assert.True(takeOver.IsSucces);
            using (var context = new DraviNixMasterContext())
                Assert.True(context.ObjectLocks.Single(l => l.ObjectId == objectId).LockedUntil > DateTime.Now.AddMinutes(9));

            var refused = ObjectLockBL.PutLock("PurchaseOrder", objectId, TimeSpan.FromMinutes(10));
            Assert.False(refused.IsSucces);
            // The single error's second item holds the Dutch refusal text.
            Assert.StartsWith("Gereserveerd door ", refused.ErrorMessages.Single().Item2);
        }

        [Fact]
        public void ABloxSyncThatFindsTheSyncLockedLeavesTheLockToItsRun()
        {
            // The BloxSync lock is put with no object id.
            Assert.True(ObjectLockBL.PutLock("BloxSync", null, TimeSpan.FromMinutes(10)).IsSucces);
            try
            {
                var log = new System.Collections.Generic.List<string>();
                BloxService.Sync(log.Add).Wait();

                Assert.StartsWith("Gereserveerd door ", log.Single());
                using (var context = new DraviNixMasterContext())
                    Assert.True(context.ObjectLocks.Any(l => l.ObjectName == "BloxSync"));
            }
            finally
            {
                ObjectLockBL.ReleaseLock("BloxSync", null);
            }
        }
    }
}
