/*
 * Checks ModelView2 in both directions: operator entries reach BatteryData.GeneralParam and the
 * next stored record. The board's measurement and command replies reach the readouts, the start
 * button caption and the state pictures. The view works on its own thread, so each effect is
 * awaited with Board.Until.
 */
using System;
using BatteryARM;
using Xunit;

namespace BatteryARM.Tests
{
    [Collection("Board")]
    public class MeasurementPageTests
    {
        [Fact]
        public void OperatorDataReachesThePassportAndTheNextRecord()
        {
            ModelView2 view = Views.Measure;
            // The view's loop copies these four fields into the passport, not the setter, hence
            // the wait that follows.
            view.Value_TypeGas = "CO2";
            view.Value_FIO = "Ivanov";
            view.Value_Serial = "S-17";
            view.Value_Model = "TGS2600";
            Assert.True(Board.Until(() => BatteryData.GeneralParam.TypeGas == "CO2" && BatteryData.GeneralParam.FIO == "Ivanov"
                && BatteryData.GeneralParam.Serial == "S-17" && BatteryData.GeneralParam.Chip == "TGS2600"));

            BatteryData.MeasParamClear();
            BatteryData.Num_Msg = State_MsgOut.READ_MEAS;
            // A full READ_MEAS, READ_R, READ_R2 turn stores one record, which takes its gas type
            // from the passport at that moment.
            Board.Answer(Board.Reply(Board.Words(0x0202, 100, 2400, 2400, 4000, 4000, 3300, 1)));
            Board.Answer(Board.Reply(Board.Floats(24, i => 500)));
            Board.Answer(Board.Reply(Board.Floats(24, i => 600)));
            Assert.Equal(1, BatteryData.MeasQnt);
            Assert.Equal("CO2", BatteryData.MeasParam_Get(0).TypeGas);
        }

        [Fact]
        public void ReadoutsFollowTheBoardWhileItAnswers()
        {
            ModelView2 view = Views.Measure;
            ServiceData service = new ServiceData();
            service.Language_Set(MenuLanguage.ENG);
            Board.Connected(true);
            try
            {
                BatteryData.Num_Msg = State_MsgOut.READ_MEAS;
                // The words 2400 and 2550 become 24.0 and 25.5, shown as "T1 / T2"; 3300 becomes
                // 3.300 V.
                Board.Answer(Board.Reply(Board.Words(0x0303, 100, 2400, 2550, 4000, 4000, 3300, 7)));
                BatteryData.Num_Msg = State_MsgOut.READ_CMD;
                // Command words cmd 1 and prepare 0 make the button offer STOP, light the start
                // picture and grey the prepare picture.
                Board.Answer(Board.Reply(Board.Words(1, 0)));
                string temperature = String.Format("{0:0.0} / {1:0.0} \u00b0\u0421", 24.0, 25.5);
                Assert.True(Board.Until(() => view.Value_Senser_T == temperature && view.BtnStart == "STOP"));
                Assert.Equal(String.Format("{0:0.000} V", 3.3), view.Value_Senser_U);
                Assert.Equal("№7", view.NumChannel_Val);
                Assert.Equal("../Resource/picture_color.png", view.PicStateStart);
                Assert.Equal("../Resource/picture_grey.png", view.PicStatePre);

                service.Language_Set(MenuLanguage.RU);
                Assert.True(Board.Until(() => view.Value_Senser_U == String.Format("{0:0.000} В", 3.3) && view.BtnStart == "СТОП"));

                BatteryData.Num_Msg = State_MsgOut.READ_CMD;
                // cmd 0 with prepare 1 turns the button back to START, here in Russian, and lights
                // the prepare picture.
                Board.Answer(Board.Reply(Board.Words(0, 1)));
                Assert.True(Board.Until(() => view.BtnStart == "СТАРТ" && view.PicStatePre == "../Resource/picture_color.png"));

                // Once the board is silent, the readouts fall back to "---" and the no-connect
                // picture.
                BatteryData.PortConnect = false;
                Assert.True(Board.Until(() => view.Value_Senser_T == "---" && view.Value_Senser_U == "---"
                    && view.PicStateStart == "../Resource/pic_no_connect.png"));
            }
            finally
            {
                BatteryData.PortState = false;
                BatteryData.PortConnect = false;
            }
        }
    }
}
