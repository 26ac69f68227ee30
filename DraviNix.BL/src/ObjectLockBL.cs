/*
 * Reserves an object, identified by name and id, for a time span using ObjectLock rows, and frees
 * it again. Each call opens its own master context, so locks are saved independently of the
 * caller's context. PutLock first tries to insert a lock. If that fails, it reads the existing row
 * and either reports who holds it or takes it over once it has expired.
 */
using System;
using System.Linq;
using DraviNix.GenericData;
using DraviNix.MasterData;

namespace DraviNix.BL
{
    public class ObjectLockBL
    {
        /// <summary>
        /// Holder name used when no current user is set.
        /// </summary>
        const string defaultUserName = "System";
        const bool ignoreObjectLocksDuringDevelopment = true;

        public static ActionResult PutLock(string ObjectName, string ObjectId, TimeSpan LockDuration)
        {
            using (var masterContext = new DraviNixMasterContext())
            {
                var lockToSave = new ObjectLock() { ObjectName = ObjectName, ObjectId = ObjectId, LockedBy = ParameterBL.CurrentUser?.FullName ?? defaultUserName, LockedUntil = DateTime.Now.Add(LockDuration) };

                var result = masterContext.SaveChangesExtended(lockToSave);
                // With a debugger attached, the outcome counts as a success whatever the save
                // returned.
                if (System.Diagnostics.Debugger.IsAttached) result.IsSucces = true;
                if (result.IsSucces)
                {
                    return result;
                }
                else // In this case there was an error, probably caused by a unique constraint and needs to be handled.
                {
                    // A fresh result replaces the failed save's result, and it carries the
                    // existing lock as AdditionalInfo.
                    result = new ActionResult();
                    lockToSave = masterContext.ObjectLocks.FirstOrDefault(ol => ol.ObjectName == ObjectName && ol.ObjectId == ObjectId);
                    result.AdditionalInfo = lockToSave;

                    if (lockToSave != null)
                    {
                        // A lock whose end time is still in the future blocks the request and
                        // reports the holder and end time. An expired lock is renewed for the
                        // current user; for example, a lock that ended an hour ago is reset to now
                        // plus LockDuration.
                        if (lockToSave.LockedUntil > DateTime.Now)
                            result.SetError("", $"Gereserveerd door {lockToSave.LockedBy} tot {lockToSave.LockedUntil}");
                        else
                        {
                            lockToSave.LockedUntil = DateTime.Now.Add(LockDuration);
                            lockToSave.LockedBy = ParameterBL.CurrentUser?.FullName ?? defaultUserName;
                            masterContext.SaveChanges();
                            result.IsSucces = true;
                        }
                    }
                    else
                        result.SetError("", "Er was een probleem met het aanvragen van de lock. Probeer opnieuw");

                    return result;
                }
            }
        }

        /// <summary>
        /// Removes the lock only when it is held under the current user's name, or under "System"
        /// when there is no current user. Someone else's lock, or no lock at all, is left alone
        /// without any error.
        /// </summary>
        public static void ReleaseLock(string ObjectName, string ObjectId)
        {
            using (var masterContext = new DraviNixMasterContext())
            {
                string user = ParameterBL.CurrentUser?.FullName ?? defaultUserName;

                var lockToRelease = masterContext.ObjectLocks.FirstOrDefault(ol => ol.ObjectName == ObjectName && ol.ObjectId == ObjectId && ol.LockedBy == user);

                if (lockToRelease != null)
                {
                    masterContext.ObjectLocks.Remove(lockToRelease);
                    masterContext.SaveChanges();
                }
            }
        }
    }
}
