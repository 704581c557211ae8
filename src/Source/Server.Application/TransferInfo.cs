/*
 * Estimates transfer speed for one file. ChangeLastTime is called as each chunk completes and
 * slides a start/end window, and Speed turns the chunk size and the last window into bits per
 * second.
 */
using System;

namespace PELDEBEX.ServerCluster.Application
{
    class TransferInfo
    {
        readonly string m_fileId;
        DateTime m_lastStartTime;
        DateTime m_lastEndTime;
        int m_chunkSize;

        public TransferInfo(string fileId)
        {
            m_fileId = fileId;
            m_lastStartTime = DateTime.UtcNow;
            // MaxValue marks that no chunk has completed yet, which makes Speed report 0.
            m_lastEndTime = DateTime.MaxValue;
        }

        public long Speed
        {
            get
            {
                // Returns 0 when no chunk has finished, when the window is empty, or when the
                // reading is stale. It is stale once more seconds have passed since the last chunk
                // than chunkSize/1024; a 65,536-byte chunk goes stale after 64 s. Otherwise,
                // 65,536 bytes over a 0.5 s window gives 65,536*8/0.5 = 1,048,576.
                if (m_lastEndTime == DateTime.MaxValue)
                    return 0;
                else if ((DateTime.UtcNow - m_lastEndTime).TotalSeconds >
                         m_chunkSize / 1024.0)
                    return 0;
                else if (m_lastEndTime == m_lastStartTime)
                    return 0;
                else
                    return (long) (m_chunkSize*8/(m_lastEndTime - m_lastStartTime).TotalSeconds);
            }
        }

        public void ChangeLastTime()
        {
            // The first call only sets the end, so the first window runs from construction to that
            // call; each later call moves the old end into the start.
            if (m_lastEndTime != DateTime.MaxValue)
                m_lastStartTime = m_lastEndTime;
            m_lastEndTime = DateTime.UtcNow;
        }

        public string FileId
        {
            get { return m_fileId; }
        }

        internal void setChunkSize(int chunkSize)
        {
            m_chunkSize = chunkSize;
        }
    }
}
