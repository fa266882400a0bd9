/*
 * Declares the reasons a jump list item can be rejected and the taskbar progress states, each with
 * a fixed integer value.
 */
namespace Microsoft.Windows.Shell
{
    public enum JumpItemRejectionReason {
        None = 0,
        InvalidItem = 1,
        NoRegisteredHandler = 2,
        RemovedByUser = 3,
    }

    public enum TaskbarItemProgressState {
        None = 0,
        Indeterminate = 1,
        Normal = 2,
        Error = 3,
        Paused = 4,
    }
}
