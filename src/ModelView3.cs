/*
 * Supplies the help tab's texts. A background task started by the constructor replaces HelpText
 * with the instruction lines in the current menu language, sets the save button caption, waits 300
 * ms and repeats. The other properties hold strings for new and current values of R0, Rx, A, B and
 * t, the formula lines and an error message. Each setter stores its value and reports the property
 * name through the base VM. The loop in this file writes only HelpText and BtnWriteCoef.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace BatteryARM
{
    internal class ModelView3:VM
    {
        #region ОСНОВНЫЕ ПРИВЯЗКИ

        private static String _NumCellBlnc;

        #endregion


        #region ИНФОРМАЦИОННЫЕ ПРИВЯЗКИ

        /// <summary>
        /// HelpText is replaced with a new List instance rather than edited in place. List&lt;T&gt;
        /// raises no collection-change events, so assigning through this setter is how the class
        /// announces new text.
        /// </summary>
        private List<String> _HelpText;
        public List<String> HelpText
        {
            get => _HelpText;
            set
            {
                _HelpText = value;
                OnPropertyChanged("HelpText");
            }
        }

        /// <summary>
        /// Replace the whole list through this setter, as with HelpText; items added to the
        /// existing list are not announced.
        /// </summary>
        private List<String> _FormulaText;
        public List<String> FormulaText
        {
            get => _FormulaText;
            set
            {
                _FormulaText = value;
                OnPropertyChanged("FormulaText");
            }
        }

        /// <summary>
        /// R0, Rx, A, B and t each have a _new and a _cur string. All are plain text; nothing in
        /// this class parses or converts them.
        /// </summary>
        private String _Value_R0_new;

        public String Value_R0_new
        {
            get => _Value_R0_new;
            set
            {
                _Value_R0_new = value;
                OnPropertyChanged("Value_R0_new");
            }
        }

        private String _Value_R0_cur;

        public String Value_R0_cur
        {
            get => _Value_R0_cur;
            set
            {
                _Value_R0_cur = value;
                OnPropertyChanged("Value_R0_cur");
            }
        }

        private String _Value_Rx_new;

        public String Value_Rx_new
        {
            get => _Value_Rx_new;
            set
            {
                _Value_Rx_new = value;
                OnPropertyChanged("Value_Rx_new");
            }
        }

        private String _Value_Rx_cur;

        public String Value_Rx_cur
        {
            get => _Value_Rx_cur;
            set
            {
                _Value_Rx_cur = value;
                OnPropertyChanged("Value_Rx_cur");
            }
        }

        private String _Value_A_new;
        public String Value_A_new
        {
            get => _Value_A_new;
            set
            {
                _Value_A_new = value;
                OnPropertyChanged("Value_A_new");
            }
        }

        private String _Value_A_cur;

        public String Value_A_cur
        {
            get => _Value_A_cur;
            set
            {
                _Value_A_cur = value;
                OnPropertyChanged("Value_A_cur");
            }
        }

        private String _Value_B_new;

        public String Value_B_new
        {
            get => _Value_B_new;
            set
            {
                _Value_B_new = value;
                OnPropertyChanged("Value_B_new");
            }
        }

        private String _Value_B_cur;

        public String Value_B_cur
        {
            get => _Value_B_cur;
            set
            {
                _Value_B_cur = value;
                OnPropertyChanged("Value_B_cur");
            }
        }

        private String _Value_t_new;

        public String Value_t_new
        {
            get => _Value_t_new;
            set
            {
                _Value_t_new = value;
                OnPropertyChanged("Value_t_new");
            }
        }

        private String _Value_t_cur;

        public String Value_t_cur
        {
            get => _Value_t_cur;
            set
            {
                _Value_t_cur = value;
                OnPropertyChanged("Value_t_cur");
            }
        }
        #endregion

        #region УПРАВЛЯЮЩИЕ ПРИВЯЗКИ

        /// <summary>
        /// Set by the language switch on every pass, together with HelpText, so the help text and
        /// the button caption always use the same language.
        /// </summary>
        private String _BtnWriteCoef;

        public String BtnWriteCoef
        {
            get => _BtnWriteCoef;
            set
            {
                _BtnWriteCoef = value;
                OnPropertyChanged("BtnWriteCoef");
            }
        }

        /// <summary>
        /// Stored and announced as given, with no formatting; null is passed through like any other
        /// value.
        /// </summary>
        private String _ErrMsg;

        public String ErrMsg
        {
            get => _ErrMsg;
            set
            {
                _ErrMsg = value;
                OnPropertyChanged("ErrMsg");
            }
        }

        #endregion


        //Ссылка на загрузку счетчика значений каналов
        private BatteryData DataCOM = new BatteryData();

        // Запуск рабочего потока
        public ModelView3()
        {
            // Service is a local captured by the task lambda rather than a field, so only the loop
            // can use it. It is created before the task starts.
            ServiceData Service = new ServiceData();
            // The while (true) has no break. Each pass builds the full list again, so HelpText's
            // setter fires about every 300 ms even when the language has not changed.
            Task.Factory.StartNew(() =>
            {
                while (true) // Цикл отключаем по выходу из программы               
                {                                         
                    // A language value outside RU, ENG and GE matches no case. HelpText and
                    // BtnWriteCoef then keep their previous values, or stay null if no pass has
                    // matched yet.
                    switch (Service.Language_Get())
                    {
                        // Each branch sets the help text and the save button caption.
                        case MenuLanguage.RU:
                            // Пояснения по работе с программой
                            HelpText = new List<String>
                            {
                                "Подключите плату к ПК при помощи кабеля USB A-В.",
                                "Если при подключении потребуется драйвер, то установите его (распакуйте файл driver_ElNose и укажите путь на эту папку в диспетчере устройств ПК)",
                                "",
                                "Поле'ПОРТ'",
                                "1. Нажмите кнопку 'Обновить'",
                                "2. Выберите COM-порт появившийся при подключении платы к ПК.",
                                "3. Нажмите кнопку 'СТАРТ'",
                                "",
                                "Поле 'ПАСПОРТ'",
                                "При установлении обмена между ПК и платой отобразятся следующие параметры:",
                                "1. 'Наименование' - название платы",
                                "2. 'Версия ПО' - версия программного обеспечения",
                                "3. 'Серийный №' - серийгый номер платы",
                                "4. 'Опорное напряжение' - опорное напряжение измерителя платы",
                                "5. 'Диапазон измерений' - диапазон допустимых значений подключаемых сопротивлений",
                                "6. 'Количество каналов' - количество измеряемых каналов",
                                "",
                                "Поле 'СОСТОЯНИЕ'",
                                "1. 'Состояние ПК с платой' отображает состояние обмена данными;",
                                "2. 'Датчик' информирует о наличии/отсутствии подключения к датчику;",
                                "3. 'Измерение' отображает состояние функции измерения сопротивлений датчика",
                                "4. 'Подогрев' отображает состояние функции подогрева датчика до заданной температуры;",
                                "",
                                "Для детализации протокола обмена между ПК и платой установите галочку 'Листинг'. ",
                                "По окончании измерений закройте программу, удалите кабель USB."
                            };
                            BtnWriteCoef = "Сохранить";
                            break;
                        // The three lists run parallel, line for line: 25 entries each, with the
                        // empty separator entries in the same positions. Adding a line to one
                        // language without the others breaks this match.
                        case MenuLanguage.ENG:
                            // Пояснения по работе с программой
                            HelpText = new List<String>
                            {
                                "Connect the board to the PC using a USB A-B cable.",
                                "If you need a driver when connecting, then install it (unpack the driver_ElNose file and specify the path to this folder in the PC device Manager)",
                                "",
                                "Field'PORT'",
                                "1. Click the 'Update' button",
                                "2. Select the COM port that appears when you connect the board to the PC.",
                                "3. Press the 'START' button",
                                "",
                                "The 'PASSPORT' field",
                                "When establishing an exchange between the PC and the board, the following parameters will be displayed:",
                                "1. 'Name' is the name of the board",
                                "2. 'Software Version' - software version",
                                "3. 'Serial number' - serial number of the board",
                                "4. 'Reference voltage' - reference voltage of the board meter",
                                "5. 'Measurement range' - the range of permissible values of the connected resistances",
                                "6. 'Number of channels' - the number of measured channels",
                                "",
                                " 'STATUS' field",
                                "1. 'Status of PC with board' displays the status of data exchange;",
                                "2. 'Sensor' informs about the presence/absence of connection to the sensor;",
                                "3. 'Measurement' displays the state of the sensor resistance measurement function",
                                "4. 'Heating' displays the state of the sensor heating function to the set temperature;",
                                "",
                                "To detail the protocol of exchange between the PC and the board, check the 'Listing' box. ",
                                "At the end of the measurements, close the program, remove the USB cable."
                            };
                            BtnWriteCoef = "Save";
                            break;
                        // The button names quoted in these lines are plain text. They are not
                        // linked to the captions the other view models set, so renaming a caption
                        // there does not update them here.
                        case MenuLanguage.GE:
                            // Пояснения по работе с программой
                            HelpText = new List<String>
                            {
                                "Schließen Sie die Karte über ein USB-A-B-Kabel an den PC an.",
                                "Wenn Sie einen Treiber für die Verbindung benötigen, installieren Sie ihn (entpacken Sie die Datei driver_ElNose und geben Sie im Geräte-Manager des Pcs den Pfad zu diesem Ordner an)",
                                "",
                                "Feld'PORT'",
                                "1. Klicken Sie auf 'Aktualisieren'",
                                "2. Wählen Sie den COM-Anschluss aus, der angezeigt wird, wenn Sie die Karte an den PC anschließen.",
                                "3. Klicken Sie auf 'START'",
                                "",
                                "Das Feld 'PASS'",
                                "Wenn Sie einen Austausch zwischen dem PC und der Karte vornehmen, werden die folgenden Optionen angezeigt:",
                                "1. 'Name' ist der Name des Boards",
                                "2. 'Softwareversion' - Softwareversion",
                                "3. 'Seriennummer' ist die Seriennummer der Karte",
                                "4. 'Referenzspannung' ist die Referenzspannung des Bordmessers",
                                "5. 'Messbereich' - der Bereich der zulässigen Werte für die anzuschließenden Widerstände",
                                "6. 'Anzahl der Kanäle' - Anzahl der zu messenden Kanäle",
                                "",
                                "Feld 'STATUS'",
                                "1. 'Status des PCS mit der Karte' zeigt den Status der Kommunikation an;",
                                "2. 'Sensor' informiert Sie darüber, ob ein Sensor angeschlossen ist oder nicht;",
                                "3. 'Messung' zeigt den Status der Sensorwiderstandsmessfunktion an",
                                "4. 'Vorwärmen' zeigt den Status der Vorwärmenfunktion des Sensors auf die eingestellte Temperatur an;",
                                "",
                                "Um das Protokoll für den Austausch zwischen dem PC und der Karte detailliert darzustellen, aktivieren Sie das Kontrollkästchen 'Auflistung'. ",
                                "Schließen Sie nach Abschluss der Messungen das Programm und entfernen Sie das USB-Kabel."
                            };
                            BtnWriteCoef = "Abspeichern";
                            break;
                    }
                    // The delay follows the switch, so the first texts appear as soon as the task
                    // runs and each later pass comes about 300 ms after the previous one ends.
                    Task.Delay(300).Wait(); // Задержка обработки на 300мс 
                }
            });
        }
    }
}
