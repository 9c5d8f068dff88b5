using System;
using System.Collections.Generic;
using System.Threading;
using BatteryARM;

namespace BatteryARM.Tests
{
    /// <summary>
    /// The board's side of the exchange, as Page1's polling meets it: each request from
    /// BatteryData.BufferOut_Get is answered with a frame that the test builds.
    /// </summary>
    static class Board
    {
        public static byte[] Frame(params byte[] body)
        {
            ushort crc = new CRC().CRC16(body, (ushort)body.Length);
            byte[] frame = new byte[body.Length + 2];
            body.CopyTo(frame, 0);
            frame[body.Length] = (byte)crc;
            frame[body.Length + 1] = (byte)(crc >> 8);
            return frame;
        }

        /// <summary>A READ_HOLD reply: address 1, function 3, byte count, data.</summary>
        public static byte[] Reply(byte[] data)
        {
            List<byte> body = new List<byte> { 1, 3, (byte)data.Length };
            body.AddRange(data);
            return Frame(body.ToArray());
        }

        public static byte[] Words(params int[] words)
        {
            List<byte> data = new List<byte>();
            foreach (int w in words) { data.Add((byte)(w >> 8)); data.Add((byte)w); }
            return data.ToArray();
        }

        public static byte[] Floats(int count, Func<int, float> value)
        {
            List<byte> data = new List<byte>();
            for (int i = 0; i < count; i++) data.AddRange(BitConverter.GetBytes(value(i)));
            return data.ToArray();
        }

        /// <summary>Floats as the board's registers hold them: the 16-bit halves of the host's bytes swapped.</summary>
        public static byte[] Held(params float[] values)
        {
            List<byte> data = new List<byte>();
            foreach (float v in values)
            {
                byte[] b = BitConverter.GetBytes(v);
                data.AddRange(new[] { b[1], b[0], b[3], b[2] });
            }
            return data.ToArray();
        }

        /// <summary>One turn of the polling cycle: the request goes out, the reply comes in.</summary>
        public static TBuffOut Answer(byte[] reply)
        {
            TBuffOut request = BatteryData.BufferOut_Get();
            BatteryData.BufferIn_Set(reply, reply.Length);
            return request;
        }

        /// <summary>A written float, sent as the 16-bit halves of the host's bytes swapped.</summary>
        public static float Written(byte[] frame, int at)
        {
            return BitConverter.ToSingle(new[] { frame[at + 1], frame[at], frame[at + 3], frame[at + 2] }, 0);
        }

        public static void Connected(bool answering)
        {
            BatteryData.PortState = true;
            BatteryData.PortConnect = answering;
        }

        /// <summary>Types the settings into Page4's fields and waits until ModelView4 stages them.</summary>
        public static void Stage(float t, float R0, float A, float B, float Kp, float Ki, ushort msk1, ushort msk2, ushort msk3)
        {
            ModelView4 view = Views.Settings;
            view.Value_t_new = t.ToString();
            view.Value_R0_new = R0.ToString();
            view.Value_A_new = A.ToString();
            view.Value_B_new = B.ToString();
            view.Value_Kp_new = Kp.ToString();
            view.Value_Ki_new = Ki.ToString();
            view.Value_Mask1_new = msk1.ToString();
            view.Value_Mask2_new = msk2.ToString();
            view.Value_Mask3_new = msk3.ToString();
            Xunit.Assert.True(Until(() =>
            {
                TMeasCmd staged = BatteryData.MeasCmd_out;
                return staged.t == t && staged.R0 == R0 && staged.A == A && staged.B == B && staged.Kp == Kp && staged.Ki == Ki
                    && staged.msk1 == msk1 && staged.msk2 == msk2 && staged.msk3 == msk3;
            }));
        }

        public static bool Until(Func<bool> done)
        {
            DateTime deadline = DateTime.Now.AddSeconds(15);
            while (!done())
            {
                if (DateTime.Now > deadline) return false;
                Thread.Sleep(20);
            }
            return true;
        }
    }

    /// <summary>
    /// One view model of each kind for the whole run, as the program holds one per page: their
    /// loops never end, so every further instance would keep writing the shared state.
    /// </summary>
    static class Views
    {
        public static readonly ModelViewMain Main;
        public static readonly ModelView1 Connection;
        public static readonly ModelView2 Measure;
        public static readonly ModelView3 Help;
        public static readonly ModelView4 Settings;
        static Views()
        {
            ThreadPool.SetMinThreads(32, 32);
            Main = new ModelViewMain();
            Connection = new ModelView1();
            Measure = new ModelView2();
            Help = new ModelView3();
            Settings = new ModelView4();
            // ModelView2 gives its entry fields their first values on its own thread.
            Board.Until(() => Measure.NumChannel != null);
        }
    }
}
