namespace BatteryARM
{
    /// <summary>
    /// Modbus CRC-16 of the board's frames: start 0xFFFF, reflected polynomial 0xA001. A frame
    /// that carries its own CRC, low byte first, gives 0 over its whole length.
    /// </summary>
    class CRC
    {
        private const ushort CRC_START = 0xFFFF;     //Начальное значение
        private const ushort CRC_POLY = 0xA001;      //Полином (обратный 0x8005)
        public ushort CRC16(byte[] data, ushort length)     //Контрольная сумма первых length байт
        {
            ushort crc = CRC_START;
            for (int i = 0; i < length; i++)
            {
                crc ^= data[i];
                for (int bit = 0; bit < 8; bit++)
                {
                    if ((crc & 0x0001) != 0) crc = (ushort)((crc >> 1) ^ CRC_POLY);
                    else crc = (ushort)(crc >> 1);
                }
            }
            return crc;
        }
    }
}
