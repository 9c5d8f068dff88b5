/*
 * Checks that ModelView1 mirrors the shared message log and the board passport held in
 * BatteryData. The tests write that shared state directly and then poll the view with Board.Until,
 * because the view copies the state on its own loop. Each test puts the log and port flags back,
 * so later tests in the collection start empty and disconnected.
 */
using System.Linq;
using System.Text;
using BatteryARM;
using Xunit;

namespace BatteryARM.Tests
{
    /// <summary>
    /// This is the same xUnit collection as the other board tests, so they run one at a time over
    /// the one static BatteryData and the shared Views.
    /// </summary>
    [Collection("Board")]
    public class ConnectionPageTests
    {
        [Fact]
        public void LogReachesThePageAndRestartsWithTheFiftyFirstMessage()
        {
            ModelView1 view = Views.Connection;
            // A fresh GeneralData reaches the same log the page shows, so the log is not per
            // instance.
            GeneralData log = new GeneralData();
            log.Message_Clear();
            log.Message_Add("Start");
            log.Message_Add("Answer");
            Assert.True(Board.Until(() => view.Message == "Start\nAnswer\n"));

            log.Message_Clear();
            Assert.True(Board.Until(() => view.Message == ""));

            // Fifty messages fill the log, and the assert shows all fifty kept; the fifty-first
            // then replaces them rather than being appended.
            for (int i = 1; i <= 50; i++) log.Message_Add("m" + i);
            Assert.Equal(50, log.Message_Get().Split('\n').Count(l => l != ""));
            log.Message_Add("Port error");
            Assert.True(Board.Until(() => view.Message == "Port error\n"));
            log.Message_Clear();
        }

        [Fact]
        public void PassportFollowsTheBoardAndTheLanguage()
        {
            ModelView1 view = Views.Connection;
            ServiceData service = new ServiceData();
            BatteryData.Num_Msg = State_MsgOut.READ_NAME;
            // The passport arrives as a READ_NAME reply then a READ_VERS reply; "03042025B7654321"
            // is shown as "03-04-2025" and serial "B7654321".
            Board.Answer(Board.Reply(Encoding.ASCII.GetBytes("EN-16-2.5-0100-9000 ")));
            Board.Answer(Board.Reply(Encoding.ASCII.GetBytes("03042025B7654321")));
            Board.Connected(true);
            try
            {
                service.Language_Set(MenuLanguage.ENG);
                Assert.True(Board.Until(() => view.UrefBoard == "2.5V" && view.ChannelBoard == "16pcs." && view.LblStateCool == "Cooling:"));
                Assert.Equal("EN-16-2.5-0100-9000 ", view.ModelBoard);
                Assert.Equal("03-04-2025", view.VersBoard);
                Assert.Equal("B7654321", view.NumberBoard);
                Assert.Equal("0100...9000", view.RangeBoard);
                Assert.Equal("../Resource/picture_color.png", view.PicBoard);

                service.Language_Set(MenuLanguage.RU);
                Assert.True(Board.Until(() => view.UrefBoard == "2.5B" && view.ChannelBoard == "16шт."));
                Assert.True(Board.Until(() => view.LblStateCool == "Охлаждение"));

                // The port is open (PortState true) but the board is silent (PortConnect false),
                // which blanks the passport fields to "---".
                Board.Connected(false);
                Assert.True(Board.Until(() => view.ModelBoard == "---" && view.UrefBoard == "---" && view.PicBoard == "../Resource/pic_no_connect.png"));

                Board.Connected(true);
                Assert.True(Board.Until(() => view.ModelBoard != "---"));
                // Closing the port blanks the fields too, cooler picture included.
                BatteryData.PortState = false;
                Assert.True(Board.Until(() => view.ModelBoard == "---" && view.ChannelBoard == "---" && view.PicCooler == "../Resource/pic_no_connect.png"));
            }
            finally
            {
                BatteryData.PortState = false;
                BatteryData.PortConnect = false;
            }
        }
    }
}
