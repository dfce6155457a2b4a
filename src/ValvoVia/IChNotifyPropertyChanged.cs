using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace ValvoVia
{
    /// <summary>
    /// Base for binding sources: SetValue stores a property's value and raises PropertyChanged
    /// only when the value changed.
    /// </summary>
    public abstract class IChNotifyPropertyChanged : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void SetValue<T>(ref T Field, T Value, [CallerMemberName] string strPropertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(Field, Value)) return;

            Field = Value;
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(strPropertyName));
        }
    }
}
