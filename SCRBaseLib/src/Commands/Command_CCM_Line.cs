/*
 * Parses CCM lines of five fields, and lets each parsed line filter raw records by its NSR and
 * date bounds.
 */
using System;
using System.Globalization;

namespace SCRBaseLib.Lorvatec.Commands
{
    public class CommandCCM : AbstractCommand {
        public static string TipoComandoName = "CCM";
        public static int ParamsPerLine = 5;

        public CommandCCM() {}

        public CommandCCM(string fileName, ICommandReceiver receiver) : base(fileName, receiver) {}

        protected override string GetTipoComando() {
            return TipoComandoName;
        }

        protected override int GetParamsPerLine() {
            return ParamsPerLine;
        }

        /// <summary>
        /// The fields map by position to NroFabricacao, NsrInicial, NsrFinal, DataInicial and
        /// DataFinal. They are kept as text and parsed only in CheckRecord.
        /// </summary>
        protected override AbstractCommandLine BuildLine(string[] lParams) {

            CommandCCMLine cmdLine = new CommandCCMLine();
            cmdLine.ProcOK = true;
            cmdLine.NroFabricacao = lParams[0];
            cmdLine.NsrInicial = lParams[1];
            cmdLine.NsrFinal = lParams[2];
            cmdLine.DataInicial = lParams[3];
            cmdLine.DataFinal = lParams[4];

            return cmdLine;
        }

        protected override AbstractCommandLine BuildFailedLine(string[] lParams, string message) {
            CommandCCMLine cmdLine = new CommandCCMLine();
            cmdLine.ProcOK = false;
            cmdLine.DescrErro = message;

            return cmdLine;
        }

    }

    public class CommandCCMLine : AbstractCommandLine {
        /// <summary>
        /// Record layout read by CheckRecord: the NSR is in characters 0 to 8, the record type is
        /// at 9, and a twelve-character timestamp starts at 10. Only type 3 records are considered.
        /// </summary>
        public static int NSR_INI = 0;
        public static int TIPO_REG_INI = 9;
        public static int DATE_INI = 10;
        public static int DESIRED_TIPO_REG = 3;
        public static string DATE_MARC_PATTERN = "ddMMyyyyHHmm";
        public static string DATE_BOUNDS_PATTERN = "ddMMyyyy";
        private static readonly string CLASS_PATH = typeof(CommandCCMLine).FullName;

        public string NroFabricacao { get; set; }
        public string NsrInicial { get; set; }
        public string NsrFinal { get; set; }
        public string DataInicial { get; set; }
        public string DataFinal { get; set; }

        /// <summary>
        /// Returns true for a type 3 record inside this line's bounds. A bound that is empty or
        /// fails to parse stays 0 or default(DateTime), which switches that bound off. Example: NSR
        /// text "000000123" gives 123, which is accepted for NsrInicial "100" and NsrFinal "200".
        /// </summary>
        public bool CheckRecord(String record) {
            long.TryParse( NsrInicial, out long longNsrInicial);
            long.TryParse( NsrFinal, out long longNsrFinal);

            DateTime.TryParseExact(DataInicial, DATE_BOUNDS_PATTERN, null, DateTimeStyles.None, out DateTime dateStart);
            DateTime.TryParseExact(DataFinal, DATE_BOUNDS_PATTERN, null, DateTimeStyles.None, out DateTime dateEnd);
            DateTime defaultDate = default(DateTime);

            // The record needs at least 10 characters and a digit at index 9, or Substring or
            // int.Parse throws. A type 3 record also needs 22 characters for the timestamp.
            if (int.Parse(record.Substring(TIPO_REG_INI, 1)) == DESIRED_TIPO_REG) {
                long nsr = long.Parse(record.Substring(NSR_INI, 9));

                // An unparsable timestamp leaves date at default(DateTime). That date fails any
                // start date that is set, but it passes the end date.
                DateTime.TryParseExact( record.Substring(DATE_INI, 12), DATE_MARC_PATTERN, null, DateTimeStyles.None, out DateTime date);

                // Bounds are inclusive, and the end date takes in its whole day. Example:
                // NsrInicial 5, NsrFinal 0 accepts every NSR from 5 up.
                if( nsr >=  longNsrInicial &&
                    (nsr <= longNsrFinal || longNsrFinal == 0) &&
                    (DateTime.Compare(date, dateStart) >= 0 || dateStart.Equals(defaultDate) ) &&
                    (DateTime.Compare(date.Date, dateEnd) <= 0 || dateEnd.Equals(defaultDate) ) ) {
                    return true;
                }
            }
            return false;
        }
       

    }

}
