/*
 * Drives BatteryData's request/reply exchange directly, with no port: each Board.Answer takes the
 * next request from BufferOut_Get and feeds the built reply to BufferIn_Set. Each call is one turn
 * of the polling state machine held in Num_Msg. The tests check frame layout and CRC, the order
 * READ_NAME, READ_VERS, READ_MEAS, READ_R, READ_R2 and the detours to the settings. They also
 * check that bad replies change nothing and that writes carry the values staged through
 * ModelView4.
 */
using System;
using System.Linq;
using System.Text;
using BatteryARM;
using Xunit;

namespace BatteryARM.Tests
{
    [Collection("Board")]
    public class ExchangeTests
    {
        static readonly byte[] Name = Encoding.ASCII.GetBytes("NS-38-3.3-0001-5000 ");
        static readonly byte[] Version = Encoding.ASCII.GetBytes("01022026A1234567");

        [Fact]
        public void Crc16MatchesModbusAndEveryRequestCarriesIt()
        {
            // This Modbus request reads 10 registers from 0 at address 1; its CRC is 0xCDC5, sent
            // low byte first as C5 CD.
            byte[] request = { 0x01, 0x03, 0x00, 0x00, 0x00, 0x0A };
            ushort crc = new CRC().CRC16(request, 6);
            Assert.Equal(new byte[] { 0xC5, 0xCD }, new[] { (byte)crc, (byte)(crc >> 8) });

            // Every request kind must start with address 1 and, with its own CRC appended, give a
            // CRC of 0 over its whole QntByte length.
            foreach (State_MsgOut msg in Enum.GetValues(typeof(State_MsgOut)))
            {
                BatteryData.Num_Msg = msg;
                TBuffOut frame = BatteryData.BufferOut_Get();
                Assert.Equal(1, frame.Data[0]);
                Assert.Equal(0, new CRC().CRC16(frame.Data, (ushort)frame.QntByte));
            }
        }

