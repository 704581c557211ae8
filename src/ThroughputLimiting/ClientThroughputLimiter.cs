/*
 * Throttles responses per client session. A process-wide singleton keeps a dictionary from session
 * key to ClientAnalyzeItem, guarded by one lock. Callers register an item, record its length with
 * SetResponseLength, call LimitThroughput before responding, which may sleep the calling thread,
 * and call EndResponse after sending so the item's rate is updated. Sleeping happens only when
 * IsEnabled is set and the summed rate of all items reaches the threshold. The wait grows with the
 * client's share of that total and with the number of registered items.
 */
using System;
using System.Collections.Generic;
using ClientAnalysis;
using Microsoft.Extensions.Logging;
using PELDEBEX.Utils.Common;

namespace ThroughputLimiting
{
    /// <summary>
    /// 实现客户端的数据流量控制(限速器)。
    ///
    /// 特性：
    /// 维持一个C#字典（Key=SessionId, Value = ClientAnalyzeItem）。
    /// 响应客户端前调用LimitThroughput，按总流量计算并等待。
    /// 发送数据包后调用EndResponse，统计并更新速率。
    /// </summary>
    class ClientThroughputLimiter
    {
        /// <summary>
        /// 30 * 1024 * 1024 = 31,457,280 bits per second summed over all items.
        /// </summary>
        private const double ThroughputThreshold = 30 * 1024 * 1024;//bit per second
        /// <summary>
        /// Per-unit wait in milliseconds, scaled in CalculateWaitTime.
        /// </summary>
        private const long BaseRefreshTime = 200;//ms
        private static readonly ILogger Logger = AppLogger.CreateLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        private static ClientThroughputLimiter _instance = null;
        private static readonly Object InstanceLocker = new Object();//必须为readonly
        public static ClientThroughputLimiter Instance
        {
            get
            {
                // Double-checked so the lock is taken only while no instance exists yet.
                if (ClientThroughputLimiter._instance == null)
                {
                    lock (InstanceLocker)
                    {
                        if (ClientThroughputLimiter._instance == null)
                        {
                            ClientThroughputLimiter._instance = new ClientThroughputLimiter();
                        }
                    }
                }
                return ClientThroughputLimiter._instance;
            }
        }
        private readonly IDictionary<String, ClientAnalyzeItem> ClientAnalyzeItems;
        private readonly object ClientAnalyzeItemsLocker;
        private ClientThroughputLimiter()
        {
            ClientAnalyzeItems = new Dictionary<String, ClientAnalyzeItem>();
            ClientAnalyzeItemsLocker = new object();
        }
        //添加客户端数据流量分析器
        public void AddClientAnalyzeItem(ClientAnalyzeItem item)
        {
            lock (ClientAnalyzeItemsLocker)
            {
                // The indexer replaces any item already stored under the same key.
                ClientAnalyzeItems[item.ClientKey] = item;
            }
        }
        public void RemoveClientAnalyzeItem(String sessionId)
        {
            lock (ClientAnalyzeItemsLocker)
            {
                // Removing an unknown session leaves the dictionary unchanged.
                ClientAnalyzeItems.Remove(sessionId);
                Logger.LogDebug("Remove the ClientAnalyzeItem of {0}.", sessionId);
            }
        }
        /// <summary>
        /// 响应客户端前，按流量控制结果等待。
        /// </summary>
        /// <param name="sessionId">客户端会话ID</param>
        public void LimitThroughput(String sessionId)
        {
            // When disabled, no lock is taken and the caller never waits.
            if (!IsEnabled) return;
            int refreshRate = CalculateWaitTime(sessionId);
            Logger.LogDebug("Limit the Throughput of {0}: Added Wait time = {1} (ms)", sessionId, refreshRate);
            // The sleep is outside the lock, so other sessions are not blocked while this one
            // waits.
            System.Threading.Thread.Sleep(refreshRate);
        }
        /// <summary>
        /// 通知分析器，客户端响应已经完成。
        /// </summary>
        /// <param name="sessionId">客户端会话ID</param>
        public void EndResponse(String sessionId)
        {
            lock (ClientAnalyzeItemsLocker)
            {
                //防止该会话的分析器从未添加过
                if (!ClientAnalyzeItems.TryGetValue(sessionId, out ClientAnalyzeItem clientAnalyzeItem) || clientAnalyzeItem == null) return;
                clientAnalyzeItem.End();
            }
        }
        /// <summary>
        /// 计算一位客户端的传输速率控制时间
        /// 等待时间 = 请求数量 x log2(请求数量) x 基本的刷新时间 x 该客户端的流量 / 系统总流量
        /// </summary>
        /// <param name="clientKey">一名客户端的唯一标识，通常使用会话标识计算</param>
        /// <returns> 根据流量计算结果返回流量控制的睡眠毫秒数</returns>
        private int CalculateWaitTime(String clientKey)
        {
            // The nested property reads take the same lock again, which Monitor allows on the
            // owning thread.
            lock (ClientAnalyzeItemsLocker)
            {
                long bitsPerSecond = EngineThroughput;//per Second (bit per second)
                Logger.LogDebug("EngineThroughput = {0} (bits per second)", bitsPerSecond);
                // Below the threshold, every session gets zero wait.
                if (bitsPerSecond < ThroughputThreshold)
                    return 0;//不需要计算，直接返回，不控制。
                //防止该会话的分析器从未添加过
                if (!ClientAnalyzeItems.TryGetValue(clientKey, out ClientAnalyzeItem clientAnalyzeItem) || clientAnalyzeItem == null) return 0;
                //Calculated the refresh rate
                Logger.LogDebug("EngineThroughput[{0}] > {1}K, so Control the Flow and Calc the Refresh Rate. baseRefreshTime = {2}",
                    clientAnalyzeItem.Throughput, ThroughputThreshold, BaseRefreshTime);
                // Example: 4 items give 4 * log2(4) * 200 = 1600, and a client with 8,000,000 of a
                // 32,000,000 total gets 1600 * 0.25 = 400 ms. With a single item log2(1) is 0, so
                // the wait is 0.
                int refreshRate = (int)(ActiveRequestCount * Math.Log(ActiveRequestCount, 2)
                    * BaseRefreshTime * clientAnalyzeItem.Throughput / bitsPerSecond);
                return refreshRate;
            }
        }

