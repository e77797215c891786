/*
 * Base for per-protocol connection state owned by an EndpointData parent. It tracks the local and
 * remote addresses with change notifications. IsConnected is true only while both addresses are
 * set, and Clear sets both to null, raising PropertyChanged for each one that was set.
 */
using System.Net;
using Flekosoft.Common;

namespace Logistream.Integration.MobileCam
{
	public abstract class ProtocolEndpointData : PropertyChangedErrorNotifyDisposableBase
	{
		private IPEndPoint _remoteIpEndPoint;
		private IPEndPoint _localIpEndPoint;

		protected ProtocolEndpointData(EndpointData parent)
		{
			Parent = parent;
		}

		internal EndpointData Parent { get; }

		public IPEndPoint RemoteIpEndPoint
		{
			get => _remoteIpEndPoint;
			internal set
			{
				if (Equals(_remoteIpEndPoint, value))
					return;

				_remoteIpEndPoint = value;
				OnPropertyChanged();
			}
		}

		public IPEndPoint LocalIpEndPoint
		{
			get => _localIpEndPoint;
			internal set
			{
				if (Equals(_localIpEndPoint, value))
					return;

				_localIpEndPoint = value;
				OnPropertyChanged();
			}
		}

		public bool IsConnected => LocalIpEndPoint != null && RemoteIpEndPoint != null;

		internal virtual void Clear()
		{
			RemoteIpEndPoint = null;
			LocalIpEndPoint = null;
		}
	}
}
