/*
 * Keeps process-wide settings in static fields: the menu language, starting as RU, and a
 * port-selected flag, starting false.
 */
namespace BatteryARM
{
    class ServiceData
    {
        private static MenuLanguage _Language = MenuLanguage.RU;

        private static bool _PortSelect = false;
        public static bool PortSelect
        {
            get { return _PortSelect; }
            set { _PortSelect = value; }
        }

        /// <summary>
        /// Instance methods over a static field, so every ServiceData instance reads and writes one
        /// shared language.
        /// </summary>
        public MenuLanguage Language_Get()
        {
            return _Language;
        }
        public void Language_Set(MenuLanguage value)
        {
            _Language = value;
        }
    }
}