        [Fact]
        public void PollingCycleFillsPassportMeasurementAndTable()
        {
            BatteryData.MeasParamClear();
            BatteryData.Num_Msg = State_MsgOut.READ_NAME;

            TBuffOut request = Board.Answer(Board.Reply(Name));
            // The request reads holding registers from 0x0100, count 10: ten 16-bit registers are
            // the 20 bytes of the name.
            Assert.Equal(new byte[] { 1, 3, 1, 0, 0, 10 }, request.Data.Take(6));
            Assert.Equal("NS-38-3.3-0001-5000 ", BatteryData.GeneralParam.BoardName);
            // The name's dash-separated fields give the channel count, the reference voltage and
            // the range, joined with "...".
            Assert.Equal("38", BatteryData.GeneralParam.BoardChannel);
            Assert.Equal("3.3", BatteryData.GeneralParam.BoardUref);
            Assert.Equal("0001...5000", BatteryData.GeneralParam.BoardRange);
            Assert.Equal(State_MsgOut.READ_VERS, BatteryData.Num_Msg);

            Board.Answer(Board.Reply(Version));
            Assert.Equal("01-02-2026", BatteryData.GeneralParam.BoardVers);
            Assert.Equal("A1234567", BatteryData.GeneralParam.BoardSerial);
            Assert.Equal(State_MsgOut.READ_MEAS, BatteryData.Num_Msg);

            // Number 0x0101, time 12.34 s, T1 24.00, T2 not connected, Rh 45.00/46.50, Uref 3.300 V, channel 7.
            byte[] meas = Board.Words(0x0101, 1234, 2400, 0xFFFF, 4500, 4650, 3300, 7);
            Board.Answer(Board.Reply(meas));
            Assert.Equal(String.Format("{0:0.00}", 12.34), BatteryData.Meas.Time);
            Assert.Equal(String.Format("{0:0.0}", 24.0), BatteryData.Meas.Chip_T1);
            Assert.Equal("---", BatteryData.Meas.Chip_T2);
            Assert.Equal(String.Format("{0:0.000}", 3.3), BatteryData.Meas.Chip_Uref);
            Assert.Equal(7, BatteryData.Meas.NumChannel);
            Assert.Equal(State_MsgOut.READ_R, BatteryData.Num_Msg);

            // Each resistance reply carries 24 floats; no record is stored after READ_R, only once
            // READ_R2 completes the pair.
            Board.Answer(Board.Reply(Board.Floats(24, i => 1000 + i)));
            Assert.Equal(State_MsgOut.READ_R2, BatteryData.Num_Msg);
            Assert.Equal(0, BatteryData.MeasQnt);
            Board.Answer(Board.Reply(Board.Floats(24, i => 2000 + i)));
            Assert.Equal(State_MsgOut.READ_MEAS, BatteryData.Num_Msg);

            Assert.Equal(1, BatteryData.MeasQnt);
            TMeasParam record = BatteryData.MeasParam_Get(0);
            Assert.Equal(BatteryData.Meas.Time, record.Time);
            Assert.Equal("---", record.Chip_T2);
            Assert.Equal(BatteryData.Meas.Chip_Uref, record.Chip_Uref);
            // The checked ends show floats 0..18 of the first reply becoming R1..R19 and floats
            // 0..18 of the second becoming R20..R38, so 38 channels come from two replies.
            Assert.Equal(1000, record.Chip_R1);
            Assert.Equal(1018, record.Chip_R19);
            Assert.Equal(2000, record.Chip_R20);
            Assert.Equal(2018, record.Chip_R38);

            // The same measurement number again: the settings and the command are read instead.
            Board.Answer(Board.Reply(meas));
            Assert.Equal(State_MsgOut.READ_TRG, BatteryData.Num_Msg);
            // READ_TRG data is seven floats (t, Rx, R0, A, B, Kp, Ki) in the board's
            // swapped-halves order, then three big-endian mask words.
            byte[] trg = Board.Held(10, 20, 30, 40, 50, 60, 70).Concat(Board.Words(0xFFFF, 0x00FF, 0x0100)).ToArray();
            Board.Answer(Board.Reply(trg));
            Assert.Equal(State_MsgOut.READ_CMD, BatteryData.Num_Msg);
            TMeasCmd cmd = BatteryData.MeasCmd_in;
            Assert.Equal(new float[] { 10, 20, 30, 40, 50, 60, 70 }, new[] { cmd.t, cmd.Rx, cmd.R0, cmd.A, cmd.B, cmd.Kp, cmd.Ki });
            Assert.Equal(new ushort[] { 0xFFFF, 0x00FF, 0x0100 }, new[] { cmd.msk1, cmd.msk2, cmd.msk3 });

            // The command reply is two words, cmd and prepare; the cycle returns to READ_MEAS and
            // no new record is added.
            Board.Answer(Board.Reply(Board.Words(1, 1)));
            Assert.Equal(State_MsgOut.READ_MEAS, BatteryData.Num_Msg);
            Assert.Equal(1, BatteryData.MeasCmd_in.cmd);
            Assert.Equal(1, BatteryData.MeasCmd_in.prepare);
            Assert.Equal(1, BatteryData.MeasQnt);
        }

        [Fact]
        public void BrokenOrForeignRepliesChangeNothing()
        {
            BatteryData.Num_Msg = State_MsgOut.READ_NAME;
            TGeneralParam before = BatteryData.GeneralParam;
            byte[] broken = Board.Reply(Encoding.ASCII.GetBytes("XX-99-9.9-9999-9999 "));
            // Flipping one data byte breaks the CRC; the foreign reply instead has a valid CRC
            // recomputed over address 2.
            broken[5] ^= 0x40;
            byte[] foreign = Board.Reply(Encoding.ASCII.GetBytes("XX-99-9.9-9999-9999 "));
            foreign[0] = 2;
            foreign = Board.Frame(foreign.Take(foreign.Length - 2).ToArray());

            foreach (byte[] reply in new[] { broken, foreign })
            {
                // PortAnswer is cleared first, so the assert shows that neither reply counted as
                // an answer.
                BatteryData.PortAnswer = false;
                BatteryData.BufferIn_Set(reply, reply.Length);
                Assert.False(BatteryData.PortAnswer);
                Assert.Equal(State_MsgOut.READ_NAME, BatteryData.Num_Msg);
                Assert.Equal(before.BoardName, BatteryData.GeneralParam.BoardName);
            }
        }

