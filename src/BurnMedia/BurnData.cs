using IMAPI2.Interop;

namespace BurnMedia
{
    /// <summary>
    /// What the burn worker hands to its progress handler: the recorder it burns on, the task and
    /// status message, and the figures of the last IDiscFormat2DataEventArgs. A struct, so that
    /// each report hands over a copy that the worker does not change while the UI reads it.
    /// </summary>
    struct BurnData
    {
        public string uniqueRecorderId;
        public string statusMessage;
        public BURN_MEDIA_TASK task;
        public IMAPI_FORMAT2_DATA_WRITE_ACTION currentAction;
        public long elapsedTime;
        public long remainingTime;
        public long totalTime;
        public long startLba;
        public long sectorCount;
        public long lastReadLba;
        public long lastWrittenLba;
        public long totalSystemBuffer;
        public long usedSystemBuffer;
        public long freeSystemBuffer;
    }
}
