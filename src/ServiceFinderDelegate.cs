/*
 * Declares a three-value state enum and two callback interfaces. TightVNCClientDelegate has the
 * same three methods as IVNCClientDelegate.
 */
using System;

namespace alvoLin
{
    public enum StateVariableState
    {
        /// <summary>
        /// Set explicitly to 0, so default(StateVariableState) is uninitialized, and the next two
        /// members take the values 1 and 2.
        /// </summary>
        StateVariableStateUninitialized = 0,
        StateVariableStateUpdating,
        StateVariableStateUpdated
    };

    public interface TightVNCClientDelegate
    {
        void startSucceeded(int port);
        void startFailedMutex(); 
        void startFailedError();
    }

    public interface ServiceFinderDelegate
    {
        void networkServiceWasFound(ServiceType serviceType, int port, String ip, bool wasFound);
        void Log(string message); 
    }
}
