/*
 * Integer-backed enums name command codes, register numbers, register counts, request states and
 * measurement ranges, beside a struct that pairs a byte count with a byte array.
 */
using System.IO.Ports;


namespace BatteryARM{
internal enum MenuLanguage: int
{
	RU = 1,
	GE = 2,
	ENG = 3
}

	internal enum Mdb_Type_func : int
	{
		READ_HOLD = 3,
		WRITE_HOLD = 16,
		WRITE_HOLD_MULTI = 15
	};

	internal enum Mdb_Reg_Device : int
	{
		NAME = 256,
		VERS = 512,
		MEAS = 1,
		R = 48,
		R2 = 86,
		CMD = 768,
		TRG = 770,
		PID = 780,
		MSK = 784
	};

	internal enum Mdb_Read_Qnt : int
	{
		NAME = 10,
		VERS = 8,
		MEAS = 8,
		R = 48,
		R2 = 48,
		CMD = 2,
		TRG = 17
	};

	/// <summary>
	/// Entries exist only for TRG, PID and MSK, while Mdb_Read_Qnt has none for PID or MSK.
	/// </summary>
	internal enum Mdb_Write_Qnt : int
	{
		TRG = 10,
		PID = 4,
		MSK = 3
	};

	internal struct TBuffOut
	{
		public int QntByte;
		public byte[] Data;
	};



	internal enum State_BitMask
	{
		MSK_0x00 = 0,
		MSK_0x01 = 1,
		MSK_0x02 = 2
	};

	internal enum State_MsgOut
	{
		READ_NAME = 1,
		READ_VERS = 2,
		READ_MEAS = 3,
		READ_R = 4,
		READ_R2 = 5,
		READ_TRG = 6,
		WRITE_TRG = 7,
		READ_CMD = 8,
		WRITE_CMD = 9,
		WRITE_PID = 10,
		WRITE_MSK = 11
	};

	/// <summary>
	/// Values start at 1, so default(Range_Meas) is 0, which matches no member.
	/// </summary>
	internal enum Range_Meas
	{
		Rop_1k    = 1,
		Rop_10k   = 2,
		Rop_100k  = 3,
		Rop_1M    = 4,
		Rop_10M   = 5,
		Rop_50M   = 6
	};




}
