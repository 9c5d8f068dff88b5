/*
 * Lets the user pick and open a COM port, then runs a request/reply cycle with the device through
 * the shared BatteryData state. A 400 ms timer takes the next outgoing buffer from BatteryData and
 * writes it. It then reads the reply on a pool thread and hands the bytes back through
 * BatteryData.BufferIn_Set, while PortFlagRcv keeps one cycle from overlapping the next. A 2 s
 * timer turns the PortAnswer flag set by replies into PortConnect. When listing is on, requests
 * and replies are logged as hex to the shared GeneralData message list.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

using System.Threading;
using System.Text;
using System.Threading.Tasks;
using System.IO.Ports;

namespace BatteryARM
{
    /// <summary>
    /// Interaction logic for page1.xaml
    /// </summary>
    public partial class Page1 : Page
    {
        private System.Windows.Threading.DispatcherTimer TimerPort = new System.Windows.Threading.DispatcherTimer();
        private System.Windows.Threading.DispatcherTimer TimerConnect = new System.Windows.Threading.DispatcherTimer();
        /// <summary>
        /// The port and its name are static, like BatteryData.PortState, so every Page1 instance
        /// shows and closes the port that is open.
        /// </summary>
        private static string PortName;
        /// <summary>
        /// Static, so every Page1 instance writes to one message list.
        /// </summary>
        private static GeneralData DataGL = new GeneralData();
        private ModelView1 ModelView = new ModelView1();
        private ServiceData Service = new ServiceData();
        /// <summary>
        /// Whether requests and replies are written to the log; static and shared by all instances.
        /// </summary>
        private static bool ListingState;

        static SerialPort PortCOM;
        /// <summary>
        /// Reply buffer: one read takes at most 300 bytes, and a read that fills it completely is
        /// discarded by the check in PortReceivedAsinc.
        /// </summary>
        private byte[] BufferIn = new byte[300];
        private TBuffOut BufferOut;

        public Page1()
        {
            InitializeComponent();
            DataContext = ModelView;
            // PortInit must follow InitializeComponent because it fills BoxComPort and toggles the
            // buttons.
            PortInit();
            TimerPort_Init();
            // Only the connection check starts here; TimerPort starts when the port is opened.
            TimerConnect_Init();


        }

        public void TimerPort_Init()
        {
            TimerPort.Tick += TimerPort_Event;
            TimerPort.Interval = new TimeSpan(0, 0, 0, 0, 400);
        }
        public void TimerConnect_Init()
        {
            TimerConnect.Tick += TimerConnect_Event;
            TimerConnect.Interval = new TimeSpan(0, 0, 0, 0, 2000);
            TimerConnect.Start();
        }

        /// <summary>
        /// Runs every 2 s, so one check spans about five 400 ms send ticks. If the port is open and
        /// no reply arrived since the last check, the device counts as disconnected and the message
        /// sequence restarts at READ_NAME. PortAnswer is then cleared so the next window starts
        /// fresh.
        /// </summary>
        void TimerConnect_Event(object sender, EventArgs e)
        {
            if (BatteryData.PortState == true)
            {
                if (BatteryData.PortAnswer == false) 
                {
                    BatteryData.PortConnect = false;
                    BatteryData.Num_Msg = State_MsgOut.READ_NAME;
                }
                else BatteryData.PortConnect = true; 
            }
            else BatteryData.PortConnect = false;

            BatteryData.PortAnswer = false;            
        }

        private delegate void SetTextDeleg(string text);
        /// <summary>
        /// Runs on the UI thread through Dispatcher.Invoke, and checks the listing flag again
        /// before adding the line.
        /// </summary>
        private void Show_DataReceived(string str)
        {
           if (ListingState == true) DataGL.Message_Add(str);
        }
        /// <summary>
        /// Runs on a pool thread. Read blocks for up to ReadTimeout (300 ms) and returns the bytes
        /// available at that point.
        /// </summary>
        private void PortReceivedAsinc()
        {
            
            string OutStr = "";            
            try
            {
                int response = PortCOM.Read(BufferIn, 0, BufferIn.Length);
                // Zero bytes, or a read that fills the whole buffer, counts as no answer. A valid
                // reply resets the write-error count used by TimerPort_Event.
                if (response != 0 && response < BufferIn.Length)
                {
                    BatteryData.PortErr = 0;
                    BatteryData.PortAnswer = true;
                    BatteryData.BufferIn_Set(BufferIn, response);
                    if (ListingState == true)
                    {
                        switch (Service.Language_Get())
                        {
                            case MenuLanguage.RU: OutStr = "Ответ: "; break;
                            case MenuLanguage.GE: OutStr = "Antwort: "; break;
                            case MenuLanguage.ENG: OutStr = "Answer: "; break;
                        }
                        StringBuilder sb = new StringBuilder(OutStr, response + 7);
                        for (int i = 0; i < response; i++)
                        {
                            // X2 gives two upper-case hex digits per byte: a reply 01 1A FF is
                            // logged as "Answer: [01][1A][FF] (time)".
                            sb.Append("[" + BufferIn[i].ToString("X2") + "]");
                        }
                        sb.Append(" (" + DateTime.Now.ToLongTimeString() + ")");
                        OutStr = sb.ToString();
                        // Marshals the line to the UI thread, where the other log lines are also
                        // added.
                        this.Dispatcher.Invoke(new SetTextDeleg(Show_DataReceived), new Object[] { OutStr });
                    }                    
                }
            }
            catch                
            {
                try
                {
                    // A timeout or other read failure drops what is left in the input buffer, so
                    // those bytes are not read with the next reply. If the port is already closed
                    // this throws too and is ignored.
                    PortCOM.DiscardInBuffer();
                }
                catch
                {

                }
            }
            finally
            {                
                // Always runs, so the next TimerPort tick can send again even after a failed read.
                BatteryData.PortFlagRcv = true;
            }                       
        }
        /// <summary>
        /// async void timer handler: the tick returns at the await, and ticks that fire while a
        /// reply is pending send nothing and start no read, because PortFlagRcv stays false.
        /// </summary>
        private async void TimerPort_Event(object sender, EventArgs e)
        {
            string TempStrBox="";

            // Once the port is closed, the next tick stops this timer; opening the port starts it
            // again.
            if (BatteryData.PortState == true)
            {
                // While the previous receive cycle is pending, the tick neither sends nor starts
                // a second read on the port.
                if (BatteryData.PortFlagRcv == false) return;
                try
                {
                    if (BatteryData.PortFlagRcv == true)
                    {
                        // BatteryData decides which message goes next; this only writes QntByte
                        // bytes of its Data.
                        BufferOut = BatteryData.BufferOut_Get();                        
                        PortCOM.Write(BufferOut.Data, 0, BufferOut.QntByte);
                        if (ListingState == true)
                        {
                            switch (Service.Language_Get())
                            {
                                case MenuLanguage.RU: TempStrBox = "Запрос: "; break;
                                case MenuLanguage.GE: TempStrBox = "Anfrage: "; break;
                                case MenuLanguage.ENG: TempStrBox = "Request: "; break;
                            }
                            StringBuilder sb = new StringBuilder(TempStrBox, BufferOut.QntByte);
                            for (int i = 0; i < BufferOut.QntByte; i++)
                            {                                    
                                sb.Append("[" + BufferOut.Data[i].ToString("X2") + "]");
                            }
                            sb.Append(" (" + DateTime.Now.ToLongTimeString() + ")");
                            DataGL.Message_Add(sb.ToString());
                        }
                    }
                }               
                catch
                {
                    // Counts failed writes, and only a valid reply resets it. The sixth failure in
                    // a row without a reply (TempErr 6 > 5) closes the port.
                    int TempErr = BatteryData.PortErr + 1;
                    BatteryData.PortErr = TempErr;
                    if (TempErr > 5)
                    {
                        try
                        {
                            // After this PortState is false. The receive step below still runs
                            // once against the closed port and fails inside PortReceivedAsinc, and
                            // the following tick stops the timer.
                            PortClose();                            
                        }
                        catch
                        { }

                        switch (Service.Language_Get())
                        {
                            case MenuLanguage.RU: TempStrBox = "Ошибка порта."; break;
                            case MenuLanguage.GE: TempStrBox = "Verbindungsfehler."; break;
                            case MenuLanguage.ENG: TempStrBox = "Connection error."; break;
                        }                      
                        MessageBox.Show(TempStrBox);
                        // Re-enables port choice, as a manual close does in BtnPortOpen_Click.
                        BtnPortReload.IsEnabled = true;                        
                        BoxComPort.IsEnabled = true;
                        switch (Service.Language_Get())
                        {
                            case MenuLanguage.RU: TempStrBox = "Ошибка порта "; break;
                            case MenuLanguage.GE: TempStrBox = "Verbindungsfehler, port "; break;
                            case MenuLanguage.ENG: TempStrBox = "Connection error , port "; break;
                        }
                        TempStrBox = TempStrBox + PortName + " ("+DateTime.Now.ToLongTimeString()+")";
                        DataGL.Message_Add(TempStrBox);
                    }
                }
               
                
                try 
                {
                    // Set false before the read starts; the finally block in PortReceivedAsinc is
                    // the only place in this file that sets it true.
                    BatteryData.PortFlagRcv = false;
                    await Task.Run(() =>
                    {
                        // Gives the device 50 ms to answer before the blocking read begins.
                        Thread.Sleep(50);
                        PortReceivedAsinc();
                    });
                    // Runs on the UI thread after the read completes.
                    BufferOut.QntByte = 0;
                }
                catch
                { }                
            }
            else TimerPort.Stop();
        }

        public void PortClose()
        {
            // Only acts when the port is marked open, so a second call does nothing.
            if (BatteryData.PortState == true)
            {
                PortCOM.Close();
                BatteryData.PortState = false;
                BatteryData.PortConnect = false;
            }
        }
        private void PortInit()
        {
            BoxComPort.Items.Clear();
            String[] ports = SerialPort.GetPortNames();
            foreach (string port in ports)
            {
                BoxComPort.Items.Add(port);
            }
            // With the port closed, Open stays disabled until a port is selected. If the shared
            // state says a port is open, its name is shown and the port choice is locked.
            if (BatteryData.PortState == false)
            {
                BtnPortOpen.IsEnabled = false;
            }
            else
            {
                BoxComPort.Text = PortName;
                BtnPortReload.IsEnabled = false;
                BoxComPort.IsEnabled = false;
            }
        }
        private void BtnPortReload_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            BoxComPort.Items.Clear();
            // The list is rebuilt, so the earlier selection no longer counts, and Open stays
            // disabled until Select_BoxComPort sees a new choice.
            ServiceData.PortSelect = false;
            String[] ports = SerialPort.GetPortNames();
            foreach (string port in ports)
            {
                BoxComPort.Items.Add(port);
            }
            BtnPortOpen.IsEnabled = false;
        }
        private void BtnPortOpen_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            string TempfStr ="";
            // One button both opens and closes the port, chosen by PortState.
            if (BatteryData.PortState == false)
            {
                if (BoxComPort.SelectedIndex != -1)
                {
                    try
                    {
                        PortName = BoxComPort.SelectedValue.ToString();
                        // 57600 baud, 8 data bits, no parity, one stop bit. The 300 ms read
                        // timeout bounds each receive cycle, and the 50 ms write timeout makes a
                        // stuck write fail quickly and count towards PortErr.
                        PortCOM = new SerialPort(PortName, 57600, Parity.None, 8, StopBits.One);
                        PortCOM.Handshake = Handshake.None;
                        PortCOM.ReadTimeout = 300;
                        PortCOM.WriteTimeout = 50;
                        PortCOM.RtsEnable = false;
                        PortCOM.Open();
                        BatteryData.PortState = true;
                        BatteryData.PortConnect = false;
                        BatteryData.PortAnswer = false;
                        // A fresh connection starts the message sequence at READ_NAME and counts
                        // as not yet answered.
                        BatteryData.Num_Msg = State_MsgOut.READ_NAME;
                        TimerPort.Start();
                        BtnPortReload.IsEnabled = false;
                        BoxComPort.IsEnabled = false;
                        switch (Service.Language_Get())
                        {
                            case MenuLanguage.RU: TempfStr = "Запуск обмена, порт "; break;
                            case MenuLanguage.GE: TempfStr = "Verbindungstart, port "; break;
                            case MenuLanguage.ENG: TempfStr = "Start connection , port "; break;
                        }
                        TempfStr = TempfStr + PortName + " (" + DateTime.Now.ToLongTimeString() + ")";
                        DataGL.Message_Add(TempfStr);
                    }
                    catch
                    {
                        // A failure in the SerialPort constructor or in Open lands here before any
                        // state flag is set, so the port stays marked closed.
                        switch (Service.Language_Get())
                        {
                            case MenuLanguage.RU: TempfStr = "Порт " + BoxComPort.SelectedValue.ToString() + " не доступен."; break;
                            case MenuLanguage.GE: TempfStr = "Port " + BoxComPort.SelectedValue.ToString() + " nicht verfügbar."; break;
                            case MenuLanguage.ENG: TempfStr = "Port " + BoxComPort.SelectedValue.ToString() + " not avaible."; break;
                        }
                        MessageBox.Show(TempfStr);
                    }               
                }
            }
            else
            {
                PortClose();
                BtnPortReload.IsEnabled = true;
                BoxComPort.IsEnabled = true;
                switch (Service.Language_Get())
                {
                    case MenuLanguage.RU: TempfStr = "Обмен остановлен, порт "; break;
                    case MenuLanguage.GE: TempfStr = "Verbindung beenden, port "; break;
                    case MenuLanguage.ENG: TempfStr = "End connection, port "; break;
                }
                TempfStr = TempfStr + PortName + " (" + DateTime.Now.ToLongTimeString() + ")";
                DataGL.Message_Add(TempfStr);
                
            }
        }

        private void Listing_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Keeps the flag equal to the box after a normal click.
            if (Listing.IsChecked == true) ListingState = true;
            else ListingState = false;
        }
        private void Listing_MouseClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Toggles the box and the flag together.
            if (Listing.IsChecked == false)
            {
                ListingState = true;
                Listing.IsChecked = true;
            }
            else
            {
                ListingState = false;
                Listing.IsChecked = false;
            }
        }

        private void Select_BoxComPort(object sender, SelectionChangedEventArgs e)
        {
            // Clearing the items fires this with index -1, which changes nothing.
            if (BoxComPort.SelectedIndex != -1)
            {
                BtnPortOpen.IsEnabled = true;
                ServiceData.PortSelect = true;
            }
            
        }

        private void BtnClearMsg_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Clears the shared message list for every Page1 instance.
            DataGL.Message_Clear();
            
        }

    }
}
