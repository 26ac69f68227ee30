using System;
using DraviNix.GenericData;
using DraviNix.MasterData;

namespace DraviNix.BL.Tests
{
    /// <summary>
    /// Tests of the back office's jobs through BL: the fixture's back office with the parameters
    /// of its master database, the first user logged in and the shop as default warehouse.
    /// </summary>
    public abstract class BackOfficeJobs : IDisposable
    {
        protected readonly BackOffice backOffice;

        protected BackOfficeJobs(TillFixture fixture)
        {
            backOffice = BackOffice.Of(fixture);
            ParameterBL.WorkingEnvironment = WorkingEnvironments.Master;
            using (var context = new DraviNixMasterContext())
                ParameterBL.CurrentUser = context.Users.Find(backOffice.UserId);
            // The shop is the back office's default warehouse, as its settings screen sets it.
            ParameterBL.DefaultWarehouseId = backOffice.ShopId;
        }

        /// <summary>
        /// The till takes what the job changed in the back office, as its next sync does, so the
        /// next test's sync starts from there.
        /// </summary>
        public void Dispose()
        {
            ParameterBL.WorkingEnvironment = WorkingEnvironments.Local;
            backOffice.Sync();
        }
    }
}
