using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace BatteryARM
{
    /// <summary>
    /// Base for view models: raises PropertyChanged so WPF bindings re-read a property.
    /// </summary>
    class VM: INotifyPropertyChanged
    {
        //Интерфейс INotifyPropertyChanged содержит событие PropertyChanged с делегатом PropertyChangedEventHandler 
        public event PropertyChangedEventHandler PropertyChanged;
        //В этом методе вызываем событие, 
        //передавая в качестве параметров ссылку на текущий класс и информацию об изменении - о смене свойства.
        public void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string prop = "")
        {
            // The null check skips the call when no binding has subscribed yet.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(prop));
        }
    }
}
