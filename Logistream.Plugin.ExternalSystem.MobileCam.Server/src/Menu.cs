using System.Collections.Specialized;
using System.ComponentModel;
using Flekosoft.Common;
using Flekosoft.Common.Collection;

namespace Logistream.Plugin.ExternalSystem.MobileCam.Server
{
    /// <summary>A node of an operator's phone menu: a named menu holding menus and events (Event derives from it).
    /// A change of the node, of its Nodes or of any nested node is raised as a change of this node.</summary>
    public class Menu : PropertyChangedErrorNotifyDisposableBase
    {
        private readonly object _parent;
        private readonly MobileCamOperatorSettings _owner;
        private string _name = string.Empty;
        private int _id;
        private string _imageSource = string.Empty;

        public Menu(object parent, MobileCamOperatorSettings owner) : base($"Menu of {owner}")
        {
            _parent = parent;
            _owner = owner;
            Nodes = new ListCollection<Menu>("Nodes of menu of " + owner);
            Nodes.CollectionChanged += Nodes_CollectionChanged;
            Nodes.PropertyChanged += Nodes_PropertyChanged;
        }

        public string Name { get => _name; set { if (_name != value) { _name = value; OnPropertyChanged(); } } }

        public int Id { get => _id; set { if (_id != value) { _id = value; OnPropertyChanged(); } } }

        public string ImageSource { get => _imageSource; set { if (_imageSource != value) { _imageSource = value; OnPropertyChanged(); } } }

        public ListCollection<Menu> Nodes { get; }

        private void Nodes_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            OnPropertyChanged(nameof(Nodes));
        }

        private void Nodes_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            OnPropertyChanged(nameof(Nodes));
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Nodes.CollectionChanged -= Nodes_CollectionChanged;
                Nodes.PropertyChanged -= Nodes_PropertyChanged;
                foreach (Menu node in Nodes.AsReadOnly()) node.Dispose();
                Nodes.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
