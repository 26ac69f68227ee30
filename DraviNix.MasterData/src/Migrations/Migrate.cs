/*
 * Applies any pending migrations to the master database and logs before and after the update when
 * a logger is given. It returns whether an update actually ran.
 */
using System.Data.Entity.Migrations;
using System.Linq;

namespace DraviNix.MasterData.Migrations
{
    public class Migrate
    {
        public static bool UpDate(log4net.ILog logger)
        {
            bool migrationDone = false;
            var config = new Configuration();
            var migrator = new DbMigrator(config);
            // When nothing is pending, the method returns false without touching the database.
            if (migrator.GetPendingMigrations().Any())
            {
                if (logger != null) logger.Info("Updating database");
                migrator.Update();
                if (logger != null) logger.Info("Database update succesfull");
                migrationDone = true;
            }
            return migrationDone;
        }
    }
}
