/*
 * Plain value types with public fields and no behaviour hold one outgoing command and two forms of
 * a measurement record. TMeasCmd carries a command byte, a prepare byte, seven float settings and
 * three 16-bit masks. TMeas keeps its readings as text plus one range byte per channel. TMeasParam
 * keeps the same text readings with a date, a gas type and one double per channel. Being structs,
 * they are copied by value, and a default instance has null strings and zero numbers.
 */
using System;


namespace BatteryARM {
	public struct TMeasCmd
	{
		public byte cmd;
		public byte prepare;

		public float Rx, R0;
		public float A, B, t;
		public float Kp, Ki;

		public ushort msk1;
		public ushort msk2;
		public ushort msk3;
	}
	public struct TMeas 
	{
		public string Time;

		public string Chip_Uref;
		public string Chip_Ufan;
		public string Chip_T1;
		public string Chip_T2;
		public string Chip_Rh1;
		public string Chip_Rh2;

		/// <summary>
		/// Signed 16-bit value stored beside the 38 fixed range bytes, which exist whatever number
		/// it holds.
		/// </summary>
		public Int16 NumChannel;

		public byte Chip_Range1;
		public byte Chip_Range2;
		public byte Chip_Range3;
		public byte Chip_Range4;
		public byte Chip_Range5;
		public byte Chip_Range6;
		public byte Chip_Range7;
		public byte Chip_Range8;
		public byte Chip_Range9;
		public byte Chip_Range10;
		public byte Chip_Range11;
		public byte Chip_Range12;
		public byte Chip_Range13;
		public byte Chip_Range14;
		public byte Chip_Range15;
		public byte Chip_Range16;
		public byte Chip_Range17;
		public byte Chip_Range18;
		public byte Chip_Range19;
		public byte Chip_Range20;
		public byte Chip_Range21;
		public byte Chip_Range22;
		public byte Chip_Range23;
		public byte Chip_Range24;
		public byte Chip_Range25;
		public byte Chip_Range26;
		public byte Chip_Range27;
		public byte Chip_Range28;
		public byte Chip_Range29;
		public byte Chip_Range30;
		public byte Chip_Range31;
		public byte Chip_Range32;
		public byte Chip_Range33;
		public byte Chip_Range34;
		public byte Chip_Range35;
		public byte Chip_Range36;
		public byte Chip_Range37;
		public byte Chip_Range38;

	}
	public struct TMeasParam
	{
		public string Time;
		public string Date;

		public string TypeGas;

		public string Chip_Uref; 
		public string Chip_Ufan; 
		public string Chip_T1;
		public string Chip_T2;
		public string Chip_Rh1;
		public string Chip_Rh2;

		/// <summary>
		/// Thirty-eight doubles declared in one statement, Chip_R1 to Chip_R38, the same count as
		/// the Chip_Range bytes in TMeas.
		/// </summary>
		public double Chip_R1, Chip_R2, Chip_R3, Chip_R4, Chip_R5, Chip_R6, Chip_R7, Chip_R8,
		Chip_R9, Chip_R10, Chip_R11, Chip_R12, Chip_R13, Chip_R14, Chip_R15, Chip_R16,
		Chip_R17, Chip_R18, Chip_R19, Chip_R20, Chip_R21, Chip_R22, Chip_R23, Chip_R24, 
		Chip_R25, Chip_R26, Chip_R27, Chip_R28, Chip_R29, Chip_R30, Chip_R31, Chip_R32, 
		Chip_R33, Chip_R34, Chip_R35, Chip_R36, Chip_R37, Chip_R38;

	}
}
