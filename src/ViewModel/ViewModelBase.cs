namespace Ixvelor.Migrate7.InjectionMapper.ViewModel
{
    using System.ComponentModel;

    /// <summary>
    /// Provides basic functionality for ViewModels
    /// </summary>
    public abstract class ViewModelBase : INotifyPropertyChanged
    {
        /// <summary>
        /// Event triggered when a property is changed
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Triggers a property changed event
        /// </summary>
        /// <param name="propertyName">the property that was changed</param>
        protected void RaisePropertyChanged(string propertyName)
        {
            // With no subscribers the event is null, so invoking it unguarded would throw.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
