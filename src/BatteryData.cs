using System;
using System.Text;

namespace BatteryARM
{
    /// <summary>
    /// Static store for the link state, the Modbus-style request/reply cycle with the device, and
    /// the table of recorded measurements. All state is static, so every caller shares one device
    /// session and one table.
    /// </summary>
    class BatteryData
    {
        /// <summary>
        /// Every frame built in BufferOut_Get fits well inside this. The longest is WRITE_TRG: 7
        /// header bytes, 20 data bytes and 2 CRC bytes make 29.
        /// </summary>
        private const int SIZE_BUFF = 250;                    //Размер буфера выхода
        /// <summary>
        /// Upper bound for MeasParam_Add. Once it is reached, later records are silently not
        /// stored.
        /// </summary>
        public const int MAX_QNT_MEAS = 100000;               //Максимальное количество измерений
        public const int QNT_SENSER = 38;                     //Количество датчиков
        public const int BIT_CNCT = 3;                        //Бит для проверки подключения датчика
        /// <summary>
        /// A signed 16-bit reading equal to this (0xFFFF on the wire) is shown as "---" instead of
        /// a number.
        /// </summary>
        public const short VAL_ALARM = -1;                    //Значение, если датчик не подключен или чего-то еще
        private const ushort SHIFT_COEF = 200;
        /// <summary>
        /// Selects both the next request BufferOut_Get builds and how BufferIn_Set reads the reply.
        /// BufferIn_Set moves it to the next step.
        /// </summary>
        private static State_MsgOut _Num_Msg = State_MsgOut.READ_NAME;   //Текущая транзакция
        /// <summary>
        /// Last measurement number seen in a READ_MEAS reply. A new nonzero number starts the
        /// READ_R/READ_R2 fetch once for that measurement.
        /// </summary>
        private static int Num_Meas = 0;                      //Локальный номер измерения
        /// <summary>
        /// Goes out as the first byte of every request. A reply is accepted only if its first byte
        /// matches it.
        /// </summary>
        private static int ADR_DEVICE = 1;                    //Адрес устройства, в будущем можно будет через настройку доставать

        private static bool _PortState;                       //Статус порта (откр./закр.)
        private static bool _PortConnect;                     //Статус подключения последнего запроса (норм./нет)
        /// <summary>
        /// Set true only in BufferIn_Set, on a reply with a valid CRC and a matching address. It is
        /// never cleared in this class.
        /// </summary>
        private static bool _PortAnswer;                      //Флаг ответа (есть/нет)
        /// <summary>
        /// True while no receive cycle is pending, so the first tick of a session may send.
        /// </summary>
        private static bool _PortFlagRcv = true;               //Флаг запроса
        private static int _PortErr;                          //Код ошибки последнего запроса
        /// <summary>
        /// Shared write index for BufferOut_Get. It is reset at the start of every call.
        /// </summary>
        private static int cnt;                               //Счетчик выходного потока
        /// <summary>
        /// Number of bytes covered by the CRC: the whole frame before the two CRC bytes.
        /// </summary>
        private static int qnt;                               //Количество байт для контрольной суммы
        public static bool PortState { get => _PortState; set => _PortState = value; }
        public static bool PortAnswer { get => _PortAnswer; set => _PortAnswer=value; }
        public static bool PortConnect { get => _PortConnect; set => _PortConnect = value; }
        public static int PortErr { get => _PortErr; set => _PortErr = value; }
        public static bool PortFlagRcv { get => _PortFlagRcv; set => _PortFlagRcv = value; }

        private static TChargeParam ChargeParam = new TChargeParam();    //Данные заряда
        private static TEnergyParam EnergyParam = new TEnergyParam();    //Данные по энергии

        private static TMeasParam[] _MeasParam = new TMeasParam[MAX_QNT_MEAS];    //БД измерений
        /// <summary>
        /// Record that READ_MEAS, READ_R and READ_R2 fill in step by step. It is appended to the
        /// table only after READ_R2 completes.
        /// </summary>
        private static TMeasParam CurParam = new TMeasParam();                  //Текущий код замера

        private static TGeneralParam _GeneralParam;   //Общие количество данных
        private static TMeas _Meas;                     //Данные измерения
        private static TMeasCmd _MeasCmd_out;         //Данные выходного потока
        private static TMeasCmd _MeasCmd_in;          //Данные входного потока
        /// <summary>
        /// Not used by any method in this class.
        /// </summary>
        private static object locker_batt = new object();
        private static CRC GetCRC = new CRC();
        public static TMeas Meas
        {
            get => _Meas;
            set => _Meas = value;
        }
        public static TMeasCmd MeasCmd_out
        {
            get => _MeasCmd_out;
            set => _MeasCmd_out = value;
        }
        public static TMeasCmd MeasCmd_in
        {
            get => _MeasCmd_in;
            set => _MeasCmd_in = value;
        }
        public static  State_MsgOut Num_Msg {
            get => _Num_Msg;
            set => _Num_Msg = value;
        }
        public static TGeneralParam GeneralParam
        {
            get => _GeneralParam;
            set => _GeneralParam = value;
        }

