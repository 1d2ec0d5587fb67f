/*
 * Contract for a source that raises ReachabilityUpdated carrying the new ReachabilityStatus.
 */
using System;

namespace Mivoza.Runtime.Network
{
    public interface IReachability
    {
        event EventHandler<ReachabilityEventArgs> ReachabilityUpdated;
    }
}
