using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.CompilerServices;
using Support;

namespace Renmelor.Pixort.Utility
{
    /// <summary>
    /// Notification object that implements INotifyPropertyChanged.
    /// </summary>
    [DataContract]
    public class NotifyPropertyChangedObject : INotifyPropertyChanged
    {
        /******************************************************************/
        /* EVENTS                                                         */
        /******************************************************************/
        #region Events

        /// <summary>
        /// Event that is raised when a property of the object has changed.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises the PropertyChanged event with the given property name.
        /// </summary>
        /// <param name="propertyName">The name of the property that
        /// will be mentioned in the args.</param>
        [ParameterName]
        protected void RaisePropertyChanged(string propertyName)
        {
            // Copying the delegate to a local first means a handler unsubscribing on another
            // thread between the null check and the call cannot cause a NullReferenceException.
            var propertyChanged = PropertyChanged;
            // With no subscribers the event is null, so raising is skipped and nothing happens.
            if (propertyChanged != null)
                propertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion Events
        /******************************************************************/
        /* FUNCTIONS                                                      */
        /******************************************************************/
        #region Functions

        /// <summary>
        /// Raises the PropertyChanged event with the given property name.
        /// If no property name is given, it is inferred from the caller's
        /// member name.
        /// </summary>
        /// <param name="propertyName">The name of the property; usually
        /// left out so that the caller's member name is used.</param>
        [ParameterName]
        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // When called from a property setter without an argument, the compiler supplies the
            // setter's property name, so renaming the property keeps the notification in step.
            RaisePropertyChanged(propertyName);
        }

        /// <summary>
        /// Warning function that checks that the given property actually
        /// exists. If the property is misnamed, a <see cref="ArgumentException"/>
        /// will be thrown.
        /// </summary>
        /// <remarks>
        /// In a release build, calls to this function are compiled out.
        /// Ensure that your project settings have the DEBUG symbol defined
        /// for the check to take effect.
        /// </remarks>
        /// <param name="propertyName">The name of the property to check.</param>
        [Conditional("DEBUG")]
        private void VerifyPropertyName(string propertyName)
        {
            // GetType returns the runtime type, so properties declared on derived classes are
            // found as well as those on this base class.
            var objType = GetType();
            // GetProperty looks only at public properties and throws on an ambiguous match; a null
            // name makes it throw ArgumentNullException rather than the ArgumentException below.
            if (objType.GetProperty(propertyName) == null)
                throw new ArgumentException("Invalid property name: " + propertyName + "" + objType);
        }
        #endregion Functions
    }
}
