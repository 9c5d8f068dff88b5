/*
 * Keeps the battery tab's bindable strings in step with shared BatteryData state, on a background
 * task that repeats every 200 ms. Before the loop it seeds Value_Model, Value_Serial,
 * Value_TypeGas and Value_FIO with "---", sets the channel fields and enables the report button.
 * Each pass then writes those four values into BatteryData.GeneralParam. It fills the channel,
 * temperature and voltage readouts from BatteryData.Meas when the board answers, or blanks them
 * otherwise. Finally it rewrites every caption in the current menu language. The four Value_
 * fields flow from this view model into shared state, while readings flow the other way.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Forms;
using WF = System.Windows.Forms;
using System.Windows;
using System.IO.Ports;

namespace BatteryARM
{
    // Модель обработки данных со вкладк ХИТ-батареи
    internal class ModelView2:VM
    {
        private String _PicStatePre;

        public String PicStatePre
        {
            get => _PicStatePre;
            set
            {
                _PicStatePre = value;
                OnPropertyChanged("PicStatePre");
            }
        }
        private String _PicStateStart;

        public String PicStateStart
        {
            get => _PicStateStart;
            set
            {
                _PicStateStart = value;
                OnPropertyChanged("PicStateStart");
            }
        }

        /// <summary>
        /// Holds the channel number as plain text, or "0" without a connection. NumChannel_Val
        /// carries the same number prefixed with "№", or is empty: channel 3 gives "3" and "№3".
        /// </summary>
        private String _NumChannel;

        public String NumChannel
        {
            get => _NumChannel;
            set
            {
                _NumChannel = value;
                OnPropertyChanged("NumChannel");
            }
        }
        private String _NumChannel_Val;

        public String NumChannel_Val
        {
            get => _NumChannel_Val;
            set
            {
                _NumChannel_Val = value;
                OnPropertyChanged("NumChannel_Val");
            }
        }

        /// <summary>
        /// Value_Model, Value_Serial, Value_TypeGas and Value_FIO are never read from BatteryData
        /// here. Their text is copied into GeneralParam's Chip, Serial, TypeGas and FIO on every
        /// pass, so whatever they hold at the start of a pass ends up in shared state.
        /// </summary>
        private String _Value_Model;

        public String Value_Model
        {
            get => _Value_Model;
            set
            {
                _Value_Model = value;
                OnPropertyChanged("Value_Model");
            }
        }

        private String _Value_Serial;

        public String Value_Serial
        {
            get => _Value_Serial;
            set
            {
                _Value_Serial = value;
                OnPropertyChanged("Value_Serial");
            }
        }

        private String _Value_TypeGas;

        public String Value_TypeGas
        {
            get => _Value_TypeGas;
            set
            {
                _Value_TypeGas = value;
                OnPropertyChanged("Value_TypeGas");
            }
        }

        private String _Value_FIO;

        public String Value_FIO
        {
            get => _Value_FIO;
            set
            {
                _Value_FIO = value;
                OnPropertyChanged("Value_FIO");
            }
        }

        private String _LblBatteryShield;

        public String LblBatteryShield
        {
            get => _LblBatteryShield;
            set
            {
                _LblBatteryShield = value;
                OnPropertyChanged("LblBatteryShield");
            }
        }

        private String _Lbl_Model;

        public String Lbl_Model
        {
            get => _Lbl_Model;
            set
            {
                _Lbl_Model = value;
                OnPropertyChanged("Lbl_Model");
            }
        }

        private String _Lbl_Serial;

        public String Lbl_Serial
        {
            get => _Lbl_Serial;
            set
            {
                _Lbl_Serial = value;
                OnPropertyChanged("Lbl_Serial");
            }
        }
        
        private String _Lbl_Senser_T;

        public String Lbl_Senser_T
        {
            get => _Lbl_Senser_T;
            set
            {
                _Lbl_Senser_T = value;
                OnPropertyChanged("Lbl_Senser_T");
            }
        }
        
        /// <summary>
        /// Built as Chip_T1 + " / " + Chip_T2 plus a degree suffix, so 21 and 23 give "21 / 23 °С".
        /// It is "---" without a connection.
        /// </summary>
        private String _Value_Senser_T;

        public String Value_Senser_T
        {
            get => _Value_Senser_T;
            set
            {
                _Value_Senser_T = value;
                OnPropertyChanged("Value_Senser_T");
            }
        }

        private String _Lbl_Senser_U;

        public String Lbl_Senser_U
        {
            get => _Lbl_Senser_U;
            set
            {
                _Lbl_Senser_U = value;
                OnPropertyChanged("Lbl_Senser_U");
            }
        }

        /// <summary>
        /// Holds Meas.Chip_Uref with a volt suffix in the current language, or "---" without a
        /// connection.
        /// </summary>
        private String _Value_Senser_U;

        public String Value_Senser_U
        {
            get => _Value_Senser_U;
            set
            {
                _Value_Senser_U = value;
                OnPropertyChanged("Value_Senser_U");
            }
        }
                
        private String _Lbl_TypeGas;

        public String Lbl_TypeGas
        {
            get => _Lbl_TypeGas;
            set
            {
                _Lbl_TypeGas = value;
                OnPropertyChanged("Lbl_TypeGas");
            }
        }

        private String _Lbl_FIO;

        public String Lbl_FIO
        {
            get => _Lbl_FIO;
            set
            {
                _Lbl_FIO = value;
                OnPropertyChanged("Lbl_FIO");
            }
        }

        private String _Lbl_Select_R;

        public String Lbl_Select_R
        {
            get => _Lbl_Select_R;
            set
            {
                _Lbl_Select_R = value;
                OnPropertyChanged("Lbl_Select_R");
            }
        }

        private String _Lbl_Graf_R;

        public String Lbl_Graf_R
        {
            get => _Lbl_Graf_R;
            set
            {
                _Lbl_Graf_R = value;
                OnPropertyChanged("Lbl_Graf_R");
            }
        }
        
        private String _Lbl_Graf_T;

        public String Lbl_Graf_T
        {
            get => _Lbl_Graf_T;
            set
            {
                _Lbl_Graf_T = value;
                OnPropertyChanged("Lbl_Graf_T");
            }
        }

        private String _BtnGetFile;

        public String BtnGetFile
        {
            get => _BtnGetFile;
            set
            {
                _BtnGetFile = value;
                OnPropertyChanged("BtnGetFile");
            }
        }

        /// <summary>
        /// Starts as true. The caption switch reads it to choose between the report text and the
        /// in-progress text, so changing it changes BtnGetFile within one pass.
        /// </summary>
        private Boolean _BtnGetFile_Enabled;

        public Boolean BtnGetFile_Enabled
        {
            get => _BtnGetFile_Enabled;
            set
            {
                _BtnGetFile_Enabled = value;
                OnPropertyChanged("BtnGetFile_Enabled");
            }
        }

        private String _BtnGetImitate;

        public String BtnGetImitate
        {
            get => _BtnGetImitate;
            set
            {
                _BtnGetImitate = value;
                OnPropertyChanged("BtnGetImitate");
            }
        }

        private String _BtnClearData;

        public String BtnClearData
        {
            get => _BtnClearData;
            set
            {
                _BtnClearData = value;
                OnPropertyChanged("BtnClearData");
            }
        }

        private String _BtnPrepare;

        public String BtnPrepare
        {
            get => _BtnPrepare;
            set
            {
                _BtnPrepare = value;
                OnPropertyChanged("BtnPrepare");
            }
        }

        private String _BtnStart;
        public String BtnStart
        {
            get => _BtnStart;
            set
            {
                _BtnStart = value;
                OnPropertyChanged("BtnStart");
            }
        }

        // Загрузка структуры хранения последнего значения энергетических параметров
        private TEnergyParam EnergyParam = new TEnergyParam();
        /// <summary>
        /// EnergyParam receives BatteryData.EnergyParam_Get() on each pass where the board answers.
        /// Service supplies the menu language, which is read twice per pass.
        /// </summary>
        private ServiceData Service = new ServiceData();

        // Запуск рабочего потока
        public ModelView2()
        {
            // The initial values are set inside the task, so they appear only once the task runs.
            // The loop has no break, and its delay sits at the end, so the first pass starts right
            // after seeding.
            Task.Factory.StartNew(() =>
            {
                Value_TypeGas = "---";
                Value_FIO = "---";
                Value_Serial = "---";
                Value_Model = "---";

                NumChannel = "0";
                NumChannel_Val = "";

                BtnGetFile_Enabled = true;

                while (true) // Цикл отключаем по выходу из программы
                {
                    // GeneralParam is read, changed and written back. The value is copied to a
                    // local, its four fields are replaced, and the whole value is assigned back.
                    // If TGeneralParam were a struct, editing the local alone would not reach
                    // BatteryData. Because this runs every pass, those four fields always mirror
                    // this view model.
                    TGeneralParam GeneralParam = BatteryData.GeneralParam;
                    GeneralParam.FIO = Value_FIO;
                    GeneralParam.Serial = Value_Serial;
                    GeneralParam.TypeGas = Value_TypeGas;
                    GeneralParam.Chip = Value_Model;                    
                    BatteryData.GeneralParam = GeneralParam;

                    // A closed port or a silent board each blank both readouts, reset the channel
                    // to "0" and empty, and show the no-connect image on both indicators.
                    if (!BatteryData.PortState || !BatteryData.PortConnect)
                    {
                        Value_Senser_T = "---";
                        Value_Senser_U = "---";
                        NumChannel = "0";
                        NumChannel_Val = "";
                        PicStatePre = "../Resource/pic_no_connect.png";
                        PicStateStart = "../Resource/pic_no_connect.png";
                    }
                    else
                    {                     
                        if (BatteryData.PortConnect) // Проверка соединения с платой ARM
                        {
                            EnergyParam = BatteryData.EnergyParam_Get(); // Берем последний результат измерения           
                            // The channel number, temperatures and voltage are read straight from
                            // BatteryData.Meas on each pass; nothing here keeps them between
                            // passes.
                            NumChannel = BatteryData.Meas.NumChannel.ToString();
                            NumChannel_Val = "№" + BatteryData.Meas.NumChannel.ToString();                           
                            Value_Senser_T = BatteryData.Meas.Chip_T1 + " / " + BatteryData.Meas.Chip_T2;
                            Value_Senser_U = BatteryData.Meas.Chip_Uref;

                            // Units can be appended directly because both strings were rebuilt
                            // from Meas just above. The degree suffix is the same in all three
                            // languages; only the volt letter changes. A language outside the
                            // three cases leaves the values without units.
                            switch (Service.Language_Get())
                            {
                                case MenuLanguage.RU:
                                    Value_Senser_T += " °С";
                                    Value_Senser_U += " В";
                                    break;
                                case MenuLanguage.GE:
                                    Value_Senser_T += " °С";
                                    Value_Senser_U += " V";
                                    break;
                                case MenuLanguage.ENG:
                                    Value_Senser_T += " °С";
                                    Value_Senser_U += " V";
                                    break;
                            }

                            // Uses the same zero/non-zero rule as the board tab: zero gives the
                            // grey image and anything else gives the colour one.
                            if (BatteryData.MeasCmd_in.prepare==0)                            
                                 PicStatePre = "../Resource/picture_grey.png";
                            else
                                 PicStatePre = "../Resource/picture_color.png";
                            if (BatteryData.MeasCmd_in.cmd == 0)
                                PicStateStart = "../Resource/picture_grey.png";
                            else
                                PicStateStart = "../Resource/picture_color.png";
                        }
                        else
                        {
                            Value_Senser_T = "---";
                            Value_Senser_U = "---";
                            NumChannel = "0";
                            NumChannel_Val = "";
                        }
                    }
                    
                    // Captions are rewritten every pass, whatever the connection state. BtnStart
                    // switches between start and stop text by MeasCmd_in.cmd in all three
                    // languages. BtnPrepare follows MeasCmd_in.prepare only in the ENG branch; RU
                    // and GE set a fixed caption. A language outside the three cases leaves every
                    // caption as it was.
                    switch (Service.Language_Get())
                    {
                        case MenuLanguage.RU:
                            LblBatteryShield = "ДАННЫЕ";
                            Lbl_Model = "Модель чипа:";
                            Lbl_Serial = "Серийный №:";
                            Lbl_TypeGas = "Газ:";
                            Lbl_FIO = "Оператор:";
                            Lbl_Senser_T = "Температура Т1/Т2:";
                            Lbl_Senser_U = "Напряжение:";
                            Lbl_Select_R = "Выбор R(t) для графика";
                            Lbl_Graf_R = "Графики зависимости R(t), Ом";
                            Lbl_Graf_T = "График температуры, °C"; 
                            // While BtnGetFile_Enabled is false, the button shows a progress text
                            // in place of the report caption.
                            if (BtnGetFile_Enabled)
                                  BtnGetFile = "Отчет";
                            else
                                  BtnGetFile = "Формирование...";
                            BtnGetImitate = "Имитация";
                            BtnClearData = "Очистить";
                            BtnPrepare = "НАГРЕВ";
                            if (BatteryData.MeasCmd_in.cmd == 0)
                                BtnStart = "СТАРТ";
                            else
                                BtnStart = "СТОП";
                            break;
                        case MenuLanguage.GE:
                            LblBatteryShield = "BATTERIE:";
                            Lbl_Model = "Modell";
                            Lbl_Serial = "Serian №";
                            Lbl_TypeGas = "Gas";
                            Lbl_FIO = "Zeit";
                            Lbl_Senser_T = "Temperatur T1/T2:";
                            Lbl_Senser_U = "Spannug:";
                            Lbl_Select_R = "Auswahlen R(t) im diagramm";
                            Lbl_Graf_R = "Diagrammen R(t), Ohm";
                            Lbl_Graf_T = "Temperatur-Diagramm, °C"; 
                            if (BtnGetFile_Enabled)
                                BtnGetFile = "Bericht";
                            else
                                BtnGetFile = "Berichten...";
                            BtnGetImitate = "Imitation";
                            BtnClearData = "Entfernen";
                            BtnPrepare = "Vorbereitung";
                            if (BatteryData.MeasCmd_in.cmd == 0)
                                BtnStart = "START";
                            else
                                BtnStart = "STOP";
                            break;
                        case MenuLanguage.ENG:
                            LblBatteryShield = "BATTERY:";
                            Lbl_Model = "Model";
                            Lbl_Serial = "Serial №";
                            Lbl_TypeGas = "Gas";
                            Lbl_FIO = "Name";
                            Lbl_Senser_T = "Temperature T1/T2:";
                            Lbl_Senser_U = "Voltage:";
                            Lbl_Select_R = "Select R(t) of chart";
                            Lbl_Graf_R = "Charts R(t), Ohm";
                            Lbl_Graf_T = "Chart of temperature, °C"; 
                            if (BtnGetFile_Enabled)
                                BtnGetFile = "Report";
                            else
                                BtnGetFile = "Reporting...";
                            BtnGetImitate = "Imitation";
                            BtnClearData = "Clear";
                            if (BatteryData.MeasCmd_in.prepare == 0)
                                BtnPrepare = "Preparation on";
                            else
                                BtnPrepare = "Preparation off";
                            if (BatteryData.MeasCmd_in.cmd == 0)
                                BtnStart = "START";
                            else
                                BtnStart = "STOP";
                            break;
                    }

                    // The delay comes at the end of the pass, so successive updates are spaced by
                    // one full pass plus 200 ms.
                    Task.Delay(200).Wait(); // Задержка обработки на 200мс                  
                }
            });
        }
    }
}
