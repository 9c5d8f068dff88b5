/*
 * Provides the main window's language-dependent captions, title and flag images. The constructor
 * fills every property with the Russian texts and selects Russian through ServiceData. It then
 * starts a task that never ends: every 100 ms it reads the current language and writes all the
 * matching texts and image paths again. Each setter raises PropertyChanged through VM, so bound
 * controls are notified on every poll even when nothing changed. The flag of the active language
 * uses the image whose name ends in _set.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace BatteryARM
{
    class ModelViewMain:VM
    {
        private String _PictureGE;
        private String _PictureRU;
        private String _PictureENG;
        private String _BtnMainText;
        private String _BtnDetalyText;
        private String _BtnHelpText;
        private String _BtnAdjText;
        private String _BtnGrafText;
        private String _SignageText;
        private String _Titlesoft;

        /// <summary>
        /// Version suffix appended to the product name in Titlesoft, e.g. "Electronic nose - 1.08".
        /// </summary>
        private String vers = "1.08";

        /// <summary>
        /// This class has its own ServiceData instance, and the poll below reads the language
        /// through it.
        /// </summary>
        private ServiceData Service = new ServiceData();

        public ModelViewMain()
        {
            PictureGE = "../Resource/GE.png";
            PictureENG = "../Resource/ENG.png";
            PictureRU = "../Resource/RU_set.png";
            BtnMainText = "ПОДКЛЮЧЕНИЕ";
            BtnDetalyText = "ИЗМЕРЕНИЕ";
            BtnHelpText = "ПОМОЩЬ";
            BtnAdjText = "НАСТРОЙКА";
            SignageText = "Электронный нос";

            Service.Language_Set(MenuLanguage.RU);
            Titlesoft = "Электронный нос - "+vers;

            // StartNew runs the loop on a thread-pool thread, so the constructor returns at once.
            // Pool threads are background threads, so the loop does not keep the process alive.
            Task.Factory.StartNew(() =>
            {
                while (true)
                {
                    // Blocks the pool thread for 100 ms per pass, which bounds how late a language
                    // change shows up: about one pass.
                    Task.Delay(100).Wait();
                    switch (Service.Language_Get())
                    {
                        // Each case rewrites the same nine properties, so every caption comes from
                        // one language; BtnGrafText is set by no case.
                        case MenuLanguage.RU:
                            PictureGE = "../Resource/GE.png";
                            PictureRU = "../Resource/RU_set.png";
                            PictureENG = "../Resource/ENG.png";

                            BtnMainText = "ПОДКЛЮЧЕНИЕ";
                            BtnDetalyText = "ИЗМЕРЕНИЕ";
                            BtnHelpText = "ПОМОЩЬ";
                            BtnAdjText = "НАСТРОЙКА";
                            SignageText = "Электронный нос";
                            Titlesoft = "Электронный нос - "+ vers;
                            break;
                        case MenuLanguage.GE:
                            PictureGE = "../Resource/GE_set.png";
                            PictureRU = "../Resource/RU.png";
                            PictureENG = "../Resource/ENG.png";

                            BtnMainText = "VERBINDUNG";
                            BtnDetalyText = "MESSUNG";
                            BtnHelpText = "HILFE";
                            BtnAdjText = "EINSTELLUNG";
                            SignageText = "Elektronische Nase";
                            Titlesoft = "Elektronische Nase - " + vers;
                            break;
                        case MenuLanguage.ENG:
                            PictureGE = "../Resource/GE.png";
                            PictureRU = "../Resource/RU.png";
                            PictureENG = "../Resource/ENG_set.png";

                            BtnMainText = "CONNECTION";
                            BtnDetalyText = "MEASUREMENT";
                            BtnHelpText = "HELP";
                            BtnAdjText = "SETTING";
                            SignageText = "Electronic nose";
                            Titlesoft = "Electronic nose - " + vers;
                            break;
                        // Any other value leaves the previous texts in place until a known
                        // language is read.
                        default:
                            break;
                    }

                    
                }
            }); 
        }

        public String PictureGE
        {
            get { return _PictureGE; }
            // Every assignment raises PropertyChanged, even for an equal value, so the poll loop
            // sends nine notifications every 100 ms.
            set { _PictureGE = value; OnPropertyChanged("PictureGE"); }
        }
        public String PictureRU
        {
            get { return _PictureRU; }
            set { _PictureRU = value; OnPropertyChanged("PictureRU"); }
        }
        public String PictureENG
        {
            get { return _PictureENG; }
            set { _PictureENG = value; OnPropertyChanged("PictureENG"); }
        }
        public String BtnMainText
        {
            get { return _BtnMainText; }
            set { _BtnMainText = value; OnPropertyChanged("BtnMainText"); }
        }
        public String BtnDetalyText
        {
            get { return _BtnDetalyText; }
            set { _BtnDetalyText = value; OnPropertyChanged("BtnDetalyText"); }
        }
        public String BtnAdjText
        {
            get { return _BtnAdjText; }
            set { _BtnAdjText = value; OnPropertyChanged("BtnAdjText"); }
        }
        public String BtnGrafText
        {
            get { return _BtnGrafText; }
            set { _BtnGrafText = value; OnPropertyChanged("BtnGrafText"); }
        }
        public String BtnHelpText
        {
            get { return _BtnHelpText; }
            set { _BtnHelpText = value; OnPropertyChanged("BtnHelpText"); }
        }
        public String SignageText
        {
            get { return _SignageText; }
            set { _SignageText = value; OnPropertyChanged("SignageText"); }
        }
        public String Titlesoft
        {
            get { return _Titlesoft; }
            set { _Titlesoft = value; OnPropertyChanged("Titlesoft"); }
        }
    }
}
