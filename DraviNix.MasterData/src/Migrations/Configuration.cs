/*
 * Configures code-first migrations for the master context with automatic migrations turned off, so
 * schema changes apply only through explicit migration classes. It also seeds VAT regime reference
 * rows. The seed runs after the migrator applies migrations, and it inserts five regimes only when
 * the regime table is empty, linking each one to a default VAT row that it reuses or creates.
 */
using System.Data.Entity.Migrations;
using System.Linq;

namespace DraviNix.MasterData.Migrations
{
    internal sealed class Configuration : DbMigrationsConfiguration<DraviNixMasterContext>
    {
        public Configuration()
        {
            AutomaticMigrationsEnabled = false;
            // Each migration history row stores this key to mark it as belonging to this
            // configuration, so changing the key would leave existing history unmatched.
            ContextKey = "DraviNix.MasterData.Migrations.Configuration";
        }

        protected override void Seed(DraviNixMasterContext context)
        {
            // Seed runs after every update, so this empty-table check is what stops the fixed ids
            // 1 to 5 from being inserted a second time.
            if (context.VatRegimes.Count() == 0)
            {
                // The first Vat row found is reused, and a zero-rate Vat with code "0" is created
                // only when the Vats table has no rows.
                var vatDefault =context.Vats.FirstOrDefault();
                if (vatDefault == null)
                {
                    vatDefault = new Vat { DeleteCOID = 2001, Description = "Default mapped", VatCode = "0", VatRate = 0 };
                    context.Vats.Add(vatDefault);
                }
                // All five regimes share one vatDefault instance, so a newly created Vat is saved
                // once and every regime refers to it.
                context.VatRegimes.Add(new VatRegime { VatRegimeId =1,  Description = "Medecontractant", LegalNoteOnInvoice = "Btw voldaan door medecontractant", DefaultMappedVat = vatDefault });
                context.VatRegimes.Add(new VatRegime { VatRegimeId = 2, Description = "Export EU", LegalNoteOnInvoice = "Export naar een EU land", DefaultMappedVat = vatDefault });
                context.VatRegimes.Add(new VatRegime { VatRegimeId = 3, Description = "Export buiten EU", LegalNoteOnInvoice = "Export naar een niet-EU land", DefaultMappedVat = vatDefault });
                context.VatRegimes.Add(new VatRegime { VatRegimeId = 4, Description = "Handeling binnen btw eenheid", LegalNoteOnInvoice = "Handeling binnen BTW-eenheid: buiten de werkingssfeer van de BTW: circulaire 42/2007 punt 7.1", DefaultMappedVat = vatDefault });
                context.VatRegimes.Add(new VatRegime { VatRegimeId = 5,  Description = "Vrijgesteld van BTW volgens artikel 44 par.2 nr.12", LegalNoteOnInvoice = "Vrijgesteld van BTW volgens artikel 44 par.2 nr.12", DefaultMappedVat = vatDefault });
            }
        }
    }
}
