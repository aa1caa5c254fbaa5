/*
 * Checks internet reachability by requesting a fixed URL, along two independent paths driven by
 * Update. Ping is a one-shot check: callbacks gather while its request runs, then all receive the
 * same result and the list is cleared. After Initialize, a loop keeps probing and writes each
 * outcome to IsConnected, which raises OnPingValueChanged only when the value flips. Update does
 * nothing before Initialize, so a Ping asked for earlier waits until then.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using LorvaTor;

namespace LorvaTor.EltaVio
{
	public class NetworkChecker : MonoSingleton<NetworkChecker>
	{
		public string PingIpUrl = "https://clients3.google.com/generate_204";
		public float PingTimeoutDuration = 5.0f;
		public Action<bool> OnPingValueChanged;
		private bool _pingRequested;
		private bool _pingInProgress;
		private float _curWaitTimeLeft;
		private WWW _WWWRequest;
		private bool m_IsConnected;

		public bool IsConnected
		{
			get
			{
				return m_IsConnected;
			}
			set
			{
				// Listeners hear only changes, not every probe result.
				if (m_IsConnected != value)
				{
					m_IsConnected = value;
					RaiseOnPingValueChanged();
				}
			}
		}
		
		private void RaiseOnPingValueChanged()
		{
			if (OnPingValueChanged != null)
			{
				OnPingValueChanged(m_IsConnected);
			}
		}
		
		private readonly List<Action<bool>> mCallbackList = new List<Action<bool>>(4);
		
		private bool m_IsInitialized;

		public void Initialize()
		{
			m_IsInitialized = true;
			
			_pingLoopActive = true;
			_pingLoopRequested = true;
		}

		void Update()
		{
			if (!m_IsInitialized)
			{
				return;
			}
			
			// A requested one-shot ping starts its request and its timeout countdown on the next
			// frame.
			if (_pingRequested)
			{
				_pingRequested = false;
				_pingInProgress = true;
				_curWaitTimeLeft = PingTimeoutDuration;
				_WWWRequest = new WWW(PingIpUrl);
			}

			if (_pingInProgress)
			{
				_curWaitTimeLeft -= Time.deltaTime;

				// Completion is checked before the timeout, so a request that finishes in the same
				// frame the time runs out still counts as done.
				if (_WWWRequest.isDone)
				{
					Pong(false);
				}
				else if (_curWaitTimeLeft <= 0)
				{
					Pong(true);
				}
			}

			if (_pingLoopActive)
			{
				_nextPingWaitTime -= Time.deltaTime;

				// With the defaults, a probe that answers schedules the next one 2 s later, while
				// a probe that times out after 5 s is retried on the next frame.
				if (_pingLoopRequested)
				{
					_pingLoopRequested = false;
					_pingLoopInProgress = true;
					_curWaitTimeLeftLoop = PingTimeoutDuration;
					// The request it replaces, done or timed out, is released.
					if (_WWWRequestLoop != null)
						_WWWRequestLoop.Dispose();
					_WWWRequestLoop = new WWW(PingIpUrl);
					_waitingToTriggerNextPing = false;
				}
				else if (_waitingToTriggerNextPing && _nextPingWaitTime <= 0 )
				{
					_pingLoopRequested = true;
				}

				if (_pingLoopInProgress)
				{
					_curWaitTimeLeftLoop -= Time.deltaTime;

					if (_WWWRequestLoop.isDone)
					{
						_pingLoopInProgress = false;
						// Reachable means the request finished with an empty error.
						_pingLoopOk = true && string.IsNullOrEmpty(_WWWRequestLoop.error);
						IsConnected = _pingLoopOk;
						_waitingToTriggerNextPing = true;
						_nextPingWaitTime = TriggerNextPingWait;
					}
					else if (_curWaitTimeLeftLoop <= 0)
					{
						_pingLoopRequested = true;
						_pingLoopInProgress = false;
						_pingLoopOk = false;
						IsConnected = _pingLoopOk;
						_waitingToTriggerNextPing = false;
					}
				}
			}
		}

		public void Ping(Action<bool> aCallback)
		{
			// A Ping during a running request joins that request instead of starting a new one.
			mCallbackList.AddUnique(aCallback);

			if (!_pingInProgress)
			{
				_pingRequested = true;
			}
		}

		void Pong(bool aTimedOut)
		{
			_pingInProgress = false;
			// True only if the request finished before the timeout and reported no error; the
			// request is released before callbacks run.
			var pingResult = !aTimedOut && string.IsNullOrEmpty(_WWWRequest.error);
			_WWWRequest.Dispose();
			_WWWRequest = null;

			for (int i = 0; i < mCallbackList.Count; i++)
			{
				mCallbackList[i](pingResult);
			}
			mCallbackList.Clear();
		}

		private bool _pingLoopRequested;
		private bool _pingLoopInProgress;
		private bool _pingLoopOk;
		private bool _pingLoopActive;
		private WWW _WWWRequestLoop;
		private float _curWaitTimeLeftLoop;
		private float _nextPingWaitTime;
		private bool _waitingToTriggerNextPing;
		private float TriggerNextPingWait = 2.0f;

		public void AttachPingLoopListener(Action<bool> aCallback)
		{
			OnPingValueChanged += aCallback;
			// Fires with the current value for every attached listener, not only the new one.
			RaiseOnPingValueChanged();
		}
		
		public void DetachPingLoopListener(Action<bool> aCallback)
		{
			OnPingValueChanged -= aCallback;
		}

		public bool PingLoopIsOk()
		{
			return _pingLoopOk;
		}
	}
}
