/*
 * Base for folder-browser models, giving them property-change notification through
 * NotifyPropertyChangedObject.
 */
using Renmelor.Pixort.Utility;

namespace FolderBrowser
{
    public abstract class ModelBase : NotifyPropertyChangedObject
    {
        protected ModelBase()
        {
        }
    }
}
