using System.Windows.Controls;
using BatteryARM.Properties;
using System.Windows.Media.Effects;
using System.Windows.Threading;
using Excel = Microsoft.Office.Interop.Excel;
using Microsoft.Win32;
using System.Windows.Forms.DataVisualization.Charting;

namespace BatteryARM
{
    /// <summary>
    /// Логика взаимодействия для Page3.xaml
    /// </summary>
    public partial class Page3 : Page
    {
        /// <summary>
        /// Builds the page from Page3.xaml, which holds no controls, so the page shows nothing
        /// until markup is added there.
        /// </summary>
        public Page3()
        {
            InitializeComponent();
        }
    }
}
