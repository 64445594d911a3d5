/*
 * Starts and stops publishing one Service, and isPublishing reports whether publishing is active.
 */
namespace alvoLin
{
    public interface IServicePublisher
    {
        void StopPublishing();
        void StartPublishing(Service aService);
        bool isPublishing { get; }
    }
}
