/*
 * Seeds the reference data a fresh database needs. CheckDatabase opens its own context and calls
 * AddInitialData when either the Codes or the Moneys table is empty. AddInitialData upserts
 * fifteen euro denominations by primary key and saves them, so running it again rewrites those
 * rows instead of adding copies.
 */
using DraviNix.Data.Migrations;
using System;
using System.Data.Entity;
using System.Data.Entity.Migrations;
using System.Linq;
using DraviNix.GenericData;

namespace DraviNix.Data
{
    public class Tools
    {

        /// <summary>
        /// Meant to run at startup, after the schema exists: the counts below query the tables, so
        /// a missing database or table makes them throw.
        /// </summary>
        public static void CheckDatabase()
        {
            using (DraviNixContext c = new DraviNixContext())
            {
                // Each Count runs its own query, and the || skips the Moneys query when Codes is
                // already empty. Only money is seeded, so a database that has money but no codes
                // gets its fifteen money rows rewritten on every call.
                if (c.Codes.Count() == 0 || c.Moneys.Count() == 0)
                {
                    AddInitialData(c);
                }
            }


        }

        /// <summary>
        /// Uses the caller's context and does not dispose it. AddOrUpdate matches on MoneyId, so
        /// rows with ids 1 to 15 are overwritten with these values, while rows with other ids are
        /// left alone. Notes run from 500 to 5 and coins from 2 euro to 1 cent. ShowInPayAndRefund
        /// is false only for the 500, 200 and 100 notes and the 2 and 1 cent coins.
        /// </summary>
        public static void AddInitialData(DraviNixContext context)
        {
            

            // Insert money
            context.Moneys.AddOrUpdate(new Money[] {
                new Money { MoneyId = 1, Amount = 500.00M, DeleteCOID = (int)DeleteStates.Active, Description = "Biljet 500€", ShowInPayAndRefund = false, MoneyTypeCoid = (int)MoneyTypes.Note, ImageUri="euro500"},
                new Money { MoneyId = 2, Amount = 200.00M, DeleteCOID = (int)DeleteStates.Active, Description = "Biljet 200€", ShowInPayAndRefund = false, MoneyTypeCoid = (int)MoneyTypes.Note,ImageUri="euro200" },
                new Money { MoneyId = 3, Amount = 100.00M, DeleteCOID = (int)DeleteStates.Active, Description = "Biljet 100€", ShowInPayAndRefund = false, MoneyTypeCoid = (int)MoneyTypes.Note, ImageUri="euro100" },
                new Money { MoneyId = 4, Amount = 50.00M, DeleteCOID = (int)DeleteStates.Active, Description = "Biljet 50€", ShowInPayAndRefund = true, MoneyTypeCoid = (int)MoneyTypes.Note , ImageUri="euro50"},
                new Money { MoneyId = 5, Amount = 20.00M, DeleteCOID = (int)DeleteStates.Active, Description = "Biljet 20€", ShowInPayAndRefund = true, MoneyTypeCoid = (int)MoneyTypes.Note, ImageUri="euro20" },
                new Money { MoneyId = 6, Amount = 10.00M, DeleteCOID = (int)DeleteStates.Active, Description = "Biljet 10€", ShowInPayAndRefund = true, MoneyTypeCoid = (int)MoneyTypes.Note, ImageUri="euro10" },
                new Money { MoneyId = 7, Amount = 5.00M, DeleteCOID = (int)DeleteStates.Active, Description = "Biljet 5€", ShowInPayAndRefund = true, MoneyTypeCoid = (int)MoneyTypes.Note, ImageUri="euro5" },
                new Money { MoneyId = 8, Amount = 2.00M, DeleteCOID = (int)DeleteStates.Active, Description = "Munt 2€", ShowInPayAndRefund = true, MoneyTypeCoid = (int)MoneyTypes.Coin, ImageUri="euro2" },
                new Money { MoneyId = 9, Amount = 1.00M, DeleteCOID = (int)DeleteStates.Active, Description = "Munt 1€", ShowInPayAndRefund = true, MoneyTypeCoid = (int)MoneyTypes.Coin, ImageUri="euro1" },
                new Money { MoneyId = 10, Amount = 0.50M, DeleteCOID = (int)DeleteStates.Active, Description = "Munt 50cent", ShowInPayAndRefund = true, MoneyTypeCoid = (int)MoneyTypes.Coin, ImageUri="cent50"},
                new Money { MoneyId = 11, Amount = 0.20M, DeleteCOID = (int)DeleteStates.Active, Description = "Munt 20 cent", ShowInPayAndRefund = true, MoneyTypeCoid = (int)MoneyTypes.Coin, ImageUri="cent20" },
                new Money { MoneyId = 12, Amount = 0.10M, DeleteCOID = (int)DeleteStates.Active, Description = "Munt 10 cent", ShowInPayAndRefund = true, MoneyTypeCoid = (int)MoneyTypes.Coin, ImageUri="cent10" },
                new Money { MoneyId = 13, Amount = 0.05M, DeleteCOID = (int)DeleteStates.Active, Description = "Munt 5 cent", ShowInPayAndRefund = true, MoneyTypeCoid = (int)MoneyTypes.Coin, ImageUri="cent5" },
                new Money { MoneyId = 14, Amount = 0.02M, DeleteCOID = (int)DeleteStates.Active, Description = "Munt 2 cent", ShowInPayAndRefund = false, MoneyTypeCoid = (int)MoneyTypes.Coin, ImageUri="cent2" },
                new Money { MoneyId = 15, Amount = 0.01M, DeleteCOID = (int)DeleteStates.Active, Description = "Munt 1 cent", ShowInPayAndRefund = false, MoneyTypeCoid = (int)MoneyTypes.Coin , ImageUri="cent1"}
            });
            // All fifteen upserts are written by this single call, which Entity Framework runs in
            // one transaction.
            context.SaveChanges(); // Save changes to the database
        }
    }
}
