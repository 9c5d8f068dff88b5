namespace BatteryARM
{
    /// <summary>
    /// Running log text for the UI. The fields are static, so every instance shares one log.
    /// </summary>
    class GeneralData
    {
        private static string _Message;
        private static int CountQntMsg = 0;
        private const int MAX_QNT_MSG = 50;     //Максимальное количество сообщений в списке
        public string Message_Get()        //Получить текущее главное сообщение
        {
            return _Message;
        }
        public void Message_Set(string value)        //Установить текущее главное сообщение
        {
            _Message = value;
        }
        public void Message_Add(string value)     //Добавить текущее состояние программы в сообщения
        {
            // The 51st call clears the log, which then restarts holding that call's message.
            if ((++CountQntMsg) > MAX_QNT_MSG)     //Считаем кол-во сообщения и проверяем границы
            {
                _Message = "";
                CountQntMsg = 1;
            }
            _Message += (value+"\n");
        }
        public void Message_Clear()     //Очистить сообщения
        {
            _Message = "";
            CountQntMsg = 0;
        }
    }
}
