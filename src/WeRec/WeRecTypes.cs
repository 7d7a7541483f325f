/*
 * Result codes for starting and stopping a recording, and a listener told whether the device
 * supports recording or the check failed.
 */
namespace WeRec
{
    public enum StartRecordResult
    {
        Success,
        IsRecording,
        Failed,
    }

    public enum StopRecordResult
    {
        Success,
        IsNotRecording,
        MinTimeLimit,
        Failed,
    }

    public interface WeRecSupportListener
    {
        void onSupportDevice();
        void onNonSupportDevice();
        void onUnKnownDevice();
        void onCheckFaild(string msg);
    }
}
