using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using Logistream.Common;
using Logistream.Common.Actions;
using Logistream.Common.Interfaces;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
    public class LogistreamCommonTests
    {
        private class Handler : IActionHandler
        {
            public readonly BlockingCollection<IAction> Received = new BlockingCollection<IAction>();
            public void HandleAction(IAction action) => Received.Add(action);

            public List<string> TakeUntilEnd()
            {
                var list = new List<string>();
                while (Received.TryTake(out var a, 5000))
                {
                    var text = a is ActionString s ? s.String : a.GetType().Name;
                    if (text == "end") return list;
                    list.Add(text);
                }
                throw new TimeoutException("end action not delivered");
            }
        }

        private class TestEntity : Entity
        {
            public TestEntity(Guid guid, bool isClientSide) : base(guid, isClientSide, "Test entity " + guid) { }
            public void Apply(string json)
            {
                var state = JObject.Parse(json);
                CheckAndUpdateProperty(state, nameof(Name));
                CheckAndUpdateProperty(state, nameof(Comment));
                CheckAndUpdateProperty(state, nameof(IsEnabled));
            }
        }

        private class TestEntityCollection : EntityCollection<IEntity>
        {
            public readonly List<string> Changes = new List<string>();
            public readonly List<NotifyCollectionChangedAction> Raised = new List<NotifyCollectionChangedAction>();
            private readonly bool _isClientSide;

            public TestEntityCollection(bool isClientSide) : base("Test collection")
            {
                _isClientSide = isClientSide;
                CollectionChanged += (s, e) => { Raised.Add(e.Action); Changes.Add(GenerateChangesJson(e)); };
            }

            public override void InternalAddNew(Guid guid) => Add(guid, new TestEntity(guid, _isClientSide));
            public override void InternalSilentAddNew(Guid guid) => InternalAdd(guid, new TestEntity(guid, _isClientSide));
            public void Sync(string json) => SyncListCollection(JObject.Parse(json));
        }

        private class TestScannerHardwareProvider : ScannerHardwareProvider
        {
            public TestScannerHardwareProvider() : base(Guid.NewGuid(), false, "Test provider", null) { }
            public void Scan(string data) => SendNewScannedDataInternal(data, 5, "device-1");
            public override void SendState() { }
        }

        [Fact]
        public void ActionDispatcher_DeliversSubscribedTypes_AndDirectActionsOnlyToReceiver()
        {
            var stringsOnly = new Handler();
            var stringsAndCustom = new Handler();
            ActionDispatcher.Instance.Subscribe(stringsOnly, new List<ActionType> { ActionType.ActionString }.AsReadOnly());
            ActionDispatcher.Instance.Subscribe(stringsAndCustom, new List<ActionType> { ActionType.ActionString, ActionType.ActionCustom }.AsReadOnly());
            try
            {
                ActionDispatcher.Instance.DispatchAction(new ActionCustom(this, 1, "custom"));
                ActionDispatcher.Instance.DispatchAction(new ActionString(this, "broadcast"));
                ActionDispatcher.Instance.DispatchAction(new ActionString(this, stringsOnly, "direct"));
                ActionDispatcher.Instance.DispatchAction(new ActionScannedData(this, "not subscribed"));
                ActionDispatcher.Instance.DispatchAction(new ActionString(this, "end"));

                Assert.Equal(new[] { "broadcast", "direct" }, stringsOnly.TakeUntilEnd());
                Assert.Equal(new[] { "ActionCustom", "broadcast" }, stringsAndCustom.TakeUntilEnd());
            }
            finally
            {
                ActionDispatcher.Instance.Unsubscribe(stringsOnly);
                ActionDispatcher.Instance.Unsubscribe(stringsAndCustom);
            }
        }

        [Fact]
        public void Entity_AppliesJsonValues_ServerSideAndClientSide()
        {
            using (var server = new TestEntity(Guid.NewGuid(), false))
            using (var client = new TestEntity(Guid.NewGuid(), true))
            {
                var serverChanged = new List<string>();
                var clientChanged = new List<string>();
                var clientToServer = new List<string>();
                server.PropertyChanged += (s, e) => serverChanged.Add(e.PropertyName);
                client.PropertyChanged += (s, e) => clientChanged.Add(e.PropertyName);
                client.PropertyChangedInternal += (s, e) => clientToServer.Add(e.PropertyName);

                const string json = "{\"Name\":\"Dock 1\",\"Comment\":\"gate\",\"IsEnabled\":false}";
                server.Apply(json);
                client.Apply(json);

                foreach (var entity in new[] { server, client })
                {
                    Assert.Equal("Dock 1", entity.Name);
                    Assert.Equal("gate", entity.Comment);
                    Assert.False(entity.IsEnabled);
                }
                Assert.Equal(new[] { "Name", "Comment", "IsEnabled" }, serverChanged);
                Assert.Equal(new[] { "Name", "Comment", "IsEnabled" }, clientChanged);
                Assert.Empty(clientToServer); // values from the server are not sent back

                client.Name = "Dock 2"; // an edit on the client goes to the server only
                Assert.Equal(new[] { "Name" }, clientToServer);
                Assert.Equal(3, clientChanged.Count);
            }
        }

        [Fact]
        public void EntityCollection_ProducesAndAppliesAddRemoveChanges()
        {
            using (var server = new TestEntityCollection(false))
            using (var client = new TestEntityCollection(true))
            {
                server.AddNew();
                var entity = Assert.Single(server.AsReadOnly());
                var added = JObject.Parse(Assert.Single(server.Changes));
                Assert.Equal((int)NotifyCollectionChangedAction.Add, (int)added["Action"]);
                Assert.Equal(entity.Guid, (Guid)added["ChangedItems"][0]["Guid"]);

                client.Sync(server.Changes[0]);
                client.Sync(server.Changes[0]); // an item already there is not added twice
                Assert.True(client.ContainsKey(entity.Guid));
                Assert.Equal(1, client.Count);

                var clientEntity = (TestEntity)client[entity.Guid];
                Assert.True(server.Remove(entity.Guid));
                client.Sync(server.Changes[1]);
                Assert.False(client.ContainsKey(entity.Guid));
                Assert.Equal(new[] { NotifyCollectionChangedAction.Add, NotifyCollectionChangedAction.Remove }, client.Raised.ToArray());
                Assert.Null(EntityManager.Instance.FindEntity(clientEntity.Guid)); // removed entity was disposed
            }
        }

        [Fact]
        public void ScannerHardwareProvider_PassesScanOnlyWhileEnabled()
        {
            using (var provider = new TestScannerHardwareProvider())
            {
                var scans = new List<ScannedDataEventArgs>();
                provider.ScannedDataEvent += (s, e) => scans.Add(e);

                provider.Scan("4006381333931");
                provider.IsEnabled = false;
                provider.Scan("ignored");

                var scan = Assert.Single(scans);
                Assert.Equal("4006381333931", scan.Data);
                Assert.Equal(5u, scan.MessageId);
                Assert.Equal("device-1", scan.DeviceId);
            }
        }
    }
}
