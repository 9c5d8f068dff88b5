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
        /// Builds the page from Page3.xaml, which lists ModelView3's help text in the current
        /// language.
        /// </summary>
        public Page3()
        {
            InitializeComponent();
            DataContext = new ModelView3();
        }
    }
}
