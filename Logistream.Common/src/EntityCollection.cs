/*
 * A Guid-keyed collection of entities that mirrors membership changes between instances as JSON.
 * GenerateChangesJson turns an Add or Remove change event into an object holding the action and
 * the Guids involved. SyncListCollection applies such an object on the receiving side: it creates
 * or removes entries and raises one batched CollectionChanged event for them. Subclasses supply
 * entity creation through InternalAddNew and InternalSilentAddNew.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using Flekosoft.Common.Collection;
using Flekosoft.Common.Serialization;
using Logistream.Common.Interfaces;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Logistream.Common
{
    /// <summary>
    /// Common class to provide functionality suitable for Collections of Entities.
    /// </summary>
    /// <typeparam name="TV">Type for generic collection</typeparam>
    public abstract class EntityCollection<TV> : DictionaryCollection<Guid,TV>
    {
        /// <inheritdoc />
        protected EntityCollection(string collectionInstanceName) : base(collectionInstanceName, true)
        {
            
        }

        /// <summary>
        /// Picks a new Guid and hands it to InternalAddNew, which leaves creating and adding the
        /// entity to the subclass.
        /// </summary>
        public void AddNew()
        {
            var guid = Guid.NewGuid();
            var contains = true;
            while (contains)
            {
                contains = ContainsKey(guid);
                guid = Guid.NewGuid();
            }

            InternalAddNew(guid);
        }
        
        public abstract void InternalAddNew(Guid guid);

        /// <summary>
        /// Scratch list reused by every SyncListCollection call and cleared before each use, so
        /// calls must not overlap.
        /// </summary>
        private readonly List<TV> _updateList = new List<TV>();

        /// <summary>
        /// Removing two entities yields ChangedItems with two objects, each holding one "Guid". For
        /// actions other than Add and Remove the array stays empty. Every item must implement
        /// IEntity, or the loop's cast throws.
        /// </summary>
        protected string GenerateChangesJson(NotifyCollectionChangedEventArgs e)
        {
            var changesJObject = new JObject {{"Action", new JValue(e.Action)}};

            var jsonList = new JArray();
            if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach (IEntity entity in e.OldItems)
                {
                    jsonList.Add(new JObject { { "Guid", new JValue(entity.Guid) } });
                }
            }
            if(e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (IEntity entity in e.NewItems)
                {
                    jsonList.Add(new JObject { { "Guid", new JValue(entity.Guid) } });
                }
            }

            
            changesJObject.Add("ChangedItems", jsonList);

            return changesJObject.ToString(Formatting.Indented);
        }

        /// <summary>
        /// Ignores input missing either key. Reset clears the collection; Remove and Add apply the
        /// listed Guids. Guids already absent for Remove, or already present for Add, are skipped
        /// and left out of the event.
        /// </summary>
        protected void SyncListCollection(JObject state)
        {
            if (!state.ContainsKey("Action"))
            {
                return;
            }

            if (!state.ContainsKey("ChangedItems"))
            {
                return;
            }


            // The action is read back as the numeric value of NotifyCollectionChangedAction.
            var action = (NotifyCollectionChangedAction)((int)state.GetValue("Action"));

            if (action == NotifyCollectionChangedAction.Reset)
            {
                if (Count != 0)
                {
                    Clear();
                }
            }



            if (action == NotifyCollectionChangedAction.Remove)
            {
                // A ChangedItems value that is not an array makes this cast throw; each element
                // must be an object, since the foreach casts to JObject.
                var changedItems = (JArray)state.GetValue("ChangedItems");
                if (changedItems == null)
                {
                    return;
                }

                _updateList.Clear();
                foreach (JObject itemJToken in changedItems)
                {
                    if (itemJToken.ContainsKey("Guid"))
                    {
                        var guid = (Guid)itemJToken.GetValue("Guid");
                        if (InternalContainsKey(guid))
                        {
                            // The entity is fetched before removal, so it can still be disposed
                            // and reported in the Remove event.
                            var entity = this[guid];
                            if (InternalRemove(guid))
                            {
                                TryToDispose(entity);
                            }
                            _updateList.Add(entity);
                        }
                    }
                }

                if (_updateList.Count != 0)
                {
                    // A copy is passed, so clearing _updateList in a later call does not alter the
                    // item list this event reported.
                    OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, new List<TV>(_updateList)));
                }
            }

            if (action == NotifyCollectionChangedAction.Add)
            {

                var changedItems = (JArray)state.GetValue("ChangedItems");
                if (changedItems == null)
                {
                    return;
                }
                _updateList.Clear();

                foreach (JObject itemJToken in changedItems)
                {
                    if (itemJToken.ContainsKey("Guid"))
                    {

                        var guid = (Guid)itemJToken.GetValue("Guid");
                        if (!InternalContainsKey(guid))
                        {
                            // Silent add, so listeners get the one batched Add event below instead
                            // of one event per entry.
                            InternalSilentAddNew(guid);
                            _updateList.Add(this[guid]);
                        }
                    }
                }

                if (_updateList.Count != 0)
                {
                    OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, new List<TV>(_updateList)));
                }
            }
        }

        public abstract void InternalSilentAddNew(Guid guid);
    }
}
