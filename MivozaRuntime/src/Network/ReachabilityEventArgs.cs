/*
 * Event arguments carrying one read-only ReachabilityStatus, set in the constructor and exposed
 * through Status.
 */
using System;

namespace Mivoza.Runtime.Network
{
    public class ReachabilityEventArgs : EventArgs
    {
        private readonly ReachabilityStatus _status;
        public ReachabilityEventArgs(ReachabilityStatus status)
        {
            _status = status;
        }
        public ReachabilityStatus Status { get { return _status; } }
    }
}
