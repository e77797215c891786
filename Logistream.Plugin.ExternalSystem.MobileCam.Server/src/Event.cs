/*
 * Extends Menu with an event type, which starts as Simple, and a string list of choices that logs
 * at every level. Changes to the list's contents are reported again as a change of the ChoiceList
 * property, so code watching the Event's properties also sees edits to its choices.
 */
using Flekosoft.Common;
using Flekosoft.Common.Collection;
using System.Collections.Specialized;
namespace Logistream.Plugin.ExternalSystem.MobileCam.Server
{
    public class Event: Menu
    {
        private EventType _type;
        public Event(object parent, MobileCamOperatorSettings mobileCamOperatorSettings): base(parent, mobileCamOperatorSettings)
        {
            _type = EventType.Simple;
            ChoiceList = new ListCollection<string>("Choice collection of Event");
            ChoiceList.LogLevel = Flekosoft.Common.Logging.LogRecordLevel.ALL;

            ImageSource = @"../Assets/message 16.png";

            ChoiceList.CollectionChanged += ChoiceList_CollectionChanged;
        }

        private void ChoiceList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            OnPropertyChanged("ChoiceList");
        }

        public EventType Type { get => _type; set { if (_type != value) { _type = value; OnPropertyChanged(); } } }
        public ListCollection<string> ChoiceList { get; }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The list is created in the constructor and can't be replaced, so this object
                // disposes it before the base cleanup runs.
                ChoiceList.Dispose();
            }

            base.Dispose(disposing);
        }
    }
}
