namespace DraviNix.Data.Migrations
{
    using System.Data.Entity;
    using System.Data.Entity.Migrations;

    /// <summary>
    /// Migration settings for DraviNixContext.
    /// </summary>
    internal sealed class Configuration : DbMigrationsConfiguration<DraviNixContext>
    {
        public Configuration()
        {
            // Automatic migrations let schema changes be applied without an explicit migration
            // class.
            AutomaticMigrationsEnabled = true;
            // The key that identifies this context's rows in the migrations history table;
            // changing it makes existing history unrecognised.
            ContextKey = "DraviNix.Data.Migrations.DraviNixContext";
        }

        /// <summary>
        /// Runs after every update to the latest version; it seeds nothing at present.
        /// </summary>
        protected override void Seed(DraviNixContext context)
        {
            //  This method will be called after migrating to the latest version.

            //  You can use the DbSet<T>.AddOrUpdate() helper extension method
            //  to avoid creating duplicate seed data.
            
        }
    }
}
