/*
 * Configures Code First migrations for DraviNixContext; its empty Seed adds no data after
 * migrations run.
 */
namespace DraviNix.Data.Migrations
{
    using System.Data.Entity;
    using System.Data.Entity.Migrations;

    internal sealed class Configuration : DbMigrationsConfiguration<DraviNix.Data.DraviNixContext>
    {
        public Configuration()
        {
            // Schema changes are applied only through explicit migration classes, never inferred
            // from the model.
            AutomaticMigrationsEnabled = false;
        }

        protected override void Seed(DraviNix.Data.DraviNixContext context)
        {
        }
    }
}
