/*
 * The model of a remote viewer workstation as the viewer-client tree shows it: a client holds
 * scenes, a scene holds view windows. Each raises PropertyChanged when its name or its collection
 * changes, and ToString gives the text of its tree node.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace Integration.Velrodex.Common
{
    public class GViewWindow : INotifyPropertyChanged
    {
        private string _name;

        public GViewWindow(string name)
        {
            _name = name;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                OnPropertyChanged(nameof(Name));
            }
        }

        public override string ToString()
        {
            return Name;
        }

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    public class GScene : GViewWindow
    {
        public GScene(string name) : base(name)
        {
            ViewWindowCollection = new ObservableCollection<GViewWindow>();
            ViewWindowCollection.CollectionChanged += (s, e) => OnPropertyChanged(nameof(ViewWindowCollection));
        }

        public ObservableCollection<GViewWindow> ViewWindowCollection { get; }
    }

    public class GViewerClient : GViewWindow
    {
        public GViewerClient(string name) : base(name)
        {
            SceneCollection = new ObservableCollection<GScene>();
            SceneCollection.CollectionChanged += (s, e) => OnPropertyChanged(nameof(SceneCollection));
        }

        public ObservableCollection<GScene> SceneCollection { get; }
    }
}
