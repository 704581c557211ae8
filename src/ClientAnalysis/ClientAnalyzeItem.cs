/*
 * Tracks one client's response transfer rate. The two timestamps bracket the interval between
 * consecutive End calls, and the length last given to SetResponseLength is converted to bits and
 * divided by that interval. Throughput reads zero until End has run once, when the interval is
 * empty, or once the last response has gone stale.
 */
using System;

namespace ClientAnalysis
{
    /// <summary>
    /// 客户端分析器：统计一个客户端的响应传输速率。
    /// 概念：速率
    /// 调用End（发送完所有数据包后），并统计更新速率
    /// </summary>
    class ClientAnalyzeItem
    {
        private DateTime _startTime;
        private DateTime _endTime;
        private int _responseLength;
        private readonly String _clientKey;
        public ClientAnalyzeItem(
            String clientKey//客户端唯一ID
            )
        {
            this._clientKey = clientKey;
            _startTime = DateTime.UtcNow;
            // MaxValue is the sentinel that Throughput and End test to mean End has never been
            // called.
            _endTime = DateTime.MaxValue;//标记服务器未响应任何请求
        }

        /// <summary>
        /// 计算响应传输的速度（bit per second)
        /// </summary>
        /// <returns>bit per second</returns>
        public long Throughput
        {
            get
            {
                if (_endTime == DateTime.MaxValue)//返回0表示没有响应任何请求
                    return 0;
                // Staleness window in seconds equals length / 1024, so a length of 10240 reads as
                // zero once 10 seconds have passed since the last End.
                if ((DateTime.UtcNow - _endTime).TotalSeconds
                    > _responseLength / 1024.0)
                    return 0;
                if (_endTime == _startTime)
                    return 0;

                // Example: a length of 1000 over 0.5 seconds gives 1000 * 8 / 0.5 = 16000.
                return (long)(_responseLength * 8
                    / (_endTime - _startTime).TotalSeconds);
            }
        }

        /// <summary>
        /// 在发送数据完毕后调用
        /// </summary>
        public void End()
        {
            // The first End measures from construction; each later End measures from the previous
            // End.
            if (_endTime != DateTime.MaxValue) //已经响应过至少一次，即线程休眠过，更新启动时间
                _startTime = _endTime;
            _endTime = DateTime.UtcNow;
        }
        public string ClientKey
        {
            get { return _clientKey; }
        }

        internal void SetResponseLength(int length)
        {
            this._responseLength = length;
        }
    }
}
