/*
 * Polls shared static state about the serial port and the board every 100 ms on a background task
 * and turns it into bindable strings: passport values, image paths for status indicators, and
 * button and label captions in the current menu language. The constructor starts the loop. Each
 * pass first picks one of three displays (board answering, port open without an answer, port
 * closed), then appends language-specific units, then rewrites every static caption and finally
 * copies the current message text. Each property setter stores the value and reports its own name
 * through the base VM's OnPropertyChanged.
 */
using System;
using System.Threading.Tasks;
using System.IO.Ports;
using System.Windows.Forms;

namespace BatteryARM
{
    // Модель обработки данных со вкладки COM-порт и индикации платы
    internal class ModelView1 : VM
    {
        private String _ModelBoard;

        /// <summary>
        /// The string passed to OnPropertyChanged must match the property name exactly, and the
        /// same holds for every property in this class; if a property is renamed without its
        /// literal, the change is reported under the old name.
        /// </summary>
        public String ModelBoard
        {
            get => _ModelBoard;
            set
            {
                _ModelBoard = value;
                // The name is reported on every set, even when the value is unchanged; because the
                // loop reassigns these properties every pass, the notifications repeat about every
                // 100 ms.
                OnPropertyChanged("ModelBoard");
            }
        }

        private String _VersBoard;

        public String VersBoard
        {
            get => _VersBoard;
            set
            {
                _VersBoard = value;
                OnPropertyChanged("VersBoard");
            }
        }

        private String _NumberBoard;

        public String NumberBoard
        {
            get => _NumberBoard;
            set
            {
                _NumberBoard = value;
                OnPropertyChanged("NumberBoard");
            }
        }

        private String _RangeBoard;
        public String RangeBoard
        {
            get => _RangeBoard;
            set
            {
                _RangeBoard = value;
                OnPropertyChanged("RangeBoard");
            }
        }

        private String _UrefBoard;

        /// <summary>
        /// Holds the raw text of GeneralParam.BoardUref, and after the language switch later in the
        /// same pass that text with a volt suffix; it is "---" whenever no board answers.
        /// </summary>
        public String UrefBoard
        {
            get => _UrefBoard;
            set
            {
                _UrefBoard = value;
                OnPropertyChanged("UrefBoard");
            }
        }

        private String _ChannelBoard;

        /// <summary>
        /// Holds the raw GeneralParam.BoardChannel text plus a count suffix in the current
        /// language, or "---" without a board.
        /// </summary>
        public String ChannelBoard
        {
            get => _ChannelBoard;
            set
            {
                _ChannelBoard = value;
                OnPropertyChanged("ChannelBoard");
            }
        }
        
        /// <summary>
        /// The Pic properties hold plain relative path strings into ../Resource; changing the
        /// folder layout means editing every literal in this file.
        /// </summary>
        private String _PicStateMeas;

        public String PicStateMeas
        {
            get => _PicStateMeas;
            set
            {
                _PicStateMeas = value;
                OnPropertyChanged("PicStateMeas");
            }
        }

        private String _PicStateTmp;

        public String PicStateTmp
        {
            get => _PicStateTmp;
            set
            {
                _PicStateTmp = value;
                OnPropertyChanged("PicStateTmp");
            }
        }

        private String _PicSensor;

        public String PicSensor
        {
            get => _PicSensor;
            set
            {
                _PicSensor = value;
                OnPropertyChanged("PicSensor");
            }
        }

        private String _PicBoard;

        public String PicBoard
        {
            get => _PicBoard;
            set
            {
                _PicBoard = value;
                OnPropertyChanged("PicBoard");
            }
        }

        private String _PicCooler;

        /// <summary>
        /// Is only ever set to the no-connect image here, when the port is closed or the board does
        /// not answer; the connected branch leaves it as it was.
        /// </summary>
        public String PicCooler
        {
            get => _PicCooler;
            set
            {
                _PicCooler = value;
                OnPropertyChanged("PicCooler");
            }
        }

        private String _BtnPortText;

        /// <summary>
        /// Reads the START text while the port is closed and the STOP text while it is open,
        /// whether or not the board answers.
        /// </summary>
        public String BtnPortText
        {
            get => _BtnPortText;
            set
            {
                _BtnPortText = value;
                OnPropertyChanged("BtnPortText");
            }
        }

        private String _BtnUpdateText;

        public String BtnUpdateText
        {
            get => _BtnUpdateText;
            set
            {
                _BtnUpdateText = value;
                OnPropertyChanged("BtnUpdateText");
            }
        }