        //Получить данные определенного измерения
        public static TMeasParam MeasParam_Get( int num)
        {
            TMeasParam tmp = new TMeasParam();
            if (num < MAX_QNT_MEAS)      //Защита на входящие значения
                tmp = _MeasParam[num];
            return tmp;
        }
        //Добавление измерения в конец
        public static void MeasParam_Add(TMeasParam Param)
        {
            if (_MeasQnt < MAX_QNT_MEAS)      //Защита на максимум измерений
            {
                _MeasParam[_MeasQnt] = Param;
                _MeasQnt++;                   //Увеличиваем количество измерений на 1
            }
        }
        private static int _MeasQnt = 0;  //Количество измерений
        public static int MeasQnt
        {
            get => _MeasQnt;
            set => _MeasQnt = value;
        }
        //Очистить параметры измерений, активно использовать в новом потоке
        public static void MeasParamClear()
        {
            int count = 0;
            while(count<MAX_QNT_MEAS)     //Производим очистку
            {
                // Text placeholders keep exported rows free of null fields, including slots that
                // were never filled.
                _MeasParam[count].Time = "---";    //Не используем нулли, потому что при экспорте в файлы будут проблемы
                _MeasParam[count].Date = "---";
                _MeasParam[count].TypeGas = "---";
                count++;
            }
            _MeasQnt = 0;   //Количество равняется нулю
        }
        public TChargeParam ChargeParam_Get()  //Геттер параметров заряда
        {
            return ChargeParam;
        }
        public static TEnergyParam EnergyParam_Get()  //Геттер параметров энергопотребления
        {
            return EnergyParam;
        }
        //Получить выходной массив данных и проверка целостности
        public static TBuffOut BufferOut_Get()  
        {
            TBuffOut Out = new TBuffOut();    //Массив данных выхода
            Out.Data = new byte[SIZE_BUFF];
            // Taken once here, so every write case sends the values from MeasCmd_out.
            TMeasCmd SendCMD = MeasCmd_out;
            byte[] arr;
            Out.QntByte = 0;    //Количество байт равняется нулю
            cnt = 0;        //Счетчик
            qnt = 0;        //Считаем количество байт для подсчета контрольной суммы   
            switch (Num_Msg)   //Вид транзакции
            {
                case State_MsgOut.READ_NAME:
                    Out.Data[cnt] = (byte)ADR_DEVICE;   //Шлем адрес устройства
                    Out.Data[++cnt] = (byte)Mdb_Type_func.READ_HOLD;             //Номер функции
                    Out.Data[++cnt] = (byte)((int)Mdb_Reg_Device.NAME >> 8);     //Адрес переменной
                    Out.Data[++cnt] = (byte)((int)Mdb_Reg_Device.NAME & 0xff);   //Адрес переменной
                    Out.Data[++cnt] = (byte)((int)Mdb_Read_Qnt.NAME >> 8);       //Количество переменных
                    Out.Data[++cnt] = (byte)Mdb_Read_Qnt.NAME;                   //Количество переменных
                    // For the six-byte read requests qnt is 6, the CRC covers bytes 0..5, and
                    // QntByte ends at 8.
                    qnt = cnt+1;                     //Считаем сколько пришло
                    // The CRC must be computed only after all payload bytes are in place. Its low
                    // byte goes first, then the high byte.
                    Out.Data[++cnt] = (byte)GetCRC.CRC16(Out.Data, (ushort)(qnt)); //Crc код
                    Out.Data[++cnt] = (byte)(GetCRC.CRC16(Out.Data, (ushort)(qnt)) >> 8); //Crc код, старший
                    Out.QntByte = cnt+1;
                    break;
                case State_MsgOut.READ_VERS:
                    Out.Data[cnt] = (byte)ADR_DEVICE;   //Шлем адрес устройства
                    Out.Data[++cnt] = (byte)Mdb_Type_func.READ_HOLD;             //Номер функции
                    Out.Data[++cnt] = (byte)((int)Mdb_Reg_Device.VERS >> 8);     //Адрес переменной
                    Out.Data[++cnt] = (byte)((int)Mdb_Reg_Device.VERS & 0xff);   //Адрес переменной
                    Out.Data[++cnt] = (byte)((int)Mdb_Read_Qnt.VERS >> 8);       //Количество переменных
                    Out.Data[++cnt] = (byte)Mdb_Read_Qnt.VERS;                   //Количество переменных
                    qnt = cnt + 1;                     //Считаем сколько пришло
                    Out.Data[++cnt] = (byte)GetCRC.CRC16(Out.Data, (ushort)(qnt)); //Crc код
                    Out.Data[++cnt] = (byte)(GetCRC.CRC16(Out.Data, (ushort)(qnt)) >> 8); //Crc код, старший
                    Out.QntByte = cnt + 1;
                    break;
                case State_MsgOut.READ_MEAS:
                    Out.Data[cnt] = (byte)ADR_DEVICE;   //Шлем адрес устройства
                    Out.Data[++cnt] = (byte)Mdb_Type_func.READ_HOLD;             //Номер функции
                    Out.Data[++cnt] = (byte)((int)Mdb_Reg_Device.MEAS >> 8);     //Адрес переменной
                    Out.Data[++cnt] = (byte)((int)Mdb_Reg_Device.MEAS & 0xff);   //Адрес переменной
                    Out.Data[++cnt] = (byte)((int)Mdb_Read_Qnt.MEAS >> 8);       //Количество переменных
                    Out.Data[++cnt] = (byte)Mdb_Read_Qnt.MEAS;                   //Количество переменных
                    qnt = cnt + 1;                     //Считаем сколько пришло
                    Out.Data[++cnt] = (byte)GetCRC.CRC16(Out.Data, (ushort)(qnt)); //Crc код
                    Out.Data[++cnt] = (byte)(GetCRC.CRC16(Out.Data, (ushort)(qnt)) >> 8); //Crc код, старший
                    Out.QntByte = cnt + 1;
                    break;
                case State_MsgOut.READ_R:       //Чтение значений газа
                    Out.Data[cnt] = (byte)ADR_DEVICE;   //Шлем адрес устройства
                    Out.Data[++cnt] = (byte)Mdb_Type_func.READ_HOLD;             //Номер функции
                    Out.Data[++cnt] = (byte)((int)Mdb_Reg_Device.R >> 8);        //Адрес переменной
                    Out.Data[++cnt] = (byte)((int)Mdb_Reg_Device.R & 0xff);      //Адрес переменной 48
                    Out.Data[++cnt] = (byte)((int)Mdb_Read_Qnt.R >> 8);          //Количество переменных
                    Out.Data[++cnt] = (byte)Mdb_Read_Qnt.R;                      //Количество переменных - 48
                    qnt = cnt + 1;                     //Считаем сколько пришло
                    Out.Data[++cnt] = (byte)GetCRC.CRC16(Out.Data, (ushort)(qnt)); //Crc код
                    Out.Data[++cnt] = (byte)(GetCRC.CRC16(Out.Data, (ushort)(qnt)) >> 8); //Crc код, старший
                    Out.QntByte = cnt + 1;
                    break;
                case State_MsgOut.READ_R2:       //Чтение значений газа
                    Out.Data[cnt] = (byte)ADR_DEVICE;   //Шлем адрес устройства
                    Out.Data[++cnt] = (byte)Mdb_Type_func.READ_HOLD;             //Номер функции
                    Out.Data[++cnt] = (byte)((int)Mdb_Reg_Device.R2 >> 8);       //Адрес переменной
                    Out.Data[++cnt] = (byte)((int)Mdb_Reg_Device.R2 & 0xff);     //Адрес переменной - 86
                    Out.Data[++cnt] = (byte)((int)Mdb_Read_Qnt.R2 >> 8);         //Количество переменных
                    Out.Data[++cnt] = (byte)Mdb_Read_Qnt.R2;                     //Количество переменных - 48
                    qnt = cnt + 1;                     //Считаем сколько пришло
                    Out.Data[++cnt] = (byte)GetCRC.CRC16(Out.Data, (ushort)(qnt)); //Crc код
                    Out.Data[++cnt] = (byte)(GetCRC.CRC16(Out.Data, (ushort)(qnt)) >> 8); //Crc код, старший
                    Out.QntByte = cnt + 1;
                    break;
                case State_MsgOut.READ_TRG:    //Чтение аварии
                    Out.Data[cnt] = (byte)ADR_DEVICE;   //Шлем адрес устройства
                    Out.Data[++cnt] = (byte)Mdb_Type_func.READ_HOLD;             //Номер функции
                    Out.Data[++cnt] = (byte)((int)Mdb_Reg_Device.TRG >> 8);      //Адрес переменной
                    Out.Data[++cnt] = (byte)((int)Mdb_Reg_Device.TRG & 0xff);    //Адрес переменной
                    Out.Data[++cnt] = (byte)((int)Mdb_Read_Qnt.TRG >> 8);        //Количество переменных
                    Out.Data[++cnt] = (byte)Mdb_Read_Qnt.TRG;                    //Количество переменных
                    qnt = cnt + 1;                     //Считаем сколько пришло
                    Out.Data[++cnt] = (byte)GetCRC.CRC16(Out.Data, (ushort)(qnt)); //Crc код
                    Out.Data[++cnt] = (byte)(GetCRC.CRC16(Out.Data, (ushort)(qnt)) >> 8); //Crc код, старший
                    Out.QntByte = cnt + 1;
                    break;
                case State_MsgOut.READ_CMD:    //Чтение команды
                    Out.Data[cnt] = (byte)ADR_DEVICE;   //Шлем адрес устройства
                    Out.Data[++cnt] = (byte)Mdb_Type_func.READ_HOLD;             //Номер функции
                    Out.Data[++cnt] = (byte)((int)Mdb_Reg_Device.CMD >> 8);      //Адрес переменной
                    Out.Data[++cnt] = (byte)((int)Mdb_Reg_Device.CMD & 0xff);    //Адрес переменной
                    Out.Data[++cnt] = (byte)((int)Mdb_Read_Qnt.CMD >> 8);        //Количество переменных
                    Out.Data[++cnt] = (byte)Mdb_Read_Qnt.CMD;                    //Количество переменных
                    qnt = cnt + 1;                     //Считаем сколько пришло
                    Out.Data[++cnt] = (byte)GetCRC.CRC16(Out.Data, (ushort)(qnt)); //Crc код
                    Out.Data[++cnt] = (byte)(GetCRC.CRC16(Out.Data, (ushort)(qnt)) >> 8); //Crc код, старший
                    Out.QntByte = cnt + 1;
                    break;
                case State_MsgOut.WRITE_TRG:   //Запись аварии
                    Out.Data[cnt] = (byte)ADR_DEVICE;   //Шлем адрес устройства
                    Out.Data[++cnt] = (byte)Mdb_Type_func.WRITE_HOLD;            //Номер функции
                    Out.Data[++cnt] = (byte)((int)Mdb_Reg_Device.TRG >> 8);      //Адрес переменной
                    Out.Data[++cnt] = (byte)((int)Mdb_Reg_Device.TRG & 0xff);    //Адрес переменной
                    Out.Data[++cnt] = (byte)((int)Mdb_Write_Qnt.TRG >> 8);       //Количество переменных
                    Out.Data[++cnt] = (byte)Mdb_Write_Qnt.TRG;                   //Количество переменных
                    // 5 floats × 4 bytes = 20, which matches the 0x0A registers declared above.
                    // The full frame is 29 bytes.
                    Out.Data[++cnt] = 0x14;                //Количество переменных в байтах, 20
                    // BitConverter gives bytes in host order. On a little-endian host, taking
                    // [1],[0],[3],[2] sends each 16-bit half high byte first, with the low half of
                    // the float first.
                    arr = BitConverter.GetBytes(SendCMD.t);      //Получаем из float в byte[]
                    Out.Data[++cnt] = arr[1];                 //Заполняем переменную
                    Out.Data[++cnt] = arr[0];                 //Заполняем переменную
                    Out.Data[++cnt] = arr[3];                 //Заполняем переменную
                    Out.Data[++cnt] = arr[2];                 //Заполняем переменную
                    arr = BitConverter.GetBytes(SendCMD.Rx);     //Получаем из float в byte[]
                    Out.Data[++cnt] = arr[1];                 //Заполняем переменную
                    Out.Data[++cnt] = arr[0];                 //Заполняем переменную
                    Out.Data[++cnt] = arr[3];                 //Заполняем переменную
                    Out.Data[++cnt] = arr[2];                 //Заполняем переменную
                    arr = BitConverter.GetBytes(SendCMD.R0);     //Получаем из float в byte[]
                    Out.Data[++cnt] = arr[1];                 //Заполняем переменную
                    Out.Data[++cnt] = arr[0];                 //Заполняем переменную
                    Out.Data[++cnt] = arr[3];                 //Заполняем переменную
                    Out.Data[++cnt] = arr[2];                 //Заполняем переменную
                    arr = BitConverter.GetBytes(SendCMD.A);      //Получаем из float в byte[]
                    Out.Data[++cnt] = arr[1];                 //Заполняем переменную
                    Out.Data[++cnt] = arr[0];                 //Заполняем переменную
                    Out.Data[++cnt] = arr[3];                 //Заполняем переменную
                    Out.Data[++cnt] = arr[2];                 //Заполняем переменную
                    arr = BitConverter.GetBytes(SendCMD.B);      //Получаем из float в byte[]
                    Out.Data[++cnt] = arr[1];                 //Заполняем переменную
                    Out.Data[++cnt] = arr[0];                 //Заполняем переменную
                    Out.Data[++cnt] = arr[3];                 //Заполняем переменную
                    Out.Data[++cnt] = arr[2];                 //Заполняем переменную
                    qnt = cnt + 1;                     //Считаем сколько пришло
                    Out.Data[++cnt] = (byte)GetCRC.CRC16(Out.Data, (ushort)(qnt)); //Crc код
                    Out.Data[++cnt] = (byte)(GetCRC.CRC16(Out.Data, (ushort)(qnt)) >> 8); //Crc код, старший
                    Out.QntByte = cnt + 1;
                    break;
                case State_MsgOut.WRITE_PID:   //Запись PID
                    Out.Data[cnt] = (byte)ADR_DEVICE;   //Шлем адрес устройства
                    Out.Data[++cnt] = (byte)Mdb_Type_func.WRITE_HOLD;            //Номер функции
                    Out.Data[++cnt] = (byte)((int)Mdb_Reg_Device.PID >> 8);      //Адрес переменной
                    Out.Data[++cnt] = (byte)((int)Mdb_Reg_Device.PID & 0xff);    //Адрес переменной
                    Out.Data[++cnt] = (byte)((int)Mdb_Write_Qnt.PID >> 8);       //Количество переменных
                    Out.Data[++cnt] = (byte)Mdb_Write_Qnt.PID;                   //Количество переменных
                    // 2 floats × 4 bytes = 8, which matches 0x04 registers. The full frame is 17
                    // bytes.
                    Out.Data[++cnt] = 0x08;                //Количество переменных в байтах, 8
                    arr = BitConverter.GetBytes(SendCMD.Kp);     //Получаем из float в byte[]
                    Out.Data[++cnt] = arr[1];                 //Заполняем переменную
                    Out.Data[++cnt] = arr[0];                 //Заполняем переменную
                    Out.Data[++cnt] = arr[3];                 //Заполняем переменную
                    Out.Data[++cnt] = arr[2];                 //Заполняем переменную
                    arr = BitConverter.GetBytes(SendCMD.Ki);     //Получаем из float в byte[]
                    Out.Data[++cnt] = arr[1];                 //Заполняем переменную
                    Out.Data[++cnt] = arr[0];                 //Заполняем переменную
                    Out.Data[++cnt] = arr[3];                 //Заполняем переменную
                    Out.Data[++cnt] = arr[2];                 //Заполняем переменную
                    qnt = cnt + 1;                     //Считаем сколько пришло
                    Out.Data[++cnt] = (byte)GetCRC.CRC16(Out.Data, (ushort)(qnt)); //Crc код
                    Out.Data[++cnt] = (byte)(GetCRC.CRC16(Out.Data, (ushort)(qnt)) >> 8); //Crc код, старший
                    Out.QntByte = cnt + 1;
                    break;
                case State_MsgOut.WRITE_CMD:   //Запись CMD
                    Out.Data[cnt] = (byte)ADR_DEVICE;   //Шлем адрес устройства
                    Out.Data[++cnt] = (byte)Mdb_Type_func.WRITE_HOLD;            //Номер функции
                    Out.Data[++cnt] = (byte)((int)Mdb_Reg_Device.CMD >> 8);      //Адрес переменной
                    Out.Data[++cnt] = (byte)((int)Mdb_Reg_Device.CMD & 0xff);    //Адрес переменной
                    Out.Data[++cnt] = 0x00;                //Количество переменных
                    Out.Data[++cnt] = 0x02;                //Количество переменных
                    Out.Data[++cnt] = 0x04;                //Количество переменных в байтах, 4
                    // Each one-byte value fills the low (second) byte of its register, where
                    // READ_CMD reads it, and the first byte is zero. The full frame is 13 bytes.
                    Out.Data[++cnt] = 0x00;                   //Заполняем переменную
                    Out.Data[++cnt] = SendCMD.cmd;            //Заполняем переменную
                    Out.Data[++cnt] = 0x00;                   //Заполняем переменную
                    Out.Data[++cnt] = SendCMD.prepare;        //Заполняем переменную
                    qnt = cnt + 1;                     //Считаем сколько пришло
                    Out.Data[++cnt] = (byte)GetCRC.CRC16(Out.Data, (ushort)(qnt)); //Crc код
                    Out.Data[++cnt] = (byte)(GetCRC.CRC16(Out.Data, (ushort)(qnt)) >> 8); //Crc код, старший
                    Out.QntByte = cnt + 1;
                    break;
                case State_MsgOut.WRITE_MSK:   //Запись Маски
                    Out.Data[cnt] = (byte)ADR_DEVICE;   //Шлем адрес устройства
                    Out.Data[++cnt] = (byte)Mdb_Type_func.WRITE_HOLD;            //Номер функции
                    Out.Data[++cnt] = (byte)((int)Mdb_Reg_Device.MSK >> 8);      //Адрес переменной
                    Out.Data[++cnt] = (byte)((int)Mdb_Reg_Device.MSK & 0xff);    //Адрес переменной
                    Out.Data[++cnt] = (byte)((int)Mdb_Write_Qnt.MSK >> 8);       //Количество переменных
                    Out.Data[++cnt] = (byte)Mdb_Write_Qnt.MSK;                   //Количество переменных
                    Out.Data[++cnt] = 0x06;                //Количество переменных в байтах, 6
                    // Each 16-bit mask is written high byte first, as READ_TRG reads it. The data
                    // is 6 bytes for 3 registers, and the full frame is 15 bytes.
                    Out.Data[++cnt] = (byte)(SendCMD.msk1 >> 8);           //Заполняем переменную
                    Out.Data[++cnt] = (byte)(SendCMD.msk1 & 0xff);         //Заполняем переменную
                    Out.Data[++cnt] = (byte)(SendCMD.msk2 >> 8);           //Заполняем переменную
                    Out.Data[++cnt] = (byte)(SendCMD.msk2 & 0xff);         //Заполняем переменную
                    Out.Data[++cnt] = (byte)(SendCMD.msk3 >> 8);           //Заполняем переменную
                    Out.Data[++cnt] = (byte)(SendCMD.msk3 & 0xff);         //Заполняем переменную
                    qnt = cnt + 1;                     //Считаем сколько пришло
                    Out.Data[++cnt] = (byte)GetCRC.CRC16(Out.Data, (ushort)(qnt)); //Crc код
                    Out.Data[++cnt] = (byte)(GetCRC.CRC16(Out.Data, (ushort)(qnt)) >> 8); //Crc код, старший
                    Out.QntByte = cnt + 1;
                    break;

            }
            return Out;
        }

//Входной массив распарсили
        public static void BufferIn_Set(byte[] DataIn, int QntByte)   
        {
            if (QntByte != 0)   //Если входящее сообщение не нулевое
            {
                // A CRC16 run over a frame that includes its own CRC gives 0 when the frame is
                // intact. QntByte must therefore be the full received length, CRC included.
                if ((GetCRC.CRC16(DataIn, (ushort)(QntByte)) == 0)&&(DataIn[0] == (byte)ADR_DEVICE)) //Если ошибок CRC нет/Адрес совпадает
                {
                    PortAnswer = true;    //Флаг правильного ответа
                    switch (Num_Msg)      //Вид транзакции
                    {
                        case State_MsgOut.READ_R:     //Чтение  параметров газов ч.1
                            // If the function byte is not 0x03 (for example a device error reply),
                            // nothing is parsed and Num_Msg stays the same, so the request
                            // repeats.
                            if (DataIn[1] == (byte)Mdb_Type_func.READ_HOLD)    //Если все в порядке
                            {
                                byte[] ArrayToValue = new byte[4];   //Массив данных для float
                                // Starts at 2 and is pre-incremented, so the first data byte read
                                // is DataIn[3], after the address, function and byte count.
                                byte cnt = 2;      //Счетчик входящего потока
                                // Stamped with the PC clock at the time the first resistance block
                                // arrives. The fixed format keeps it independent of the culture.
                                CurParam.Date = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"); //Текущее время компьютера
                                CurParam.TypeGas = GeneralParam.TypeGas;
                                // These copy what the preceding READ_MEAS parsed. READ_MEAS must
                                // run before READ_R, or the record carries the previous
                                // measurement's values.
                                CurParam.Time = _Meas.Time;
                                CurParam.Chip_T1 = _Meas.Chip_T1;
                                CurParam.Chip_T2 = _Meas.Chip_T2;
                                CurParam.Chip_Rh1 = _Meas.Chip_Rh1;
                                CurParam.Chip_Rh2 = _Meas.Chip_Rh2;
                                CurParam.Chip_Ufan = _Meas.Chip_Ufan;
                                CurParam.Chip_Uref = _Meas.Chip_Uref;
                                // Only the byte copy is inside the loop. The conversion and
                                // assignment run once, after 4 bytes are gathered.
                                for (int i = 0; i < 4; i++)  //Первые 4 байта - сопротивления 1 группы
                                    ArrayToValue[i] = DataIn[++cnt];
                                // Bytes are converted in the order received, without the word
                                // swap used on the write side, so the result follows the host
                                // byte order of BitConverter.
                                CurParam.Chip_R1 = System.BitConverter.ToSingle(ArrayToValue, 0);    //Заполнили данные
                                for (int i = 0; i < 4; i++)  //Первые 4 байта - сопротивления 1 группы
                                    ArrayToValue[i] = DataIn[++cnt];
                                CurParam.Chip_R2 = System.BitConverter.ToSingle(ArrayToValue, 0);    //Заполнили данные
                                for (int i = 0; i < 4; i++)  //Первые 4 байта - сопротивления 1 группы
                                    ArrayToValue[i] = DataIn[++cnt];
                                CurParam.Chip_R3 = System.BitConverter.ToSingle(ArrayToValue, 0);    //Заполнили данные
                                for (int i = 0; i < 4; i++)  //Первые 4 байта - сопротивления 1 группы
                                    ArrayToValue[i] = DataIn[++cnt];
                                CurParam.Chip_R4 = System.BitConverter.ToSingle(ArrayToValue, 0);    //Заполнили данные
                                for (int i = 0; i < 4; i++)  //Первые 4 байта - сопротивления 1 группы
                                    ArrayToValue[i] = DataIn[++cnt];
                                CurParam.Chip_R5 = System.BitConverter.ToSingle(ArrayToValue, 0);    //Заполнили данные
                                for (int i = 0; i < 4; i++)  //Первые 4 байта - сопротивления 1 группы
                                    ArrayToValue[i] = DataIn[++cnt];
                                CurParam.Chip_R6 = System.BitConverter.ToSingle(ArrayToValue, 0);    //Заполнили данные
                                for (int i = 0; i < 4; i++)  //Первые 4 байта - сопротивления 1 группы
                                    ArrayToValue[i] = DataIn[++cnt];
                                CurParam.Chip_R7 = System.BitConverter.ToSingle(ArrayToValue, 0);    //Заполнили данные
                                for (int i = 0; i < 4; i++)  //Первые 4 байта - сопротивления 1 группы
                                    ArrayToValue[i] = DataIn[++cnt];
                                CurParam.Chip_R8 = System.BitConverter.ToSingle(ArrayToValue, 0);    //Заполнили данные
                                for (int i = 0; i < 4; i++)  //Первые 4 байта - сопротивления 1 группы
                                    ArrayToValue[i] = DataIn[++cnt];
                                CurParam.Chip_R9 = System.BitConverter.ToSingle(ArrayToValue, 0);    //Заполнили данные
                                for (int i = 0; i < 4; i++)  //Первые 4 байта - сопротивления 1 группы
                                    ArrayToValue[i] = DataIn[++cnt];
                                CurParam.Chip_R10 = System.BitConverter.ToSingle(ArrayToValue, 0);    //Заполнили данные
                                for (int i = 0; i < 4; i++)  //Первые 4 байта - сопротивления 1 группы
                                    ArrayToValue[i] = DataIn[++cnt];
                                CurParam.Chip_R11 = System.BitConverter.ToSingle(ArrayToValue, 0);    //Заполнили данные
                                for (int i = 0; i < 4; i++)  //Первые 4 байта - сопротивления 1 группы
                                    ArrayToValue[i] = DataIn[++cnt];
                                CurParam.Chip_R12 = System.BitConverter.ToSingle(ArrayToValue, 0);    //Заполнили данные
                                for (int i = 0; i < 4; i++)  //Первые 4 байта - сопротивления 1 группы
                                    ArrayToValue[i] = DataIn[++cnt];
                                CurParam.Chip_R13 = System.BitConverter.ToSingle(ArrayToValue, 0);    //Заполнили данные
                                for (int i = 0; i < 4; i++)  //Первые 4 байта - сопротивления 1 группы
                                    ArrayToValue[i] = DataIn[++cnt];
                                CurParam.Chip_R14 = System.BitConverter.ToSingle(ArrayToValue, 0);    //Заполнили данные
                                for (int i = 0; i < 4; i++)  //Первые 4 байта - сопротивления 1 группы
                                    ArrayToValue[i] = DataIn[++cnt];
                                CurParam.Chip_R15 = System.BitConverter.ToSingle(ArrayToValue, 0);    //Заполнили данные
                                for (int i = 0; i < 4; i++)  //Первые 4 байта - сопротивления 1 группы
                                    ArrayToValue[i] = DataIn[++cnt];
                                CurParam.Chip_R16 = System.BitConverter.ToSingle(ArrayToValue, 0);    //Заполнили данные
                                for (int i = 0; i < 4; i++)  //Первые 4 байта - сопротивления 1 группы
                                    ArrayToValue[i] = DataIn[++cnt];
                                CurParam.Chip_R17 = System.BitConverter.ToSingle(ArrayToValue, 0);    //Заполнили данные
                                for (int i = 0; i < 4; i++)  //Первые 4 байта - сопротивления 1 группы
                                    ArrayToValue[i] = DataIn[++cnt];
                                CurParam.Chip_R18 = System.BitConverter.ToSingle(ArrayToValue, 0);    //Заполнили данные
                                for (int i = 0; i < 4; i++)  //Первые 4 байта - сопротивления 1 группы
                                    ArrayToValue[i] = DataIn[++cnt];
                                CurParam.Chip_R19 = System.BitConverter.ToSingle(ArrayToValue, 0);    //Заполнили данные

                                // The second block continues with channel R20, so READ_R2 has to
                                // follow directly.
                                Num_Msg = State_MsgOut.READ_R2;
                            }
                            break;
                        case State_MsgOut.READ_R2:     //Чтение  параметров газов ч.2
                            if (DataIn[1] == (byte)Mdb_Type_func.READ_HOLD)    //Если все в порядке
                            {
                                Num_Msg = State_MsgOut.READ_MEAS;
                                byte[] ArrayToValue = new byte[4];   //Массив данных для float
                                // The second reply's data also starts at DataIn[3], and its first
                                // float is R20.
                                byte cnt = 2;      //Счетчик входящего потока
                                for (int i = 0; i < 4; i++)  //Первые 4 байта - сопротивления 1 группы
                                    ArrayToValue[i] = DataIn[++cnt];
                                CurParam.Chip_R20 = System.BitConverter.ToSingle(ArrayToValue, 0);    //Заполнили данные
                                for (int i = 0; i < 4; i++)  //Первые 4 байта - сопротивления 1 группы
                                    ArrayToValue[i] = DataIn[++cnt];
                                CurParam.Chip_R21 = System.BitConverter.ToSingle(ArrayToValue, 0);    //Заполнили данные
                                for (int i = 0; i < 4; i++)  //Первые 4 байта - сопротивления 1 группы
                                    ArrayToValue[i] = DataIn[++cnt];
                                CurParam.Chip_R22 = System.BitConverter.ToSingle(ArrayToValue, 0);    //Заполнили данные
                                for (int i = 0; i < 4; i++)  //Первые 4 байта - сопротивления 1 группы
                                    ArrayToValue[i] = DataIn[++cnt];
                                CurParam.Chip_R23 = System.BitConverter.ToSingle(ArrayToValue, 0);    //Заполнили данные
                                for (int i = 0; i < 4; i++)  //Первые 4 байта - сопротивления 1 группы
                                    ArrayToValue[i] = DataIn[++cnt];
                                CurParam.Chip_R24 = System.BitConverter.ToSingle(ArrayToValue, 0);    //Заполнили данные
                                for (int i = 0; i < 4; i++)  //Первые 4 байта - сопротивления 1 группы
                                    ArrayToValue[i] = DataIn[++cnt];
                                CurParam.Chip_R25 = System.BitConverter.ToSingle(ArrayToValue, 0);    //Заполнили данные
                                for (int i = 0; i < 4; i++)  //Первые 4 байта - сопротивления 1 группы
                                    ArrayToValue[i] = DataIn[++cnt];
                                CurParam.Chip_R26 = System.BitConverter.ToSingle(ArrayToValue, 0);    //Заполнили данные
                                for (int i = 0; i < 4; i++)  //Первые 4 байта - сопротивления 1 группы
                                    ArrayToValue[i] = DataIn[++cnt];
                                CurParam.Chip_R27 = System.BitConverter.ToSingle(ArrayToValue, 0);    //Заполнили данные
                                for (int i = 0; i < 4; i++)  //Первые 4 байта - сопротивления 1 группы
                                    ArrayToValue[i] = DataIn[++cnt];
                                CurParam.Chip_R28 = System.BitConverter.ToSingle(ArrayToValue, 0);    //Заполнили данные
                                for (int i = 0; i < 4; i++)  //Первые 4 байта - сопротивления 1 группы
                                    ArrayToValue[i] = DataIn[++cnt];
                                CurParam.Chip_R29 = System.BitConverter.ToSingle(ArrayToValue, 0);    //Заполнили данные
                                for (int i = 0; i < 4; i++)  //Первые 4 байта - сопротивления 1 группы
                                    ArrayToValue[i] = DataIn[++cnt];
                                CurParam.Chip_R30 = System.BitConverter.ToSingle(ArrayToValue, 0);    //Заполнили данные
                                for (int i = 0; i < 4; i++)  //Первые 4 байта - сопротивления 1 группы
                                    ArrayToValue[i] = DataIn[++cnt];
                                CurParam.Chip_R31 = System.BitConverter.ToSingle(ArrayToValue, 0);    //Заполнили данные
                                for (int i = 0; i < 4; i++)  //Первые 4 байта - сопротивления 1 группы
                                    ArrayToValue[i] = DataIn[++cnt];
                                CurParam.Chip_R32 = System.BitConverter.ToSingle(ArrayToValue, 0);    //Заполнили данные
                                for (int i = 0; i < 4; i++)  //Первые 4 байта - сопротивления 1 группы
                                    ArrayToValue[i] = DataIn[++cnt];
                                CurParam.Chip_R33 = System.BitConverter.ToSingle(ArrayToValue, 0);    //Заполнили данные
                                for (int i = 0; i < 4; i++)  //Первые 4 байта - сопротивления 1 группы
                                    ArrayToValue[i] = DataIn[++cnt];
                                CurParam.Chip_R34 = System.BitConverter.ToSingle(ArrayToValue, 0);    //Заполнили данные
                                for (int i = 0; i < 4; i++)  //Первые 4 байта - сопротивления 1 группы
                                    ArrayToValue[i] = DataIn[++cnt];
                                CurParam.Chip_R35 = System.BitConverter.ToSingle(ArrayToValue, 0);    //Заполнили данные
                                for (int i = 0; i < 4; i++)  //Первые 4 байта - сопротивления 1 группы
                                    ArrayToValue[i] = DataIn[++cnt];
                                CurParam.Chip_R36 = System.BitConverter.ToSingle(ArrayToValue, 0);    //Заполнили данные
                                for (int i = 0; i < 4; i++)  //Первые 4 байта - сопротивления 1 группы
                                    ArrayToValue[i] = DataIn[++cnt];
                                CurParam.Chip_R37 = System.BitConverter.ToSingle(ArrayToValue, 0);    //Заполнили данные
                                for (int i = 0; i < 4; i++)  //Первые 4 байта - сопротивления 1 группы
                                    ArrayToValue[i] = DataIn[++cnt];
                                CurParam.Chip_R38 = System.BitConverter.ToSingle(ArrayToValue, 0);    //Заполнили данные
                                // The record is stored only after both blocks parse. A READ_R2
                                // reply that fails leaves it unstored, and READ_R2 is requested
                                // again.
                                MeasParam_Add(CurParam);
                                Num_Msg = State_MsgOut.READ_MEAS;
                            }
                            break;
                        case State_MsgOut.READ_MEAS:     //Чтение  информации о измерении
                            if(DataIn[1] == (byte)Mdb_Type_func.READ_HOLD)    //Если все в порядке
                            {
                                double value = 0;   //Получение значения double
                                // The measurement number is in bytes 3–4, high byte first. A new,
                                // nonzero number triggers one resistance fetch. A repeated number
                                // or 0 sends the cycle to the alarm and command reads instead.
                                if ((Num_Meas != (DataIn[3] << 8 | DataIn[4]))&&(0 != (DataIn[3] << 8 | DataIn[4])))  //Если измерение не то/0
                                {
                                    Num_Meas = DataIn[3] << 8 | DataIn[4];
                                    Num_Msg = State_MsgOut.READ_R;
                                }
                                else Num_Msg = State_MsgOut.READ_TRG;
                                // Unsigned hundredths, shown with two decimals. For example,
                                // 0x04D2 = 1234 gives "12.34". The decimal separator follows the
                                // current culture.
                                value = (double)((DataIn[5] << 8 | DataIn[6]))/100;
                                _Meas.Time = String.Format("{0:0.00}", value);    //Время
                                // Cast to short so negative temperatures survive. For example,
                                // 0xFF38 gives -200 and then "-2.0". 0xFFFF gives -1, which equals
                                // VAL_ALARM.
                                short tmp = (short)(DataIn[7] << 8 | DataIn[8]);
                                if(tmp != VAL_ALARM) //Если датчик подключен
                                {
                                    value = (double)tmp / 100;
                                    _Meas.Chip_T1 = String.Format("{0:0.0}", value);    //Температура 1
                                }
                                else _Meas.Chip_T1 = "---";  //Если датчик не подключен
                                tmp = (short)(DataIn[9] << 8 | DataIn[10]);
                                if (tmp != VAL_ALARM) //Если датчик подключен
                                {
                                    value = (double)tmp / 100;
                                    _Meas.Chip_T2 = String.Format("{0:0.0}", value);    //Температура 2
                                }
                                else _Meas.Chip_T2 = "---";  //Если датчик не подключен
                                tmp = (short)(DataIn[11] << 8 | DataIn[12]);
                                if (tmp != VAL_ALARM) //Если датчик подключен
                                {
                                    value = (double)tmp / 100;
                                    _Meas.Chip_Rh1 = String.Format("{0:0.00}", value);    //Влажность 1
                                }
                                else _Meas.Chip_Rh1 = "---";  //Если датчик не подключен
                                tmp = (short)(DataIn[13] << 8 | DataIn[14]);
                                if (tmp != VAL_ALARM) //Если датчик подключен
                                {
                                    value = (double)tmp / 100;
                                    _Meas.Chip_Rh2 = String.Format("{0:0.00}", value);    //Влажность 2
                                }
                                else _Meas.Chip_Rh2 = "---";  //Если датчик не подключен
                                // Unsigned thousandths. For example, 3300 gives "3.300".
                                value = (double)(DataIn[15] << 8 | DataIn[16]) / 1000;
                                _Meas.Chip_Uref = String.Format("{0:0.000}", value);    //Опорное напряжение
                                // Stored only as the raw count. This method does not use it to
                                // limit how many R channels are parsed.
                                _Meas.NumChannel = (short)(DataIn[17] << 8 | DataIn[18]);  //Количество каналов
                            }
                            break;
                        case State_MsgOut.READ_NAME:     //Название изделия
                            if (DataIn[1] == (byte)Mdb_Type_func.READ_HOLD)    //Если все в порядке
                            {
                                // The parameters are read, changed and written back to
                                // GeneralParam as a whole. Setting fields on the property directly
                                // would not follow this pattern.
                                TGeneralParam tmp = GeneralParam;
                                // Text from fixed byte offsets in the reply, decoded with the
                                // system ANSI code page. The later fields take sub-ranges of the
                                // same 20 bytes that make up the name.
                                tmp.BoardName = Encoding.Default.GetString(DataIn,3,20);     //Наименование устройства
                                tmp.BoardUref = Encoding.Default.GetString(DataIn, 9, 3);    //Максимальное напряжение изделия
                                tmp.BoardChannel = Encoding.Default.GetString(DataIn, 6, 2); //Количество каналов
                                tmp.BoardRange = Encoding.Default.GetString(DataIn, 13, 4)+ "..." 
                                    + Encoding.Default.GetString(DataIn, 18, 4);             //Диапазон напряжений
                                GeneralParam = tmp;
                                Num_Msg = State_MsgOut.READ_VERS;    //Следующее сообщение
                            }
                            break;
                        case State_MsgOut.READ_VERS:     //Версия изделия
                            if (DataIn[1] == (byte)Mdb_Type_func.READ_HOLD)       //Если все в порядке
                            {
                                TGeneralParam tmp = GeneralParam;
                                // Assembled from bytes 3–4, 5–6 and 7–10, joined with "-". The
                                // serial number comes from the following 8 bytes.
                                tmp.BoardVers = Encoding.Default.GetString(DataIn, 3, 2)+"-" 
                                    + Encoding.Default.GetString(DataIn, 5, 2) + "-" + Encoding.Default.GetString(DataIn, 7, 4);     //Версия устройства
                                tmp.BoardSerial = Encoding.Default.GetString(DataIn, 11, 8);  //Серийный номер
                                GeneralParam = tmp;
                                Num_Msg = State_MsgOut.READ_MEAS;    //Следующее сообщение
                            }
                            break;
                        case State_MsgOut.READ_TRG:     //Чтение данных с аварии
                            // 0x22 = 34 data bytes: 7 floats (28) plus 3 masks (6). A reply of any
                            // other length is ignored.
                            if ((DataIn[1] == (byte)Mdb_Type_func.READ_HOLD)&&(DataIn[2] == 0x22)) //Если все в порядке
                            {
                                TMeasCmd tmp = MeasCmd_in;
                                byte cnt = 2;      //Счетчик входящего потока
                                byte[] ArrayToValue = new byte[4];   //Массив данных для float
                                // The floats come as WRITE_TRG and WRITE_PID send them, the two
                                // bytes of each 16-bit half swapped, so i ^ 1 puts them back.
                                for (int i = 0; i < 4; i++)  //Первые 4 байта - переменная Т
                                    ArrayToValue[i ^ 1] = DataIn[++cnt];
                                tmp.t = System.BitConverter.ToSingle(ArrayToValue, 0);    //Заполнили данные
                                for (int i = 0; i < 4; i++)  //Первые 4 байта - переменная Rx
                                    ArrayToValue[i ^ 1] = DataIn[++cnt];
                                tmp.Rx = System.BitConverter.ToSingle(ArrayToValue, 0);    //Заполнили данные
                                for (int i = 0; i < 4; i++)  //Первые 4 байта - переменная R0
                                    ArrayToValue[i ^ 1] = DataIn[++cnt];
                                tmp.R0 = System.BitConverter.ToSingle(ArrayToValue, 0);    //Заполнили данные
                                for (int i = 0; i < 4; i++)  //Первые 4 байта - переменная A
                                    ArrayToValue[i ^ 1] = DataIn[++cnt];
                                tmp.A = System.BitConverter.ToSingle(ArrayToValue, 0);    //Заполнили данные
                                
                                for (int i = 0; i < 4; i++)  //Первые 4 байта - переменная B
                                    ArrayToValue[i ^ 1] = DataIn[++cnt];
                                tmp.B = System.BitConverter.ToSingle(ArrayToValue, 0);    //Заполнили данные
                                for (int i = 0; i < 4; i++)  //Первые 4 байта - переменная Kp
                                    ArrayToValue[i ^ 1] = DataIn[++cnt];
                                tmp.Kp = System.BitConverter.ToSingle(ArrayToValue, 0);    //Заполнили данные
                                for (int i = 0; i < 4; i++)  //Первые 4 байта - переменная Ki
                                    ArrayToValue[i ^ 1] = DataIn[++cnt];
                                tmp.Ki = System.BitConverter.ToSingle(ArrayToValue, 0);    //Заполнили данные

                                // Each mask is read high byte first.
                                int value = DataIn[++cnt] << 8;
                                tmp.msk1 = (UInt16)(value | DataIn[++cnt]);
                                value = DataIn[++cnt] << 8;
                                tmp.msk2 = (UInt16)(value | DataIn[++cnt]);
                                value = DataIn[++cnt] << 8;
                                tmp.msk3 = (UInt16)(value | DataIn[++cnt]);
                                MeasCmd_in = tmp;
                            }
                            // Moves on even if the reply did not validate, so a bad alarm reply
                            // cannot stall the polling cycle.
                            Num_Msg = State_MsgOut.READ_CMD;
                            break;
                        case State_MsgOut.READ_CMD:     //Чтение данных с команд
                            // Expects 4 data bytes, or two registers. Only the second byte of each
                            // register is kept.
                            if ((DataIn[1] == (byte)Mdb_Type_func.READ_HOLD) && (DataIn[2] == 0x04)) //Если все в порядке
                            {
                                TMeasCmd tmp = MeasCmd_in;
                                tmp.cmd = DataIn[4];
                                tmp.prepare = DataIn[6];
                                MeasCmd_in = tmp;
                            }
                            // As with READ_TRG, the cycle continues whether or not the reply was
                            // accepted.
                            Num_Msg = State_MsgOut.READ_MEAS;
                            break;
                        case State_MsgOut.WRITE_CMD:     //Записали данные
                            // After any write, the matching read runs next, so MeasCmd_in shows
                            // what the device actually holds. PID and mask writes go back through
                            // READ_TRG, because that read also returns Kp, Ki and the masks.
                            Num_Msg = State_MsgOut.READ_CMD;
                            break;
                        case State_MsgOut.WRITE_TRG:     //Записали данные
                            Num_Msg = State_MsgOut.READ_TRG;
                            break;
                        case State_MsgOut.WRITE_PID:     //Записали данные
                            Num_Msg = State_MsgOut.READ_TRG;
                            break;
                        case State_MsgOut.WRITE_MSK:     //Записали данные
                            Num_Msg = State_MsgOut.READ_TRG;
                            break;
                    }
                }
            }
        }
    }
}
