/*
 * Base class that raises PropertyChanged with the name of the property that changed. Subscribers
 * to the event are left out when the object is serialized.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace MyDrugs.Util
{
    [Serializable]
    public class NotifyPropertyChanged : INotifyPropertyChanged
    {
        /// <summary>
        /// Subscribers are not part of the serialized state, so a deserialized copy starts with
        /// none.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Called with no argument from a property setter, so the setter's own property name is
        /// passed.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // The local copy keeps a handler removed on another thread between the null check and
            // the call from making the invoke throw.
            var propertyChanged = PropertyChanged;
            if (propertyChanged == null)
                return;

            var eArgs = new PropertyChangedEventArgs(propertyName);
            propertyChanged(this, eArgs);
        }
    }
}
