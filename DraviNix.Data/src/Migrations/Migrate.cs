/*
 * Brings the database up to the latest migration state using the settings in Configuration.
 */
using System.Data.Entity.Migrations;
using System.Data.Entity;

namespace DraviNix.Data.Migrations
{
    public class Migrate
    {
        public static void UpDate()
        {

            Configuration configuration = new Configuration();
            DbMigrator dbMigrator = new DbMigrator(configuration);
            dbMigrator.Update();
        }
        
    }
}
