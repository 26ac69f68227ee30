/*
 * Builds a list of fixed quantity barcodes and, optionally, three action codes, each paired with a
 * description. The flags are applied in order, so the list holds 1–9, then the tens, then the
 * hundreds, then the action codes, up to 30 entries; with every flag false it is empty.
 */
using System.Collections.Generic;

namespace DraviNix.GenericData
{
    public class BarCode
    {
        public string BarCodeText
        {
            get; set;
        }

        public string Description
        {
            get; set;
        }

        public static List<BarCode> GetSpecialBarcodes(bool Include1To9, bool Include10To90, bool Include100To900, bool IncludeSpecialCommands)
        {
            List<BarCode> Codes = new List<BarCode>();

            if (Include1To9)
            {
                for (int i = 1; i < 10; i++)
                {
                    // The quantity is zero-padded to seven digits between the fixed prefix and a
                    // final 0, giving 13 characters: i = 3 yields "2900100000030", and 900 in the
                    // hundreds loop yields "2900100009000".
                    Codes.Add(new BarCode() { BarCodeText = string.Format("29001{0:0000000}0", i), Description = string.Format("{0} stuks", i) } );
                }
            }

            if (Include10To90)
            {
                for (int i = 1; i < 10; i++)
                {
                    Codes.Add(new BarCode() { BarCodeText = string.Format("29001{0:0000000}0", i * 10), Description = string.Format("{0} stuks", i * 10) });
                }
            }

            if (Include100To900)
            {
                for (int i = 1; i < 10; i++)
                {
                    Codes.Add(new BarCode() { BarCodeText = string.Format("29001{0:0000000}0", i*100), Description = string.Format("{0} stuks", i*100) });
                }
            }

            if (IncludeSpecialCommands)
            {
                //ACTION CODES
                Codes.Add(new BarCode() { BarCodeText = "2900200000010", Description = "Zet aantal terug op nul" });
                Codes.Add(new BarCode() { BarCodeText = "2900200000020", Description = "Herhaal laatste bericht" });
                Codes.Add(new BarCode() { BarCodeText = "2900200000030", Description = "Verwijder laatste lijn" });
            }

            return Codes;
        }
    }
}
