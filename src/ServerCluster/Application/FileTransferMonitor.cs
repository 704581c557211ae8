/*
 * Throttles concurrent file transfers from one process-wide instance. Transfers register a
 * TransferInfo by file id with add. Pause then sleeps the calling thread in proportion to that
 * file's share of the combined speed, but only when RestrictSpeed is on and the total passes 30%
 * of the limit. A second map of FileTransferSession objects, filled by Register, takes byte
 * counts, speed updates and access updates. Unregister clears an id from both maps.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using log4net;
using System.Reflection;
using PELDEBEX.ServerCluster.BinaryFile.Local;

namespace PELDEBEX.ServerCluster.Application
{
    class FileTransferMonitor
    {
        private static readonly ILog m_logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private static FileTransferMonitor m_instance = null;
        private static object m_syncRoot = new object();
        public static FileTransferMonitor Instance
        {
            get
            {
                // Double-checked locking skips the lock once the instance exists. The second test
                // inside the lock stops two racing first callers from each building an instance.
                if (m_instance == null)
                {
                    lock (m_syncRoot)
                    {
                        if (m_instance == null)
                            m_instance = new FileTransferMonitor();
                    }
                }
                return m_instance;
            }
        }

        private bool m_restrictSpeed;
        /// <summary>
        /// Maps file id to TransferInfo; these entries alone feed TotalSpeed, TransferCount and the
        /// sleep computation.
        /// </summary>
        private Hashtable m_inTransfer = new Hashtable();

        // 总限速大小:100Mbit
        private static readonly long LimitSpeed = 104857600;
        // 休眠时间200ms
        private static readonly long BaseSleepTime = 200;
        // 文件传输速度限制大小的比例
        private static readonly double FileTransferLimit = 0.3;

        private FileTransferMonitor()
        {

        }

        public void add(TransferInfo transferInfo)
        {
            lock (m_inTransfer.SyncRoot)
            {
                // A repeated file id replaces the earlier TransferInfo, so each file is counted
                // once.
                if (!m_inTransfer.ContainsKey(transferInfo.FileId))
                    m_inTransfer.Add(transferInfo.FileId, transferInfo);
                else
                    m_inTransfer[transferInfo.FileId] = transferInfo;
            }
        }

        public void remove(string fileId)
        {
            lock (m_inTransfer.SyncRoot)
            {
                m_inTransfer.Remove(fileId);
                m_logger.DebugFormat("fileId {0} remove from speed list.", fileId);
            }
        }

        public void Pause(string fileId)
        {
            // With RestrictSpeed off, nothing is summed and the caller never waits.
            if (!RestrictSpeed)
                return;
            int sleepInterval = SleepInterval(fileId);
            m_logger.DebugFormat("{0} sleep {1} million seconds", fileId, sleepInterval);
            System.Threading.Thread.Sleep(sleepInterval);
        }

        public void ChangeLastTime(string fileId)
        {
            // The Hashtable indexer yields null for a missing key, so unknown ids are ignored.
            TransferInfo info = m_inTransfer[fileId] as TransferInfo;
            if (info != null)
            {
                info.ChangeLastTime();
            }
        }

        private int SleepInterval(string fileId)
        {
            //////////////////////////////////////////
            // 休眠算法：SL = N*log(N,2)*BaseSleepTime*speed/SP
            // 其中 SL为休眠时间，N为正在传送的文件个数，speed为当前文件传输速度，SP为所有正在传送文件的总传输速度
            // 即指：休眠时间 = 文件个数 * 文件个数的对数 * 基本休眠时间 * 当前速度 / 传输总速度
            // SL越大，表明传输速度越快；N越大，文件个数越多，休眠时间也越大
            /////////////////////////////////////////

            // 如果传输总速度小于 LimitSpeed*30% 则不休眠
            // 即当传输总速度小于30M的时候进行传输不限速
            long totalSpeed = TotalSpeed;
            m_logger.DebugFormat("TotalSpeed:{0}", totalSpeed);
            // The threshold is 104857600 * 0.3 = 31457280 bit/s, so a total of 25000000 returns 0
            // without touching the per-file entry.
            if (totalSpeed < LimitSpeed * FileTransferLimit)
            {
                return 0;
            }
            else
            {
                m_logger.DebugFormat("currentSpeed: {0}bit/s, LimitSpeed: {1}bit/s, MaxSleep: {2} million seconds", (m_inTransfer[fileId] as TransferInfo).Speed, LimitSpeed * FileTransferLimit, BaseSleepTime);
                // With two transfers at 20000000 and 15000000 bit/s (total 35000000), the first
                // sleeps 2 * log2(2) * 200 * 20000000 / 35000000 = 228 ms after truncation, and
                // the second sleeps 171 ms. With one transfer log2(1) is 0, so a lone file never
                // sleeps.
                return (int)(TransferCount * Math.Log(TransferCount, 2) * BaseSleepTime * (m_inTransfer[fileId] as TransferInfo).Speed / totalSpeed);
            }
        }

        // 所有正在上传、下载的文件的传输速度之和
        private long TotalSpeed
        {
            get
            {
                lock (m_inTransfer.SyncRoot)
                {
                    long sum = 0;
                    foreach (TransferInfo info in m_inTransfer.Values)
                    {
                        sum += info.Speed;
                    }
                    return sum;
                }
            }
        }

        // 所有正在上传、下载的文件的个数
        private int TransferCount
        {
            get
            {
                lock (m_inTransfer.SyncRoot)
                {
                    return m_inTransfer.Count;
                }
            }
        }

        public bool RestrictSpeed
        {
            get { return m_restrictSpeed; }
            set { m_restrictSpeed = value; }
        }

        /// <summary>
        /// This registry is keyed by file id and guarded by locking the dictionary itself,
        /// separately from m_inTransfer.
        /// </summary>
        private readonly Dictionary<string, FileTransferSession> m_sessions = new Dictionary<string, FileTransferSession>();

        public static FileTransferMonitor GetInstance()
        {
            return Instance;
        }

        public void Register(FileTransferSession session)
        {
            // A null session or file id is dropped; registering the same id again replaces the
            // earlier session.
            if (session == null || session.FileId == null)
                return;
            lock (m_sessions)
            {
                m_sessions[session.FileId] = session;
            }
        }

        public void Unregister(string fileId)
        {
            if (fileId == null)
                return;
            lock (m_sessions)
            {
                m_sessions.Remove(fileId);
            }
            // Also drops the TransferInfo, so the file stops counting toward TotalSpeed and
            // TransferCount.
            remove(fileId);
        }

        public void AddTransferredBytes(string fileId, long bytes)
        {
            FileTransferSession session = FindSession(fileId);
            if (session != null)
            {
                // The dictionary lock is already released here. Locking the session serializes
                // updates for one file while other files proceed.
                lock (session)
                {
                    session.AddTransferredBytes(bytes);
                }
            }
        }

        public void UpdateSpeed(string fileId)
        {
            FileTransferSession session = FindSession(fileId);
            if (session != null)
            {
                lock (session)
                {
                    session.UpdateSpeed();
                }
            }
        }

        public void UpdateLastAccess(string fileId)
        {
            FileTransferSession session = FindSession(fileId);
            if (session != null)
            {
                lock (session)
                {
                    session.UpdateLastAccess();
                }
            }
        }

        private FileTransferSession FindSession(string fileId)
        {
            if (fileId == null)
                return null;
            lock (m_sessions)
            {
                // An unknown id leaves session null, which every caller treats as nothing to do.
                m_sessions.TryGetValue(fileId, out FileTransferSession session);
                return session;
            }
        }

        internal void setChunkSize(string fileId, int chunkSize)
        {
            lock (m_inTransfer.SyncRoot)
            {
                // The chunk size is set only for files already added through add.
                if (m_inTransfer.ContainsKey(fileId))
                    (m_inTransfer[fileId] as TransferInfo).setChunkSize(chunkSize);
            }
        }
    }
}