        [Fact]
        public void DeviceErrorRepliesRepeatTheRequest()
        {
            BatteryData.MeasParamClear();
            // A Modbus exception reply to function 3 (0x83, exception code 2) still counts as an
            // answer, so PortAnswer is set. Num_Msg stays put, so the same request goes out again,
            // and for READ_R no record is stored.
            byte[] error = Board.Frame(1, 0x83, 2);
            foreach (State_MsgOut msg in new[] { State_MsgOut.READ_NAME, State_MsgOut.READ_R })
            {
                BatteryData.Num_Msg = msg;
                Board.Answer(error);
                Assert.True(BatteryData.PortAnswer);
                Assert.Equal(msg, BatteryData.Num_Msg);
            }
            Assert.Equal(0, BatteryData.MeasQnt);
        }

        [Fact]
        public void CommandPidAndMaskWritesCarryTheStagedValuesAndReadThemBack()
        {
            Board.Stage(40, 110, 0.5f, -0.25f, 3, 0.125f, 0xA55A, 7, 0);
            TMeasCmd staged = BatteryData.MeasCmd_out;
            // cmd and prepare are not among Board.Stage's fields, so they are set here and written
            // back to MeasCmd_out.
            staged.cmd = 1;
            staged.prepare = 2;
            BatteryData.MeasCmd_out = staged;

            BatteryData.Num_Msg = State_MsgOut.WRITE_CMD;
            // The reply is the Modbus write echo: address 1, function 0x10, start 0x0300, count 2.
            byte[] frame = Board.Answer(Board.Frame(1, 0x10, 3, 0, 0, 2)).Data;
            // This writes multiple registers at 0x0300: 2 registers, 4 bytes, with cmd 1 and
            // prepare 2 as big-endian words.
            Assert.Equal(new byte[] { 1, 0x10, 3, 0, 0, 2, 4, 0, 1, 0, 2 }, frame.Take(11));
            Assert.Equal(State_MsgOut.READ_CMD, BatteryData.Num_Msg);
            // The board keeps the written registers and reports them on the next read.
            Board.Answer(Board.Reply(frame.Skip(7).Take(4).ToArray()));
            Assert.Equal(new byte[] { 1, 2 }, new[] { BatteryData.MeasCmd_in.cmd, BatteryData.MeasCmd_in.prepare });

            BatteryData.Num_Msg = State_MsgOut.WRITE_TRG;
            // Coefficients go to 0x0302 as 10 registers (five floats), the PID pair to 0x030C as
            // 4, and the masks to 0x0310 as 3; after the mask write the cycle turns to READ_TRG.
            byte[] trg = Board.Answer(Board.Frame(1, 0x10, 3, 2, 0, 10)).Data;
            BatteryData.Num_Msg = State_MsgOut.WRITE_PID;
            byte[] pid = Board.Answer(Board.Frame(1, 0x10, 3, 0x0C, 0, 4)).Data;
            Assert.Equal(new byte[] { 1, 0x10, 3, 0x0C, 0, 4, 8 }, pid.Take(7));
            Assert.Equal(new float[] { 3, 0.125f }, new[] { Board.Written(pid, 7), Board.Written(pid, 11) });
            BatteryData.Num_Msg = State_MsgOut.WRITE_MSK;
            byte[] msk = Board.Answer(Board.Frame(1, 0x10, 3, 0x10, 0, 3)).Data;
            Assert.Equal(new byte[] { 1, 0x10, 3, 0x10, 0, 3, 6, 0xA5, 0x5A, 0, 7, 0, 0 }, msk.Take(13));
            Assert.Equal(State_MsgOut.READ_TRG, BatteryData.Num_Msg);

            // The 20 + 8 + 6 written data bytes laid end to end form the 34-byte READ_TRG reply,
            // so the read-back must equal the staged values.
            Board.Answer(Board.Reply(trg.Skip(7).Take(20).Concat(pid.Skip(7).Take(8)).Concat(msk.Skip(7).Take(6)).ToArray()));
            TMeasCmd read = BatteryData.MeasCmd_in;
            Assert.Equal(new[] { staged.t, staged.Rx, staged.R0, staged.A, staged.B, staged.Kp, staged.Ki },
                new[] { read.t, read.Rx, read.R0, read.A, read.B, read.Kp, read.Ki });
            Assert.Equal(new ushort[] { 0xA55A, 7, 0 }, new[] { read.msk1, read.msk2, read.msk3 });
        }
    }
}
