/*
 * Stand-in for the GeViScope server type of the Velrodex library. Its vendor SDK is not available,
 * so it is a GServer of type Gsc that works over the same stand-in video-management server as the
 * G-Core server (it connects, lists channels, sends actions and receives notifications exactly as
 * GngGCoreServer does). Compiled into the Integration.Velrodex.Common.Gng assembly.
 */
using System;
using Integration.Velrodex.Common.Gng;

namespace Integration.Velrodex.Common.Gsc
{
    public class GscGeViScopeServer : GngGCoreServer
    {
        public GscGeViScopeServer(IntPtr appHandle, string address, string userName, string password)
            : base(GType.Gsc, appHandle, address, userName, password)
        {
        }
    }
}
