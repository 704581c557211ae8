/*
 * Estimates a rate in bits per second from the size set by SetKbSize and the gap between the two
 * latest Worked calls, and reports zero while that sample is missing, stale or has no elapsed
 * time.
 */
using System;
using System.Runtime.CompilerServices;

namespace NetworkMonitoring
{
	internal class NetworkSpeedMeter
	{
		private string _ipAddress;
		private DateTime _previousWork;
		private DateTime _lastWork;
		private int _kbSize;
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public NetworkSpeedMeter(string ipAddress)
		{
			_ipAddress = ipAddress;
			_previousWork = DateTime.UtcNow;
			// MaxValue marks that Worked has not run yet, which GetSpeed reports as zero.
			_lastWork = DateTime.MaxValue;
		}

		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public long GetSpeed()
		{
            if (_lastWork == DateTime.MaxValue) return 0;
            else if ((DateTime.UtcNow - _lastWork).TotalSeconds > _kbSize / 1024.0) return 0;
            else if (_lastWork == _previousWork) return 0;
            else return (long)((_kbSize * 8) / (_lastWork - _previousWork).TotalSeconds);
		}

		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Worked()
		{
            if (_lastWork != DateTime.MaxValue) _previousWork = _lastWork;
            _lastWork = DateTime.UtcNow;
		}

		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public string GetIPAddress()
		{
			return _ipAddress;
		}
		
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void SetKbSize(int kbSize)
		{
            _kbSize = kbSize;
		}
		
	}
	
}