        private String _BoxPortText;

        /// <summary>
        /// Written only while the port is closed and ServiceData.PortSelect is false; otherwise the
        /// loop leaves its text alone.
        /// </summary>
        public String BoxPortText
        {
            get => _BoxPortText;
            set
            {
                _BoxPortText = value;
                OnPropertyChanged("BoxPortText");
            }
        }
        
        private String _Message;

        public String Message
        {
            get => _Message;
            set
            {
                _Message = value;
                OnPropertyChanged("Message");
            }
        }

        /// <summary>
        /// The Lbl properties, BtnUpdateText and BtnCleanText hold fixed captions. They are set by
        /// the last language switch of each pass and do not depend on connection state.
        /// </summary>
        private String _LblPortShield;

        public String LblPortShield
        {
            get => _LblPortShield;
            set
            {
                _LblPortShield = value;
                OnPropertyChanged("LblPortShield");
            }
        }

        private String _LblPassportShield;

        public String LblPassportShield
        {
            get => _LblPassportShield;
            set
            {
                _LblPassportShield = value;
                OnPropertyChanged("LblPassportShield");
            }
        }

        private String _LblPassportType;

        public String LblPassportType
        {
            get => _LblPassportType;
            set
            {
                _LblPassportType = value;
                OnPropertyChanged("LblPassportType");
            }
        }

        private String _LblPassportSoft;

        public String LblPassportSoft
        {
            get => _LblPassportSoft;
            set
            {
                _LblPassportSoft = value;
                OnPropertyChanged("LblPassportSoft");
            }
        }

        private String _LblPassportSerial;

        public String LblPassportSerial
        {
            get => _LblPassportSerial;
            set
            {
                _LblPassportSerial = value;
                OnPropertyChanged("LblPassportSerial");
            }
        }

        private String _LblPassportRange;

        public String LblPassportRange
        {
            get => _LblPassportRange;
            set
            {
                _LblPassportRange = value;
                OnPropertyChanged("LblPassportRange");
            }
        }

        private String _LblPassportUref;

        public String LblPassportUref
        {
            get => _LblPassportUref;
            set
            {
                _LblPassportUref = value;
                OnPropertyChanged("LblPassportUref");
            }
        }

        private String _LblPassportChannel;

        public String LblPassportChannel
        {
            get => _LblPassportChannel;
            set
            {
                _LblPassportChannel = value;
                OnPropertyChanged("LblPassportChannel");
            }
        }


        private String _LblStateShield;

        public String LblStateShield
        {
            get => _LblStateShield;
            set
            {
                _LblStateShield = value;
                OnPropertyChanged("LblStateShield");
            }
        }

        private String _LblStateMeas;

        public String LblStateMeas
        {
            get => _LblStateMeas;
            set
            {
                _LblStateMeas = value;
                OnPropertyChanged("LblStateMeas");
            }
        }

        private String _LblStateTemp;

        public String LblStateTemp
        {
            get => _LblStateTemp;
            set
            {
                _LblStateTemp = value;
                OnPropertyChanged("LblStateTemp");
            }
        }

        private String _LblStateCool;

        public String LblStateCool
        {
            get => _LblStateCool;
            set
            {
                _LblStateCool = value;
                OnPropertyChanged("LblStateCool");
            }
        }

        private String _LblStateSensor;

        public String LblStateSensor
        {
            get => _LblStateSensor;
            set
            {
                _LblStateSensor = value;
                OnPropertyChanged("LblStateSensor");
            }
        }

        private String _LblStateConnect;

        public String LblStateConnect
        {
            get => _LblStateConnect;
            set
            {
                _LblStateConnect = value;
                OnPropertyChanged("LblStateConnect");
            }
        }

        private String _LblListing;
        public String LblListing
        {
            get => _LblListing;
            set
            {
                _LblListing = value;
                OnPropertyChanged("LblListing");
            }
        }

        private String _BtnCleanText;

        public String BtnCleanText
        {
            get => _BtnCleanText;
            set
            {
                _BtnCleanText = value;
                OnPropertyChanged("BtnCleanText");
            }
        }


        // Загрузка общих и служебных данных
        private GeneralData DataGL = new GeneralData();
        /// <summary>
        /// DataGL.Message_Get is called once per pass. Service.Language_Get is called separately
        /// for each language switch, up to three times per pass.
        /// </summary>
        private ServiceData Service = new ServiceData();        

