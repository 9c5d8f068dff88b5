/*
 * Backs a settings screen for a device reached over a port. It shows the thermistor coefficients,
 * PI controller gains and channel masks that the device reports, next to user-editable
 * replacements, plus 38 range readings. The constructor fills in default captions and then starts
 * one background task that loops forever with a 200 ms pause. Each pass re-localizes every caption
 * and parses the edited strings into BatteryData.MeasCmd_out, setting ErrMsg on bad input. While
 * BatteryData reports the port open and connected, it also copies MeasCmd_in and Meas into the
 * display properties. Every setter raises OnPropertyChanged, and all of these writes happen on the
 * background task.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Threading.Tasks;

namespace BatteryARM
{
    /// <summary>
    /// View model with no public methods: all of its behavior lives in the loop the constructor
    /// starts. It reaches the rest of the program only through static members of BatteryData and
    /// through ServiceData.Language_Get.
    /// </summary>
    class ModelView4 : VM
    {
        #region Поля
        /// <summary>
        /// Each _new/_cur pair holds one parameter as text. The _cur side shows what
        /// BatteryData.MeasCmd_in reports, or "---" when nothing can be read. The _new side holds
        /// the user's edit, which the loop parses into BatteryData.MeasCmd_out. MeasCmd_out.Rx is
        /// computed from t, R0, A and B rather than parsed from text.
        /// </summary>
        private string _Value_R0_new;
        private string _Value_R0_cur;
        private string _Value_Rx_new;
        private string _Value_Rx_cur;
        private string _Value_A_new;
        private string _Value_A_cur;
        private string _Value_B_new;
        private string _Value_B_cur;
        private string _Value_t_new;
        private string _Value_t_cur;

        /// <summary>
        /// Caption of the save button, replaced with the word for the selected language on each
        /// loop pass.
        /// </summary>
        private string _BtnWriteCoef;

        private BatteryData DataCOM = new BatteryData();

        /// <summary>
        /// Text of the 38 chip range readings, Range_Rn taken from BatteryData.Meas.Chip_Rangen for
        /// n from 1 to 38. They hold null until the first refresh and "---" while the port is open
        /// but not connected.
        /// </summary>
        private string _Range_R1;
        private string _Range_R2;
        private string _Range_R3;
        private string _Range_R4;
        private string _Range_R5;
        private string _Range_R6;
        private string _Range_R7;
        private string _Range_R8;
        private string _Range_R9;
        private string _Range_R10;
        private string _Range_R11;
        private string _Range_R12;
        private string _Range_R13;
        private string _Range_R14;
        private string _Range_R15;
        private string _Range_R16;
        private string _Range_R17;
        private string _Range_R18;
        private string _Range_R19;
        private string _Range_R20;
        private string _Range_R21;
        private string _Range_R22;
        private string _Range_R23;
        private string _Range_R24;
        private string _Range_R25;
        private string _Range_R26;
        private string _Range_R27;
        private string _Range_R28;
        private string _Range_R29;
        private string _Range_R30;
        private string _Range_R31;
        private string _Range_R32;
        private string _Range_R33;
        private string _Range_R34;
        private string _Range_R35;
        private string _Range_R36;
        private string _Range_R37;
        private string _Range_R38;

        /// <summary>
        /// PI controller gains, split into _cur and _new exactly like the sensor coefficients, and
        /// parsed as float in the same block as them.
        /// </summary>
        private string _Value_Kp_new;
        private string _Value_Kp_cur;
        private string _Value_Ki_new;
        private string _Value_Ki_cur;
        /// <summary>
        /// Channel masks in three groups of 16 channels. The _new texts are converted to 16-bit
        /// unsigned numbers, so each accepts 0 to 65535.
        /// </summary>
        private string _Value_Mask1_cur;
        private string _Value_Mask2_cur;
        private string _Value_Mask3_cur;
        private string _Value_Mask1_new;
        private string _Value_Mask2_new;
        private string _Value_Mask3_new;

        /// <summary>
        /// Localized captions for the section headers and the Current/New column labels, rewritten
        /// on every loop pass from the selected language.
        /// </summary>
        private string _Lbl_Head_T;
        private string _Lbl_Head_PID;
        private string _Lbl_Current;
        private string _Lbl_New;
        private string _Lbl_Head_Mask;
        #endregion

        #region Свойства
        /// <summary>
        /// Every property in this region follows one pattern: store the value, then call
        /// OnPropertyChanged with the property's own name as a string. Renaming a property
        /// therefore means changing that string too. Setters do not compare with the old value, so
        /// reassigning the same text still raises a notification.
        /// </summary>
        public string Range_R1 { get { return _Range_R1; } set { _Range_R1 = value; OnPropertyChanged("Range_R1"); } }
        public string Range_R2 { get { return _Range_R2; } set { _Range_R2 = value; OnPropertyChanged("Range_R2"); } }
        public string Range_R3 { get { return _Range_R3; } set { _Range_R3 = value; OnPropertyChanged("Range_R3"); } }
        public string Range_R4 { get { return _Range_R4; } set { _Range_R4 = value; OnPropertyChanged("Range_R4"); } }
        public string Range_R5 { get { return _Range_R5; } set { _Range_R5 = value; OnPropertyChanged("Range_R5"); } }
        public string Range_R6 { get { return _Range_R6; } set { _Range_R6 = value; OnPropertyChanged("Range_R6"); } }
        public string Range_R7 { get { return _Range_R7; } set { _Range_R7 = value; OnPropertyChanged("Range_R7"); } }
        public string Range_R8 { get { return _Range_R8; } set { _Range_R8 = value; OnPropertyChanged("Range_R8"); } }
        public string Range_R9 { get { return _Range_R9; } set { _Range_R9 = value; OnPropertyChanged("Range_R9"); } }
        public string Range_R10 { get { return _Range_R10; } set { _Range_R10 = value; OnPropertyChanged("Range_R10"); } }
        public string Range_R11 { get { return _Range_R11; } set { _Range_R11 = value; OnPropertyChanged("Range_R11"); } }
        public string Range_R12 { get { return _Range_R12; } set { _Range_R12 = value; OnPropertyChanged("Range_R12"); } }
        public string Range_R13 { get { return _Range_R13; } set { _Range_R13 = value; OnPropertyChanged("Range_R13"); } }
        public string Range_R14 { get { return _Range_R14; } set { _Range_R14 = value; OnPropertyChanged("Range_R14"); } }
        public string Range_R15 { get { return _Range_R15; } set { _Range_R15 = value; OnPropertyChanged("Range_R15"); } }
        public string Range_R16 { get { return _Range_R16; } set { _Range_R16 = value; OnPropertyChanged("Range_R16"); } }
        public string Range_R17 { get { return _Range_R17; } set { _Range_R17 = value; OnPropertyChanged("Range_R17"); } }
        public string Range_R18 { get { return _Range_R18; } set { _Range_R18 = value; OnPropertyChanged("Range_R18"); } }
        public string Range_R19 { get { return _Range_R19; } set { _Range_R19 = value; OnPropertyChanged("Range_R19"); } }
        public string Range_R20 { get { return _Range_R20; } set { _Range_R20 = value; OnPropertyChanged("Range_R20"); } }
        public string Range_R21 { get { return _Range_R21; } set { _Range_R21 = value; OnPropertyChanged("Range_R21"); } }
        public string Range_R22 { get { return _Range_R22; } set { _Range_R22 = value; OnPropertyChanged("Range_R22"); } }
        public string Range_R23 { get { return _Range_R23; } set { _Range_R23 = value; OnPropertyChanged("Range_R23"); } }
        public string Range_R24 { get { return _Range_R24; } set { _Range_R24 = value; OnPropertyChanged("Range_R24"); } }
        public string Range_R25 { get { return _Range_R25; } set { _Range_R25 = value; OnPropertyChanged("Range_R25"); } }
        public string Range_R26 { get { return _Range_R26; } set { _Range_R26 = value; OnPropertyChanged("Range_R26"); } }
        public string Range_R27 { get { return _Range_R27; } set { _Range_R27 = value; OnPropertyChanged("Range_R27"); } }
        public string Range_R28 { get { return _Range_R28; } set { _Range_R28 = value; OnPropertyChanged("Range_R28"); } }
        public string Range_R29 { get { return _Range_R29; } set { _Range_R29 = value; OnPropertyChanged("Range_R29"); } }
        public string Range_R30 { get { return _Range_R30; } set { _Range_R30 = value; OnPropertyChanged("Range_R30"); } }
        public string Range_R31 { get { return _Range_R31; } set { _Range_R31 = value; OnPropertyChanged("Range_R31"); } }
        public string Range_R32 { get { return _Range_R32; } set { _Range_R32 = value; OnPropertyChanged("Range_R32"); } }
        public string Range_R33 { get { return _Range_R33; } set { _Range_R33 = value; OnPropertyChanged("Range_R33"); } }
        public string Range_R34 { get { return _Range_R34; } set { _Range_R34 = value; OnPropertyChanged("Range_R34"); } }
        public string Range_R35 { get { return _Range_R35; } set { _Range_R35 = value; OnPropertyChanged("Range_R35"); } }
        public string Range_R36 { get { return _Range_R36; } set { _Range_R36 = value; OnPropertyChanged("Range_R36"); } }
        public string Range_R37 { get { return _Range_R37; } set { _Range_R37 = value; OnPropertyChanged("Range_R37"); } }
        public string Range_R38 { get { return _Range_R38; } set { _Range_R38 = value; OnPropertyChanged("Range_R38"); } }

        /// <summary>
        /// Masks are displayed and edited as decimal text; the loop converts the _new strings with
        /// Convert.ToUInt16 and shows MeasCmd_in.msk1 to msk3 with ToString.
        /// </summary>
        public string Value_Mask1_cur { get { return _Value_Mask1_cur; } set { _Value_Mask1_cur = value; OnPropertyChanged("Value_Mask1_cur"); } }
        public string Value_Mask2_cur { get { return _Value_Mask2_cur; } set { _Value_Mask2_cur = value; OnPropertyChanged("Value_Mask2_cur"); } }
        public string Value_Mask3_cur { get { return _Value_Mask3_cur; } set { _Value_Mask3_cur = value; OnPropertyChanged("Value_Mask3_cur"); } }
        public string Value_Mask1_new { get { return _Value_Mask1_new; } set { _Value_Mask1_new = value; OnPropertyChanged("Value_Mask1_new"); } }
        public string Value_Mask2_new { get { return _Value_Mask2_new; } set { _Value_Mask2_new = value; OnPropertyChanged("Value_Mask2_new"); } }
        public string Value_Mask3_new { get { return _Value_Mask3_new; } set { _Value_Mask3_new = value; OnPropertyChanged("Value_Mask3_new"); } }

        /// <summary>
        /// Sensor coefficient texts. The _new ones go through Convert.ToSingle, which uses the
        /// current culture, so their decimal separator has to match that culture or parsing throws.
        /// </summary>
        public string Value_R0_new { get { return _Value_R0_new; } set { _Value_R0_new = value; OnPropertyChanged("Value_R0_new"); } }
        public string Value_R0_cur { get { return _Value_R0_cur; } set { _Value_R0_cur = value; OnPropertyChanged("Value_R0_cur"); } }
        public string Value_Rx_new { get { return _Value_Rx_new; } set { _Value_Rx_new = value; OnPropertyChanged("Value_Rx_new"); } }
        public string Value_Rx_cur { get { return _Value_Rx_cur; } set { _Value_Rx_cur = value; OnPropertyChanged("Value_Rx_cur"); } }
        public string Value_A_new { get { return _Value_A_new; } set { _Value_A_new = value; OnPropertyChanged("Value_A_new"); } }
        public string Value_A_cur { get { return _Value_A_cur; } set { _Value_A_cur = value; OnPropertyChanged("Value_A_cur"); } }
        public string Value_B_new { get { return _Value_B_new; } set { _Value_B_new = value; OnPropertyChanged("Value_B_new"); } }
        public string Value_B_cur { get { return _Value_B_cur; } set { _Value_B_cur = value; OnPropertyChanged("Value_B_cur"); } }
        public string Value_t_new { get { return _Value_t_new; } set { _Value_t_new = value; OnPropertyChanged("Value_t_new"); } }
        public string Value_t_cur { get { return _Value_t_cur; } set { _Value_t_cur = value; OnPropertyChanged("Value_t_cur"); } }

        /// <summary>
        /// Caption of the save button, bound like the other labels and rewritten on every loop
        /// pass.
        /// </summary>
        public string BtnWriteCoef { get { return _BtnWriteCoef; } set { _BtnWriteCoef = value; OnPropertyChanged("BtnWriteCoef"); } }

        public string Value_Kp_new { get { return _Value_Kp_new; } set { _Value_Kp_new = value; OnPropertyChanged("Value_Kp_new"); } }
        public string Value_Kp_cur { get { return _Value_Kp_cur; } set { _Value_Kp_cur = value; OnPropertyChanged("Value_Kp_cur"); } }
        public string Value_Ki_new { get { return _Value_Ki_new; } set { _Value_Ki_new = value; OnPropertyChanged("Value_Ki_new"); } }
        public string Value_Ki_cur { get { return _Value_Ki_cur; } set { _Value_Ki_cur = value; OnPropertyChanged("Value_Ki_cur"); } }

        private string _ErrMsg;
        /// <summary>
        /// Input error text shown to the user. It holds the message of the last parse block that
        /// failed in a pass. It is cleared to an empty string only when both parse blocks succeed
        /// in the same pass.
        /// </summary>
        public string ErrMsg { get { return _ErrMsg; } set { _ErrMsg = value; OnPropertyChanged("ErrMsg"); } }

        /// <summary>
        /// Section and column captions; the RU, ENG and GE branches of the loop each set all five.
        /// </summary>
        public string Lbl_Head_T { get { return _Lbl_Head_T; } set { _Lbl_Head_T = value; OnPropertyChanged("Lbl_Head_T"); } }
        public string Lbl_Head_PID { get { return _Lbl_Head_PID; } set { _Lbl_Head_PID = value; OnPropertyChanged("Lbl_Head_PID"); } }
        public string Lbl_Current { get { return _Lbl_Current; } set { _Lbl_Current = value; OnPropertyChanged("Lbl_Current"); } }
        public string Lbl_New { get { return _Lbl_New; } set { _Lbl_New = value; OnPropertyChanged("Lbl_New"); } }
        public string Lbl_Head_Mask { get { return _Lbl_Head_Mask; } set { _Lbl_Head_Mask = value; OnPropertyChanged("Lbl_Head_Mask"); } }


        /// <summary>
        /// FormulaText, PidText and MaskText are help lines for the three sections. Each pass
        /// assigns brand-new lists rather than editing the old ones, so change notification comes
        /// from the property setter and not from the collection.
        /// </summary>
        private List<string> _FormulaText;
        public List<string> FormulaText { get { return _FormulaText; } set { _FormulaText = value; OnPropertyChanged("FormulaText"); } }

        private List<string> _PidText;
        public List<string> PidText { get { return _PidText; } set { _PidText = value; OnPropertyChanged("PidText"); } }

        private List<string> _MaskText;
        public List<string> MaskText { get { return _MaskText; } set { _MaskText = value; OnPropertyChanged("MaskText"); } }

        #endregion


        /// <summary>
        /// Sets Russian defaults right away so the view has text before the first pass. It then
        /// starts the polling task and returns without waiting for it.
        /// </summary>
        public ModelView4()
        {
            {
                // Local ServiceData instance used only for Language_Get. That call is made again
                // at every localized step of each pass, so a language change shows within one
                // cycle.
                ServiceData Service = new ServiceData();
                // Captured by the task; it holds the BatteryData.MeasQnt value last shown in the
                // range fields. Because it starts at 0 and a MeasQnt of 0 is ignored, the first
                // nonzero count always triggers a refresh.
                int QntMeas = 0;

                // Same lines as the RU branch of the loop, so the first frame matches what a
                // Russian setting would show.
                FormulaText = new List<string> { "",
                                                 "  Rt = R0 (1 + At + Bt^2),",
                                                 "",
                                                 "  Rt - значение сопротивления терморезистора, к которому стремится алгоритм подогрева датчика;",
                                                 "  R0 - сопротивление этого терморезистора при 0 градусов;",
                                                 "  t - заданная температура;",
                                                 "  A и B - коэффициенты полинома."};
                PidText = new List<string> { "",
                                             "  Вычисление Управляющего Воздействия(УВ) ПИ-ругулятора:",
                                             "  УВ = Kp*Err + Ki*Ei.",
                                             "",
                                             "  Kp - пропорциональный коэффициент;",
                                             "  Err - текущая ошибка;",
                                             "  Ki - интегральный коэффициент;",
                                             "  Ei - накопленная ошибка;",
                                             "" };
                // The mask help text describes the input format converted below: decimal digits,
                // one bit per channel, 16 channels per group.
                MaskText = new List<string> {"",
                                             "  Маска каналов измерений вводится в десятичном виде.",
                                             "  Установленный бит включает изменение канала.",
                                             "  Маска каналов задается группами по 16 каналов.",
                                             "  Значение 65535 означает измерение подряд 16-ти каналов",
                                             ""};
                // Button and header captions start in Russian; the loop replaces them with the
                // selected language during its first pass.
                BtnWriteCoef = "Сохранить";
                Lbl_Head_T = "ДАТЧИКИ ТЕМПЕРАТУРЫ";
                Lbl_Head_PID = "ПИ-РЕГУЛЯТОР";
                Lbl_Head_Mask = "МАСКА ИЗМЕРЕНИЙ";
                Lbl_Current = "Текущие:";
                Lbl_New = "Новые:";

                // Placeholder shown until the loop finds the port open and connected. Only the
                // _cur fields get it. The _new fields stay null, which lets the seeding check
                // further down tell that nothing has been entered yet.
                Value_t_cur = "---";
                Value_R0_cur = "---";
                Value_A_cur = "---";
                Value_B_cur = "---";
                Value_Kp_cur = "---";
                Value_Ki_cur = "---";
                Value_Mask1_cur = "---";
                Value_Mask2_cur = "---";
                Value_Mask3_cur = "---";

                // Runs the polling loop as a background task. The returned Task is not stored, so
                // nothing in this class can stop or await it, and the loop has no exit condition.
                Task.Factory.StartNew(() =>
                {
                    // One pass: re-localize captions, parse the edit fields, report input errors,
                    // refresh readings from BatteryData, then pause 200 ms.
                    while (true)
                    {
                        // A language value not matched by any case leaves every caption and help
                        // list as the previous pass left it.
                        switch (Service.Language_Get())
                        {
                            // All three branches set the same eight properties. The view picks up
                            // each one as its setter fires, so for a moment after a language
                            // switch the screen can mix old and new captions.
                            case MenuLanguage.RU:
                                Lbl_Head_T = "ДАТЧИКИ ТЕМПЕРАТУРЫ";
                                FormulaText = new List<string> { "",
                                                                 "  Rt = R0 (1 + At + Bt^2),",
                                                                 "",
                                                                 "  Rt - значение сопротивления терморезистора, к которому стремится алгоритм подогрева датчика;",
                                                                 "  R0 - сопротивление этого терморезистора при 0 градусов;",
                                                                 "  t - заданная температура;",
                                                                 "  A и B - коэффициенты полинома."};
                                PidText = new List<string> { "",
                                                             "  Вычисление Управляющего Воздействия(УВ) ПИ-ругулятора:",
                                                             "  УВ = Kp*Err + Ki*Ei.",
                                                             "",
                                                             "  Kp - пропорциональный коэффициент;",
                                                             "  Err - текущая ошибка;",
                                                             "  Ki - интегральный коэффициент;",
                                                             "  Ei - накопленная ошибка;",
                                                             "" };
                                MaskText = new List<string> {"",
                                                             "  Маска каналов измерений вводится в десятичном виде.",
                                                             "  Установленный бит включает изменение канала.",
                                                             "  Маска каналов задается группами по 16 каналов.",
                                                             "  Значение 65535 означает измерение подряд 16-ти каналов",
                                                             ""};
                                BtnWriteCoef = "Сохранить";
                                Lbl_Head_PID = "ПИ-РЕГУЛЯТОР";
                                Lbl_Current = "Текущие:";
                                Lbl_New = "Новые:";
                                Lbl_Head_Mask = "МАСКА ИЗМЕРЕНИЙ";
                                break;

                            // English branch; it adds no units later on, unlike RU.
                            case MenuLanguage.ENG:
                                FormulaText = new List<string> { "",
                                                                 "  Rt = R0 (1 + At + Bt^2),",
                                                                 "",
                                                                 "  Rt is the value of the resistance of the thermistor, to which the sensor heating algorithm strives;",
                                                                 "  R0 is the resistance of this thermistor at 0 degrees;",
                                                                 "  t is the set temperature;",
                                                                 "  A and B are the coefficients of the polynomial."};
                                PidText = new List<string> { "",
                                                             "  Calculation of the Control Action(UV) of the PI controller:",
                                                             "  UV = Kp*Er + Ki*Ei.",
                                                             "",
                                                             "  Kp is the proportional coefficient;",
                                                             "  Err is the current error;",
                                                             "  Ki is integral coefficient;",
                                                             "  Ei is accumulated error;",
                                                             "" };
                                MaskText = new List<string> {"",
                                                             "  The mask of measurement channels is entered in decimal form.",
                                                             "  The set bit enables the channel change.",
                                                             "  The channel mask is set in groups of 16 channels.",
                                                             "  The value 65535 means measuring 16 channels in a row",
                                                             ""};
                                BtnWriteCoef = "Save";
                                Lbl_Head_T = "TEMPERATURE SENSORS";
                                Lbl_Head_PID = "PI-REGULATOR";
                                Lbl_Head_Mask = "MEASUREMENT MASK";
                                Lbl_Current = "Current:";
                                Lbl_New = "New:";
                                break;

                            // German branch; like ENG, it adds no units to the current values.
                            case MenuLanguage.GE:
                                FormulaText = new List<string> { "",
                                                                 "  Rt = R0 (1 + At + Bt^2),",
                                                                 "",
                                                                 "  Rt ist der Widerstandswert des Thermistors, auf den der Sensorvorwärmungsalgorithmus abzielt;",
                                                                 "  R0 ist der Widerstand dieses Thermistors bei 0 Grad;",
                                                                 "  t ist die eingestellte Temperatur;",
                                                                 "  A und B sind Polynomkoeffizienten."};
                                PidText = new List<string> { "",
                                                             "  Berechnung der Steuerwirkung des PI-Reglers:",
                                                             "  UB = Kp*Er + Ki*Ei.",
                                                             "",
                                                             "  Kp ist ein proportionaler Koeffizient;",
                                                             "  Err - aktueller Fehler;",
                                                             "  Ki ist ein integraler Koeffizient;",
                                                             "  Ei ist ein kumulativer Fehler;",
                                                             "" };
                                MaskText = new List<string> {"",
                                                             "  Die Messkanalmaske wird in dezimaler Form eingegeben.",
                                                             "  Das eingestellte Bit aktiviert die Kanaländerung.",
                                                             "  Die Kanalmaske wird in Gruppen von 16 Kanälen festgelegt.",
                                                             "  Der Wert 65535 bedeutet eine aufeinanderfolgende Messung von 16 Kanälen",
                                                             ""};
                                BtnWriteCoef = "Abspeichern";
                                Lbl_Head_T = "TEMPERATURFÜHLER";
                                Lbl_Head_PID = "PI-REGLER";
                                Lbl_Head_Mask = "MESSMASKE";
                                Lbl_Current = "Aktuelle:";
                                Lbl_New = "Neue:";
                                break;
                        }


                        // Records whether either parse block failed in this pass, so that success
                        // in one block cannot clear a message set by the other.
                        bool IsError = false;
                        try
                        {
                            // Edits are made on a local value and stored back into
                            // BatteryData.MeasCmd_out only at the end of the block. If any
                            // conversion throws first, that store is skipped and MeasCmd_out keeps
                            // its previous contents.
                            TMeasCmd globalData = BatteryData.MeasCmd_out;      //Copy the structure
                            // Convert.ToSingle returns 0 for a null string. So before the fields
                            // are filled in, the values stored out are all 0. An empty or
                            // non-numeric string throws instead and ends up in the catch.
                            globalData.t = Convert.ToSingle(Value_t_new);       //Change the values
                            globalData.R0 = Convert.ToSingle(Value_R0_new);
                            globalData.A = Convert.ToSingle(Value_A_new);
                            globalData.B = Convert.ToSingle(Value_B_new);
                            // Target resistance from the polynomial shown in FormulaText. Example:
                            // R0 = 100, A = 0.004, B = 0 and t = 50 give 100 * (1 + 0.2 + 0) =
                            // 120.
                            globalData.Rx = globalData.R0 * (1f + globalData.A * globalData.t + globalData.B * globalData.t * globalData.t);
                            // The gains are parsed after Rx is computed and in the same try. A bad
                            // Kp or Ki therefore also discards this pass's valid t, R0, A, B and
                            // Rx.
                            globalData.Kp = Convert.ToSingle(Value_Kp_new);
                            globalData.Ki = Convert.ToSingle(Value_Ki_new);
                            // Runs on every pass whose parse succeeds, even when nothing was
                            // edited, so MeasCmd_out matches the edit fields within one cycle.
                            BatteryData.MeasCmd_out = globalData;               //Save the structure
                        }
                        catch
                        {
                            // The message is picked by the language at the moment of failure and
                            // points the user at the decimal separator.
                            switch (Service.Language_Get())
                            {
                                case MenuLanguage.RU:
                                    ErrMsg = "ВНИМАНИЕ: Ошибка ввода данных (проверьте разделитель целой и дробной части)";
                                    break;

                                case MenuLanguage.ENG:
                                    ErrMsg = "ATTENTION: Data entry error (check the whole and fractional part separator)";
                                    break;

                                case MenuLanguage.GE:
                                    ErrMsg = "ACHTUNG: Fehler bei der Dateneingabe (Überprüfen Sie das Integer- und Bruchteiltrennzeichen)";
                                    break;
                            }

                            // Only the flag is set here; the loop carries on, so the masks and
                            // readings still update in this pass.
                            IsError = true;
                        }

                        // Masks are handled in their own block so that bad mask text does not stop
                        // the coefficients and gains from being stored, and the other way round.
                        // The block reads MeasCmd_out again, so it keeps what the first block just
                        // stored.
                        try
                        {
                            TMeasCmd globalData = BatteryData.MeasCmd_out;            //Copy the structure
                            // Convert.ToUInt16 accepts 0 to 65535: a negative number or anything
                            // above 65535 throws OverflowException, and non-digit text throws
                            // FormatException, both caught below. Example: 65535 sets all 16 bits
                            // of a group, while 5 sets bits 0 and 2.
                            globalData.msk1 = Convert.ToUInt16(Value_Mask1_new);       //Change the values
                            globalData.msk2 = Convert.ToUInt16(Value_Mask2_new);
                            globalData.msk3 = Convert.ToUInt16(Value_Mask3_new);
                            BatteryData.MeasCmd_out = globalData;                     //Save the structure
                        }
                        catch
                        {
                            // If both blocks fail, this message replaces the separator message, so
                            // only the mask error is shown.
                            switch (Service.Language_Get())
                            {
                                case MenuLanguage.RU:
                                    ErrMsg = "ВНИМАНИЕ: Ошибка ввода данных (числа от 0 до 9, без пробелов)";
                                    break;

                                case MenuLanguage.ENG:
                                    ErrMsg = "ATTENTION: Data entry error (numbers from 0 to 9, without spaces)";
                                    break;

                                case MenuLanguage.GE:
                                    ErrMsg = "ACHTUNG: Fehler bei der Dateneingabe (Zahlen zwischen 0 und 9, keine Leerzeichen)";
                                    break;
                            }
                            // Same flag as the first block, so a mask error alone is enough to
                            // keep ErrMsg from being cleared.
                            IsError = true;
                        }

                        // An empty string, not null, is what clears the message.
                        if (!IsError)
                        {
                            ErrMsg = "";
                        }

                        // Two levels of port status. PortState false resets only the _cur texts.
                        // PortState true with PortConnect false also resets the 38 range texts.
                        // Both flags are read from BatteryData again on every pass.
                        if ((BatteryData.PortState == true) )
                        {
                            // PortConnect is consulted only when PortState is true.
                            if( BatteryData.PortConnect == true)
                            {

                                // Readings are formatted with the current culture, the same one
                                // Convert.ToSingle uses, so text seeded from them below parses
                                // back without a separator error.
                                Value_t_cur = BatteryData.MeasCmd_in.t.ToString();
                                Value_R0_cur = BatteryData.MeasCmd_in.R0.ToString();

                                Value_A_cur = BatteryData.MeasCmd_in.A.ToString();
                                Value_B_cur = BatteryData.MeasCmd_in.B.ToString();

                                // Gains and masks are shown without units in every language.
                                Value_Kp_cur = BatteryData.MeasCmd_in.Kp.ToString();
                                Value_Ki_cur = BatteryData.MeasCmd_in.Ki.ToString();

                                Value_Mask1_cur = BatteryData.MeasCmd_in.msk1.ToString();
                                Value_Mask2_cur = BatteryData.MeasCmd_in.msk2.ToString();
                                Value_Mask3_cur = BatteryData.MeasCmd_in.msk3.ToString();

                                // Units are appended only for RU; ENG and GE leave the numbers
                                // bare. The suffix is added after the plain value was set, so in
                                // RU each of these four properties notifies twice per pass.
                                switch (Service.Language_Get())
                                {
                                    case MenuLanguage.RU:
                                        Value_t_cur += " °С";
                                        Value_R0_cur += " Ом";
                                        Value_A_cur += " сˉ¹";
                                        Value_B_cur += " сˉ²";
                                        break;

                                    case MenuLanguage.ENG:
                                        break;

                                    case MenuLanguage.GE:
                                        break;
                                }

                                // One-time seeding of the edit fields. 1.0 - t != 1.0 is in effect
                                // a test that the reported t is not 0, taken as a sign that real
                                // data has arrived. All six numeric _new fields must still be
                                // null. Once they are seeded, or once the user has typed in any of
                                // them, this does not run again. The mask fields are not part of
                                // the check.
                                if ((1.0 - BatteryData.MeasCmd_in.t != 1.0) &&
                                    (Value_t_new == null) &&
                                    (Value_R0_new == null) &&
                                    (Value_A_new == null) &&
                                    (Value_B_new == null)&&
                                    (Value_Kp_new == null)&&
                                    (Value_Ki_new == null))
                                {
                                    // Seeded with the plain ToString text, without units. The next
                                    // pass then stores the values the device reported instead of
                                    // the zeros produced from null fields.
                                    Value_t_new = BatteryData.MeasCmd_in.t.ToString();
                                    Value_R0_new = BatteryData.MeasCmd_in.R0.ToString();
                                    Value_A_new = BatteryData.MeasCmd_in.A.ToString();
                                    Value_B_new = BatteryData.MeasCmd_in.B.ToString();
                                    Value_Kp_new = BatteryData.MeasCmd_in.Kp.ToString();
                                    Value_Ki_new = BatteryData.MeasCmd_in.Ki.ToString();
                                    // Masks are seeded together with the coefficients even though
                                    // their own fields are not checked, so mask text typed before
                                    // seeding is overwritten.
                                    Value_Mask1_new = BatteryData.MeasCmd_in.msk1.ToString();
                                    Value_Mask2_new = BatteryData.MeasCmd_in.msk2.ToString();
                                    Value_Mask3_new = BatteryData.MeasCmd_in.msk3.ToString();
                                }

                                // Any exception while reading the measurement resets QntMeas to 0.
                                // The next pass then tries the refresh again whenever MeasQnt is
                                // nonzero.
                                try
                                {
                                    // Refresh only when a new measurement count arrives. Example:
                                    // with QntMeas 7, a MeasQnt of 7 is skipped; 8 refreshes and
                                    // stores 8; 0 is always skipped.
                                    if ((BatteryData.MeasQnt != QntMeas) && (BatteryData.MeasQnt != 0))
                                    {
                                        QntMeas = BatteryData.MeasQnt;
                                        // BatteryData.Meas is read once into temp_Meas, and all 38
                                        // ranges are taken from that one read.
                                        TMeas temp_Meas = BatteryData.Meas;

                                        // Each range is shown with the default ToString of its
                                        // field; no units or localization are applied.
                                        Range_R1 = temp_Meas.Chip_Range1.ToString();
                                        Range_R2 = temp_Meas.Chip_Range2.ToString();
                                        Range_R3 = temp_Meas.Chip_Range3.ToString();
                                        Range_R4 = temp_Meas.Chip_Range4.ToString();
                                        Range_R5 = temp_Meas.Chip_Range5.ToString();
                                        Range_R6 = temp_Meas.Chip_Range6.ToString();
                                        Range_R7 = temp_Meas.Chip_Range7.ToString();
                                        Range_R8 = temp_Meas.Chip_Range8.ToString();
                                        Range_R9 = temp_Meas.Chip_Range9.ToString();
                                        Range_R10 = temp_Meas.Chip_Range10.ToString();
                                        Range_R11 = temp_Meas.Chip_Range11.ToString();
                                        Range_R12 = temp_Meas.Chip_Range12.ToString();
                                        Range_R13 = temp_Meas.Chip_Range13.ToString();
                                        Range_R14 = temp_Meas.Chip_Range14.ToString();
                                        Range_R15 = temp_Meas.Chip_Range15.ToString();
                                        Range_R16 = temp_Meas.Chip_Range16.ToString();
                                        Range_R17 = temp_Meas.Chip_Range17.ToString();
                                        Range_R18 = temp_Meas.Chip_Range18.ToString();
                                        Range_R19 = temp_Meas.Chip_Range19.ToString();
                                        Range_R20 = temp_Meas.Chip_Range20.ToString();
                                        Range_R21 = temp_Meas.Chip_Range21.ToString();
                                        Range_R22 = temp_Meas.Chip_Range22.ToString();
                                        Range_R23 = temp_Meas.Chip_Range23.ToString();
                                        Range_R24 = temp_Meas.Chip_Range24.ToString();
                                        Range_R25 = temp_Meas.Chip_Range25.ToString();
                                        Range_R26 = temp_Meas.Chip_Range26.ToString();
                                        Range_R27 = temp_Meas.Chip_Range27.ToString();
                                        Range_R28 = temp_Meas.Chip_Range28.ToString();
                                        Range_R29 = temp_Meas.Chip_Range29.ToString();
                                        Range_R30 = temp_Meas.Chip_Range30.ToString();
                                        Range_R31 = temp_Meas.Chip_Range31.ToString();
                                        Range_R32 = temp_Meas.Chip_Range32.ToString();
                                        Range_R33 = temp_Meas.Chip_Range33.ToString();
                                        Range_R34 = temp_Meas.Chip_Range34.ToString();
                                        Range_R35 = temp_Meas.Chip_Range35.ToString();
                                        Range_R36 = temp_Meas.Chip_Range36.ToString();
                                        Range_R37 = temp_Meas.Chip_Range37.ToString();
                                        Range_R38 = temp_Meas.Chip_Range38.ToString();
                                    }
                                }
                                catch
                                {
                                    QntMeas = 0;
                                }

                            }
                            else
                            {
                                // Port open but not connected: ranges and current values go back
                                // to "---". QntMeas is left as it is, so after reconnecting, the
                                // ranges stay "---" until MeasQnt differs from the last count
                                // shown.
                                Range_R1 = "---";
                                Range_R2 = "---";
                                Range_R3 = "---";
                                Range_R4 = "---";
                                Range_R5 = "---";
                                Range_R6 = "---";
                                Range_R7 = "---";
                                Range_R8 = "---";
                                Range_R9 = "---";
                                Range_R10 = "---";
                                Range_R11 = "---";
                                Range_R12 = "---";
                                Range_R13 = "---";
                                Range_R14 = "---";
                                Range_R15 = "---";
                                Range_R16 = "---";
                                Range_R17 = "---";
                                Range_R18 = "---";
                                Range_R19 = "---";
                                Range_R20 = "---";
                                Range_R21 = "---";
                                Range_R22 = "---";
                                Range_R23 = "---";
                                Range_R24 = "---";
                                Range_R25 = "---";
                                Range_R26 = "---";
                                Range_R27 = "---";
                                Range_R28 = "---";
                                Range_R29 = "---";
                                Range_R30 = "---";
                                Range_R31 = "---";
                                Range_R32 = "---";
                                Range_R33 = "---";
                                Range_R34 = "---";
                                Range_R35 = "---";
                                Range_R36 = "---";
                                Range_R37 = "---";
                                Range_R38 = "---";

                                Value_t_cur = "---";
                                Value_R0_cur = "---";
                                Value_A_cur = "---";
                                Value_B_cur = "---";

                                Value_Kp_cur = "---";
                                Value_Ki_cur = "---";

                                Value_Mask1_cur = "---";
                                Value_Mask2_cur = "---";
                                Value_Mask3_cur = "---";
                            }
                        }
                        else
                        {
                            // Port closed: only the _cur texts are reset. Range_R1 to Range_R38
                            // keep their last values, and so do the _new edit fields.
                            Value_t_cur = "---";
                            Value_R0_cur = "---";
                            Value_A_cur = "---";
                            Value_B_cur = "---";

                            Value_Kp_cur = "---";
                            Value_Ki_cur = "---";

                            Value_Mask1_cur = "---";
                            Value_Mask2_cur = "---";
                            Value_Mask3_cur = "---";
                        }

                        // Blocks this task's thread for 200 ms, giving about five passes per
                        // second. Every setter reached above fires on each pass whether or not its
                        // value changed.
                        Task.Delay(200).Wait();
                    }
                });
            }
        }

    }
}
