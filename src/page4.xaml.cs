/*
 * Page bound to a new ModelView4 whose three write buttons each set the static BatteryData.Num_Msg
 * to a different State_MsgOut value; nothing is sent from this page itself.
 */
using System.Windows;
using System.Windows.Controls;

namespace BatteryARM
{
    /// <summary>
    /// Логика взаимодействия для Page4.xaml
    /// </summary>
    public partial class Page4 : Page
    {
        
        public Page4()
        {
            InitializeComponent();
            DataContext = new ModelView4();
        }

        private void BtnWriteCoef_Click(object sender, RoutedEventArgs e)
        {
            // Plain assignment: a click overwrites any value still held, so only the latest
            // button's request remains.
            BatteryData.Num_Msg = State_MsgOut.WRITE_TRG;
        }

        private void BtnWritePid_Click(object sender, RoutedEventArgs e)
        {
            BatteryData.Num_Msg = State_MsgOut.WRITE_PID;
        }

        private void BtnWriteMsk_Click(object sender, RoutedEventArgs e)
        {
            BatteryData.Num_Msg = State_MsgOut.WRITE_MSK;
        }
    }
}
