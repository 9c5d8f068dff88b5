/*
 * Three structs of public string fields hold charge, energy and general values as text. The first
 * two keep a time as separate Hour and Minute strings. Since every field is a string, a default
 * instance holds only nulls.
 */
using System.Windows.Forms.DataVisualization.Charting;
using Excel = Microsoft.Office.Interop.Excel;
using BatteryARM.Properties;
using System.Windows.Threading;





namespace BatteryARM
{
    internal struct TChargeParam{
        public string Hour;
        public string Minute;
        public string Energy;
        public string State;
        public string Current;
    };

    internal struct TEnergyParam{
        public string Hour;
        public string Minute;
        public string Value;
    };

    internal struct TGeneralParam{
        public string TypeGas;
        public string FIO;
        public string Serial;
        public string Chip;
        public string BoardName;
        public string BoardVers;
        public string BoardSerial;
        public string BoardUref;
        public string BoardChannel;
        public string BoardRange;


    };

}