        /// <summary>
        /// 计算系统所有客户端的总流量.
        /// </summary>
        /// <returns>系统所有客户端的总流量</returns>
        private long EngineThroughput
        {
            get
            {
                lock (ClientAnalyzeItemsLocker)
                {
                    long engineThroughput = 0;//bit per second
                    foreach (ClientAnalyzeItem item in ClientAnalyzeItems.Values)
                    {
                        // Items with no response yet, or a stale one, add zero.
                        engineThroughput += item.Throughput;
                    }
                    return engineThroughput;
                }
            }
        }
        /// <summary>
        /// 系统正在投递响应的请求数量.
        /// </summary>
        private int ActiveRequestCount
        {
            get
            {
                lock (ClientAnalyzeItemsLocker)
                {
                    // Counts every registered item, whether or not it is responding now.
                    return ClientAnalyzeItems.Count;
                }
            }
        }
        /// <summary>
        /// Starts false, so limiting is off until IsEnabled is set.
        /// </summary>
        private bool _isEnabled;

        public bool IsEnabled
        {
            get { return _isEnabled; }
            set { _isEnabled = value; }
        }
        internal void SetResponseLength(string sessionId, int length)
        {
            lock (ClientAnalyzeItemsLocker)
            {
                // An unknown session is ignored.
                ClientAnalyzeItems.TryGetValue(sessionId, out ClientAnalyzeItem foundObject);
                foundObject?.SetResponseLength(length);
            }
        }
    }
}
