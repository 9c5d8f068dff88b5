/*
 * MainPage shows one of four page objects, each created once with the window and reused on every
 * switch. The three language handlers pass the chosen language to ServiceData, and the power
 * button shuts the application down.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace BatteryARM
{
    public partial class MainWindow : Window
    {
        private static System.Windows.Threading.DispatcherTimer TimerPort = new System.Windows.Threading.DispatcherTimer();

        private ServiceData Service = new ServiceData();
        public MainWindow()
        {
            InitializeComponent();
            this.Loaded += MainWindow_Load;
            this.Closing += MainWindow_Closing;

            // Field initializers run before the constructor body, so Page_1 already exists here,
            // and the window opens on the first page.
            MainPage.Content = Page_1;
        }

        private void MainWindow_Load(object sender, RoutedEventArgs e)
        {

        }
        private void MainWindow_Closing(object sender, CancelEventArgs e)
        {
        }

        private void BtnPower_Click(object sender, RoutedEventArgs e)
        {
            // Shuts down the whole application, not just this window.
            Application.Current.Shutdown();
        }

        /// <summary>
        /// Each page is built once, so switching back shows the same instance with its state kept.
        /// Page1's timers also keep running while another page is shown.
        /// </summary>
        private Page1 Page_1 = new Page1();
        private Page2 Page_2 = new Page2();
        private Page3 Page_3 = new Page3();
        private Page4 Page_4 = new Page4();
        private void BtnPage1_Click(object sender, RoutedEventArgs e)
        {           
            MainPage.Content = Page_1;
        }
        private void BtnPage2_Click(object sender, RoutedEventArgs e)
        {
            MainPage.Content = Page_2;
        }
        private void BtnPage3_Click(object sender, RoutedEventArgs e)
        {
            MainPage.Content = Page_3;
        }
        private void BtnPage4_Click(object sender, RoutedEventArgs e)
        {
            MainPage.Content = Page_4;
        }

        private void MouseLeftLanguageRU(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Each handler only stores the chosen language; texts change when code reads it back
            // through Language_Get.
            Service.Language_Set(MenuLanguage.RU);
        }
        private void MouseLeftLanguageGE(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            Service.Language_Set(MenuLanguage.GE);
        }
        private void MouseLeftLanguageENG(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            Service.Language_Set(MenuLanguage.ENG);
        }
    }
}
