using System.ComponentModel;
using Renmelor.Pixort.DomainModel;
using Renmelor.Pixort.Utility;

namespace FolderBrowser
{
    /// <summary>
    /// Base for models that follow one project: the project's changes reach
    /// OnModelPropertyChanged, and a new project reaches OnProjectChanged.
    /// </summary>
    public abstract class ProjectBoundModel : NotifyPropertyChangedObject
    {
        private Project _project;

        public Project Project
        {
            get { return _project; }
            set
            {
                if (_project != null)
                {
                    _project.PropertyChanged -= OnModelPropertyChanged;
                }
                _project = value;
                if (_project != null)
                {
                    _project.PropertyChanged += OnModelPropertyChanged;
                }
                OnProjectChanged();
                OnPropertyChanged(nameof(Project));
            }
        }

        protected virtual void OnProjectChanged()
        {
        }

        protected virtual void OnModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }
    }
}
