/*
 * Observable, disposable license store that reports demo mode, expiry, computer id and per-entity
 * licenses, and takes new license strings through AddLicense.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace Logistream.Common.Interfaces
{
    public interface ILicenseManager : INotifyPropertyChanged, IDisposable
    {
        bool IsDemoMode { get; }
        DateTime ValidUntil { get; }
        string ComputerId { get; }
        ReadOnlyCollection<IEntityLicense> EntityLicenses { get; }
        void AddLicense(string license);
    }
}
