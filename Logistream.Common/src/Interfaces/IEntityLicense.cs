/*
 * Observable license entry for one entity type: expiry, name, and allowed versus used instance
 * counts.
 */
using System;
using System.ComponentModel;

namespace Logistream.Common.Interfaces
{
    public interface IEntityLicense : INotifyPropertyChanged
    {
        DateTime ValidUntil { get; }
        string EntityType { get; }
        string Name { get; }
        int MaxInstancesAmount { get; }
        int InstancesUsed { get; }
    }
}