        // Запуск рабочего потока
        public ModelView1()
        {
             // Creating the view model starts polling at once. The while (true) has no break, and
             // every property is set from this task, not from the thread that created the object.
             Task.Factory.StartNew(() =>
             {
                    while (true) // Цикл отключаем по выходу из программы
                    {
                        
                        // The wait comes first, so the first update arrives about 100 ms after
                        // construction; until then every property is null.
                        Task.Delay(100).Wait(); // Задержка обработки на 100мс                        
                        
                        // When PortState is false, the else branch blanks everything and shows
                        // START. When PortState is true but PortConnect is false, the display is
                        // blanked the same way but shows STOP, because the port is open.
                        if (BatteryData.PortState) // Проверка подключения к порту
                        {
                            switch (BatteryData.PortConnect) // Проверка соединения с платой ARM
                            {
                                // Passport fields are copied fresh from BatteryData.GeneralParam
                                // on every pass. This reset keeps the unit suffixes appended later
                                // in the pass from piling up: BoardUref "2.5" becomes "2.5V" on
                                // each pass, never "2.5VV".
                                case true:
                                    ModelBoard = BatteryData.GeneralParam.BoardName;
                                    VersBoard = BatteryData.GeneralParam.BoardVers;
                                    NumberBoard = BatteryData.GeneralParam.BoardSerial;
                                    ChannelBoard = BatteryData.GeneralParam.BoardChannel;
                                    UrefBoard = BatteryData.GeneralParam.BoardUref;
                                    RangeBoard = BatteryData.GeneralParam.BoardRange;                                
                                    PicBoard = "../Resource/picture_color.png";
                                    // prepare and cmd are only tested for zero against non-zero.
                                    // Zero gives the grey image and any other value gives the
                                    // colour one.
                                    if (BatteryData.MeasCmd_in.prepare == 0)
                                        PicStateTmp = "../Resource/picture_grey.png";
                                    else
                                        PicStateTmp = "../Resource/picture_color.png";

                                    // PicSensor is set to grey only while cmd is zero. With a
                                    // non-zero cmd it keeps whatever path it last had.
                                    if (BatteryData.MeasCmd_in.cmd == 0)
                                    {
                                        PicStateMeas = "../Resource/picture_grey.png";
                                        PicSensor = "../Resource/picture_grey.png";
                                    }
                                    else
                                    {              
                                        PicStateMeas = "../Resource/picture_color.png";       
                                    }
                                    break;
                                // The port is open but the board does not answer. The passport
                                // shows "---" and every indicator, PicCooler included, points to
                                // the no-connect image.
                                case false:
                                    ModelBoard = "---";
                                    VersBoard = "---";
                                    NumberBoard = "---";
                                    RangeBoard = "---";
                                    UrefBoard = "---";
                                    ChannelBoard = "---";                               
                                    PicStateMeas = "../Resource/pic_no_connect.png";
                                    PicStateTmp = "../Resource/pic_no_connect.png";
                                    PicSensor = "../Resource/pic_no_connect.png";
                                    PicBoard = "../Resource/pic_no_connect.png";
                                    PicCooler = "../Resource/pic_no_connect.png";
                                    break;
                            }

                            // This switch runs after the connection switch because it appends
                            // units to the values just copied. Without a board the "---" values
                            // get no unit. A language value outside RU, GE and ENG leaves
                            // BtnPortText and the units unchanged for this pass.
                            switch (Service.Language_Get())
                            {
                                case MenuLanguage.RU:
                                    BtnPortText = "СТОП";
                                    if (BatteryData.PortConnect)
                                    {
                                        // Suffixes are appended with no space: a BoardChannel of
                                        // "8" becomes "8шт." in RU, "8stk." in GE and "8pcs." in
                                        // ENG.
                                        UrefBoard = UrefBoard + "B";
                                        ChannelBoard = ChannelBoard + "шт.";
                                    }
                                    break;
                                case MenuLanguage.GE:
                                    BtnPortText = "STOP";
                                    if (BatteryData.PortConnect)
                                    {
                                        UrefBoard = UrefBoard + "V";
                                        ChannelBoard = ChannelBoard + "stk.";
                                    }
                                    break;
                                case MenuLanguage.ENG:
                                    BtnPortText = "STOP";
                                    if (BatteryData.PortConnect)
                                    {
                                        UrefBoard = UrefBoard + "V";
                                        ChannelBoard = ChannelBoard + "pcs.";
                                    }
                                    break;
                            }                            
                        }    
                        else
                        {
                            // This branch is reached only when PortState is false. It repeats the
                            // unanswered-board blanking so the display is blank whatever
                            // PortConnect holds.
                            ModelBoard = "---";
                            VersBoard = "---";
                            NumberBoard = "---";
                            RangeBoard = "---";
                            UrefBoard = "---";
                            ChannelBoard = "---";
                            PicStateMeas = "../Resource/pic_no_connect.png";
                            PicStateTmp = "../Resource/pic_no_connect.png";
                            PicSensor = "../Resource/pic_no_connect.png";
                            PicBoard = "../Resource/pic_no_connect.png";
                            PicCooler = "../Resource/pic_no_connect.png";

                            // The not-selected text is written only while ServiceData.PortSelect
                            // is false; once a port is selected, the box keeps its existing text.
                            switch (Service.Language_Get())
                            {
                                case MenuLanguage.RU:
                                    BtnPortText = "СТАРТ";
                                    if (!ServiceData.PortSelect)
                                        BoxPortText = "Не выбран";
                                    break;
                                case MenuLanguage.GE:
                                    BtnPortText = "START";
                                    if (!ServiceData.PortSelect)
                                        BoxPortText = "Nicht ausgewählt";
                                    break;
                                case MenuLanguage.ENG:
                                    BtnPortText = "START";
                                    if (!ServiceData.PortSelect)
                                        BoxPortText = "Not selected";
                                    break;
                            }
                        }

                        // Captions are rewritten on every pass in every connection state, so a
                        // language change shows within about one pass. The assignment order
                        // differs between branches, but each branch sets the same seventeen
                        // properties.
                        switch (Service.Language_Get())
                        {
                            case MenuLanguage.RU:
                                 BtnUpdateText = "ОБНОВИТЬ";
                                 // Статические поля
                                 LblPortShield = "COM-порт:";
                                 LblPassportShield = "ПАСПОРТ:";
                                 LblPassportType = "Наименование";
                                 LblPassportSoft = "Версия ПО";
                                 LblPassportSerial = "Серийный №";
                                 LblPassportChannel = "Количество каналов";
                                 LblPassportRange = "Диапазон измерений";
                                 LblPassportUref = "Опорное напряжение";
                                 LblStateShield = "СОСТОЯНИЕ:";
                                 LblStateConnect = "Связь ПК с платой";
                                 LblStateSensor = "Датчик";
                                 LblStateMeas = "Измерение";
                                 LblStateTemp = "Нагрев";
                                 LblStateCool = "Охлаждение";
                                 LblListing = "Листинг";
                                 BtnCleanText = "Очистить";
                                break;
                            case MenuLanguage.GE:
                                 BtnUpdateText = "ERNEUERN";
                                 LblPortShield = "COM port:";
                                 LblPassportShield = "DATENBLATT:";
                                 LblPassportType = "Batterietyp:";
                                 LblPassportSoft = "Softwareversion:";
                                 LblPassportSerial = "Serien №:";
                                 LblPassportChannel = "Kanal:";
                                 LblPassportRange = "Spanung:";
                                 LblPassportUref = "Referenzspannung:";
                                 LblStateShield = "ZUSTAND:";
                                 LblStateMeas = "Spanung:";
                                 LblStateTemp = "Temperatur:";
                                 LblStateSensor = "Ausbalancieren:";
                                 LblStateCool = "Kühlung:";
                                 LblStateConnect = "Zellkommunikation:";
                                 LblListing = "Auflistung";
                                 BtnCleanText = "Reinigen";
                                break;
                            case MenuLanguage.ENG:
                                 BtnUpdateText = "UPDATE";
                                 LblPortShield = "COM port:";
                                 LblPassportShield = "DATA SHEET:";
                                 LblPassportType = "Battery type:";
                                 LblPassportSoft = "Soft version:";
                                 LblPassportSerial = "Serial №:";
                                 LblPassportChannel = "Channels:";
                                 LblPassportRange = "Range:";
                                 LblPassportUref = "Reference voltage:";
                                 LblStateShield = "STATUS:";
                                 LblStateMeas = "Measure:";
                                 LblStateTemp = "Heat:";
                                 LblStateSensor = "Sensor:";
                                 LblStateCool = "Cooling:";
                                 LblStateConnect = "Cell communication:";
                                 LblListing = "Listing";
                                 BtnCleanText = "Clear";
                                break;
                        }
                        // Copies the text from DataGL.Message_Get as the last step of each pass,
                        // without any check or conversion.
                        Message = DataGL.Message_Get();
                    }
             });
        }
    }
}
