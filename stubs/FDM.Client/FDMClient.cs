// Stand-in for FDM.Client, the client library of the fiscal data module (not served by any registry):
// the module itself. Each signed event gets a running count per event type and a signature over its
// data and that count made with the key file's key; counts and a journal of every event are kept in
// the key file's folder (read by the FDM server's stand-in, stubs/FDM.Server, for its X and Z reports).
// The module counts as connected while its key file is there.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace FDM.Client
{
    public class FDMClient
    {
        private static readonly object sync = new object();
        private readonly KeyFile keyFile;

        public Languages Language { get; }

        private FDMClient(KeyFile keyFile, Languages language)
        {
            this.keyFile = keyFile;
            Language = language;
        }

        public static FDMClient CreateClient(KeyFile keyFile, Languages language)
        {
            if (keyFile == null)
                throw new ArgumentNullException(nameof(keyFile));
            if (language == Languages.None)
                throw new ArgumentException("No language chosen for the fiscal data module", nameof(language));
            return new FDMClient(keyFile, language);
        }

        public NoOperationResult NOP(NoOperationEvent noOperationEvent)
        {
            var result = new NoOperationResult();
            CheckTerminal(noOperationEvent, result.Errors);
            result.HasFDM = IsConnected;
            return result;
        }

        public PosEventSignResult HashAndSign(PosEvent posEvent)
        {
            var result = new PosEventSignResult();
            CheckTerminal(posEvent, result.Errors);
            CheckOperator(posEvent, result.Errors);
            foreach (var product in posEvent.Products.Where(p => p.VatRate == VatRates.NotSet))
                result.Errors.Add(new FdmError(103, $"Geen btw-tarief (A-D) voor artikel {product.ProductCode}"));
            if (!posEvent.Products.Any() && !posEvent.Payments.Any())
                result.Errors.Add(new FdmError(104, "Ticket zonder lijnen"));
            if (result.HasErrors)
                return result;

            var eventType = (posEvent.IsTrainingMode ? "T" : posEvent.IsFinalized ? "N" : "P") + (posEvent.IsRefund ? "R" : "S");
            var plu = new StringBuilder();
            foreach (var p in posEvent.Products)
            {
                plu.Append(Invariant($"{p.ProductCode};{p.Description};{p.Quantity};{p.Amount:0.00};{p.VatRate};{p.ProductGroupId};{p.ProductGroupName}|"));
                foreach (var d in p.Discounts)
                    plu.Append(Invariant($"{d.DiscountId};{d.DiscountType};{d.DiscountAmount:0.00}|"));
            }
            var data = new StringBuilder(plu.ToString());
            foreach (var p in posEvent.Payments)
                data.Append(Invariant($"{p.PaymentId};{p.PaymentName};{p.PaymentType};{p.Quantity};{p.Amount:0.00}|"));
            data.Append(Invariant($"{string.Join("/", posEvent.VatRatePercentages)};{posEvent.DrawerOpen}"));

            result.Signature = Sign(posEvent, eventType, data.ToString());
            result.Signature.PrintPluHash = KeyFile.Hex(KeyFile.Sha256(Encoding.UTF8.GetBytes(plu.ToString()))).Substring(0, 20);
            return result;
        }

        public PosEventSignResult HashAndSign(ClockOnOffEvent clockOnOffEvent)
        {
            var result = new PosEventSignResult();
            CheckTerminal(clockOnOffEvent, result.Errors);
            CheckOperator(clockOnOffEvent, result.Errors);
            if (result.HasErrors)
                return result;

            var eventType = clockOnOffEvent.ClockingType == ClockingTypes.Clockon ? "CI" : "CO";
            result.Signature = Sign(clockOnOffEvent, eventType, clockOnOffEvent.ClockingType.ToString());
            result.Signature.PrintPluHash = "";
            return result;
        }

        public OpenDrawerResult OpenDrawer(OpenDrawerEvent openDrawerEvent)
        {
            var result = new OpenDrawerResult();
            CheckTerminal(openDrawerEvent, result.Errors);
            CheckOperator(openDrawerEvent, result.Errors);
            if (result.HasErrors)
                return result;

            try
            {
                lock (sync)
                    WriteJournal(openDrawerEvent, "OD", 0, "", "");
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                throw new OpenDrawerException("The drawer opening could not be recorded", e);
            }
            return result;
        }

        private bool IsConnected => File.Exists(keyFile.FilePath);

        private void CheckTerminal(FdmEvent fdmEvent, List<FdmError> errors)
        {
            if (!IsConnected)
                errors.Add(new FdmError(100, "Fiscale datamodule niet aangesloten"));
            if (string.IsNullOrEmpty(fdmEvent.PosSerial))
                errors.Add(new FdmError(101, "Geen serienummer van de kassa"));
            if (string.IsNullOrEmpty(fdmEvent.TerminalId))
                errors.Add(new FdmError(101, "Geen terminal id"));
        }

        private static void CheckOperator(FdmEvent fdmEvent, List<FdmError> errors)
        {
            if (string.IsNullOrEmpty(fdmEvent.OperatorId))
                errors.Add(new FdmError(102, "Geen identificatie van de bediende"));
        }

        private EventSignature Sign(FdmEvent fdmEvent, string eventType, string data)
        {
            lock (sync)
            {
                var countersPath = Path.Combine(KeyFile.Folder, keyFile.FdmSerialNumber + ".counters");
                var counters = File.Exists(countersPath)
                    ? File.ReadAllLines(countersPath).Select(l => l.Split('=')).Where(l => l.Length == 2).ToDictionary(l => l[0], l => int.Parse(l[1]))
                    : new Dictionary<string, int>();
                counters.TryGetValue(eventType, out int count);
                count++;
                counters[eventType] = count;
                File.WriteAllLines(countersPath, counters.Select(c => $"{c.Key}={c.Value}"));

                var signDateTime = DateTime.Now;
                var signed = Invariant($"{fdmEvent.PosSerial};{fdmEvent.TerminalId};{fdmEvent.OperatorId};{fdmEvent.TransactionNumber};{fdmEvent.EventDateTime:yyyyMMddHHmmss};{eventType};{count};{data}");
                string signature;
                using (var hmac = new HMACSHA256(keyFile.SigningKey))
                    signature = KeyFile.Hex(hmac.ComputeHash(Encoding.UTF8.GetBytes(signed))).Substring(0, 40);

                WriteJournal(fdmEvent, eventType, count, signature, data);
                return new EventSignature
                {
                    TicketNumber = fdmEvent.TransactionNumber,
                    SignDateTime = signDateTime,
                    TicketCount = count,
                    PrintEventType = eventType,
                    Signature = signature,
                    FDMSerialNumber = keyFile.FdmSerialNumber,
                    VSCIdentificationNumber = "VSC" + KeyFile.Hex(KeyFile.Sha256(Encoding.UTF8.GetBytes(fdmEvent.PosSerial + fdmEvent.TerminalId))).Substring(0, 8)
                };
            }
        }

        private void WriteJournal(FdmEvent fdmEvent, string eventType, int count, string signature, string data)
        {
            File.AppendAllText(KeyFile.JournalPath(keyFile.FdmSerialNumber),
                Invariant($"{DateTime.Now:yyyy-MM-dd HH:mm:ss};{eventType};{count};{fdmEvent.PosSerial};{fdmEvent.TerminalId};{fdmEvent.TerminalName};{fdmEvent.OperatorId};{fdmEvent.OperatorName};{fdmEvent.TransactionNumber};{signature};{data}") + Environment.NewLine);
        }

        private static string Invariant(FormattableString text) => text.ToString(CultureInfo.InvariantCulture);
    }
}
