/*
 * Checks ModelView4: typed settings are parsed into BatteryData.MeasCmd_out, with Rx derived from
 * them, and written by WRITE_TRG. The board's READ_TRG values are then shown back. Bad entries
 * leave the staged values in place and set ErrMsg in the chosen language. The last test follows
 * the language flags through ModelViewMain's captions and pictures and ModelView3's help text.
 */
using System.Linq;
using BatteryARM;
using Xunit;

namespace BatteryARM.Tests
{
    [Collection("Board")]
    public class SettingsPageTests
    {
        [Fact]
        public void TypedCoefficientsAreWrittenAndShownAsTheBoardReportsThem()
        {
            ModelView4 view = Views.Settings;
            new ServiceData().Language_Set(MenuLanguage.ENG);
            Board.Stage(50, 100, 0.0039f, -0.0000006f, 2, 0.5f, 65535, 255, 0);
            // Rx = R0(1 + A·t + B·t²), that is 100 × (1 + 0.195 − 0.0015), about 119.35, and it is
            // derived when the fields are staged.
            float Rx = 100f * (1f + 0.0039f * 50f + -0.0000006f * 50f * 50f);
            Assert.Equal(Rx, BatteryData.MeasCmd_out.Rx);

            // Page4's coefficient button.
            BatteryData.Num_Msg = State_MsgOut.WRITE_TRG;
            TBuffOut request = Board.Answer(Board.Frame(1, 0x10, 3, 2, 0, 10));
            // The request is 7 header bytes (address, function, start 0x0302, count 10, byte count
            // 20), then 20 data bytes for five floats, then 2 CRC bytes: 29 in all.
            Assert.Equal(29, request.QntByte);
            Assert.Equal(new byte[] { 1, 0x10, 3, 2, 0, 10, 20 }, request.Data.Take(7));
            Assert.Equal(new float[] { 50, Rx, 100, 0.0039f, -0.0000006f }, Enumerable.Range(0, 5).Select(i => Board.Written(request.Data, 7 + 4 * i)));
            Assert.Equal(State_MsgOut.READ_TRG, BatteryData.Num_Msg);

            float[] reported = { 50, Rx, 100, 0.0039f, -0.0000006f, 2, 0.5f };
            Board.Answer(Board.Reply(Board.Held(reported).Concat(Board.Words(65535, 255, 0)).ToArray()));
            // The current values are shown only while the board answers; once PortConnect goes
            // false they fall back to "---".
            Board.Connected(true);
            try
            {
                Assert.True(Board.Until(() => view.Value_t_cur == 50f.ToString() && view.Value_R0_cur == 100f.ToString()
                    && view.Value_A_cur == 0.0039f.ToString() && view.Value_B_cur == (-0.0000006f).ToString()
                    && view.Value_Kp_cur == 2f.ToString() && view.Value_Ki_cur == 0.5f.ToString()
                    && view.Value_Mask1_cur == "65535" && view.Value_Mask2_cur == "255" && view.Value_Mask3_cur == "0"));
                BatteryData.PortConnect = false;
                Assert.True(Board.Until(() => view.Value_t_cur == "---" && view.Value_Mask1_cur == "---"));
            }
            finally
            {
                BatteryData.PortState = false;
            }
        }

        [Fact]
        public void MalformedEntriesKeepTheStagedValuesAndSayWhy()
        {
            ModelView4 view = Views.Settings;
            ServiceData service = new ServiceData();
            service.Language_Set(MenuLanguage.ENG);
            Board.Stage(30, 90, 0.25f, 0.125f, 4, 1, 1, 2, 3);
            Assert.True(Board.Until(() => view.ErrMsg == ""));
            TMeasCmd staged = BatteryData.MeasCmd_out;

            // "1x" fails to parse, so ErrMsg reports it and every float in MeasCmd_out, Rx
            // included, keeps its staged value.
            view.Value_A_new = "1x";
            Assert.True(Board.Until(() => view.ErrMsg == "ATTENTION: Data entry error (check the whole and fractional part separator)"));
            TMeasCmd kept = BatteryData.MeasCmd_out;
            Assert.Equal(new[] { staged.t, staged.R0, staged.A, staged.B, staged.Rx, staged.Kp, staged.Ki },
                new[] { kept.t, kept.R0, kept.A, kept.B, kept.Rx, kept.Kp, kept.Ki });
            // The value is typed with the current culture's separator, as ToString writes it,
            // which clears the error.
            view.Value_A_new = 0.25f.ToString();
            Assert.True(Board.Until(() => view.ErrMsg == ""));

            service.Language_Set(MenuLanguage.RU);
            // 65536 is one past the ushort range, so it is refused like any malformed entry and
            // the masks stay 1, 2, 3.
            view.Value_Mask2_new = "65536";
            Assert.True(Board.Until(() => view.ErrMsg == "ВНИМАНИЕ: Ошибка ввода данных (числа от 0 до 9, без пробелов)"));
            kept = BatteryData.MeasCmd_out;
            Assert.Equal(new ushort[] { 1, 2, 3 }, new[] { kept.msk1, kept.msk2, kept.msk3 });
            view.Value_Mask2_new = "2";
            Assert.True(Board.Until(() => view.ErrMsg == ""));
        }

        [Fact]
        public void LanguageSetByTheFlagsChangesCaptionsTitleAndHelp()
        {
            ModelViewMain main = Views.Main;
            ModelView3 help = Views.Help;
            ServiceData flags = new ServiceData();

            // Each flag selects its caption set and marks its own flag picture with the _set
            // image, leaving the others plain. HelpText is null-checked because its lines may not
            // be filled yet.
            flags.Language_Set(MenuLanguage.GE);
            Assert.True(Board.Until(() => main.Titlesoft == "Elektronische Nase - 1.08" && main.BtnHelpText == "HILFE"
                && main.BtnMainText == "VERBINDUNG" && main.BtnDetalyText == "MESSUNG"
                && main.PictureGE == "../Resource/GE_set.png" && main.PictureRU == "../Resource/RU.png"
                && help.HelpText?[0] == "Schließen Sie die Karte über ein USB-A-B-Kabel an den PC an."));

            flags.Language_Set(MenuLanguage.ENG);
            Assert.True(Board.Until(() => main.Titlesoft == "Electronic nose - 1.08" && main.BtnAdjText == "SETTING"
                && help.HelpText?[0] == "Connect the board to the PC using a USB A-B cable."));

            flags.Language_Set(MenuLanguage.RU);
            Assert.True(Board.Until(() => main.Titlesoft == "Электронный нос - 1.08" && main.PictureRU == "../Resource/RU_set.png"
                && help.HelpText?[0] == "Подключите плату к ПК при помощи кабеля USB A-В."));
        }
    }
}
