/*
 * Declares the handler signature for events that carry CSMessageSyncArgs.
 */
namespace InternalServiceManager.Service
{
    public delegate void CSMessageSyncHandler(object sender, CSMessageSyncArgs e);
}
