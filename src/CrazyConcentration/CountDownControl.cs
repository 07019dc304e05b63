/*
 * Shows a count of time left as label text and updates it from a background thread. StartCountDown
 * records Environment.TickCount and starts a thread that runs CountDown. Every 100 ms, CountDown
 * works out the time left as the start value minus the elapsed ticks, then uses Invoke to run
 * UpdateTimer on the UI thread. Both threads read and write the _threadStarted and _endThread
 * flags. Reset and Dispose set _endThread, then pump messages until the worker clears
 * _threadStarted.
 */
using System;
using System.Windows.Forms;
using System.Threading;
using System.Globalization;

namespace Selvivex.CrazyConcentration
{
	public class CountDownControl : Label
	{
		/// <summary>
		/// Set only by StartCountDown; ResumeThread keeps it, so a resumed count still measures
		/// from the first start.
		/// </summary>
		private int _startTickCount;
		/// <summary>
		/// In milliseconds, because it is the start value minus a difference of TickCount readings.
		/// </summary>
		private int _timeLeft;
		private int _countDownStartValue;
		private Thread _countDownThread;
		private CrazyConcentration _startupPage;
		private EventHandler _updateTimerHandler;
		bool _threadStarted;
		bool _endThread;

		public CountDownControl(int countDownStartValue, CrazyConcentration startupPage)
		{
			InitializeComponent();
			_updateTimerHandler = new EventHandler(UpdateTimer);
			_threadStarted = false;
			_endThread = false;
			_startupPage = startupPage;
			_countDownStartValue = countDownStartValue;
		}


		public void StartCountDown()
		{
			if(!_threadStarted)
			{
				_endThread = false;
				_startTickCount = Environment.TickCount;
				_threadStarted = true;
				_countDownThread = new Thread(new ThreadStart(CountDown));
				_countDownThread.Start();
			}
			return;
		}

		public void Reset(int difficulty)
		{
			// This wait runs only if a worker is running; Reset then puts the count back to its
			// start value and redraws on the calling thread.
			if(_threadStarted)
			{
				_endThread = true;
				while(_threadStarted)
				{
					// The worker may be blocked in Invoke waiting for the UI thread; pumping
					// messages here lets that call finish so the worker can see _endThread and
					// exit.
					Application.DoEvents();
				}
			}
			_timeLeft = _countDownStartValue;
			_updateTimerHandler(this, EventArgs.Empty);
		}

		/// <summary>
		/// Starts a new worker, like StartCountDown, but leaves _startTickCount as it was.
		/// </summary>
		public void ResumeThread()
		{
			if(!_threadStarted)
			{
				_endThread = false;
				_countDownThread = new Thread(new ThreadStart(CountDown));
				_threadStarted = true;
				_countDownThread.Start();
			}
		}

		public void EndThread()
		{
			_endThread = true;
		}


		/// <summary>
		/// The loop ends when stopped or when the count reaches 0, then makes one last display
		/// update. _threadStarted is cleared only after that final Invoke returns, which is what
		/// releases the wait loops in Reset and Dispose.
		/// </summary>
		protected void CountDown()
		{
			while(!_endThread && (_timeLeft > 0))
			{
				Thread.Sleep(100);
				DecrementCountDown();
				// Invoke is synchronous, so the worker waits until the UI thread has shown the new
				// value.
				Invoke(_updateTimerHandler);
			}
			Invoke(_updateTimerHandler);
			_threadStarted = false;
			_endThread = false;
		}
		
		protected void UpdateTimer(object sender, System.EventArgs e)
		{
			Text = _timeLeft.ToString(CultureInfo.CurrentCulture);
			// Refresh repaints at once rather than waiting for a later paint message.
			this.Refresh();
		}

		protected void DecrementCountDown()
		{
			// For a start value of 300000 and 1234 ms elapsed this gives 298766; once more time
			// has passed than the start value, it stays at 0.
			_timeLeft = Math.Max(0, _countDownStartValue - GetElapsedTicks());
		}

		protected int GetElapsedTicks()
		{
			int timeElapsed = 0;

			int currentTickCount = Environment.TickCount;
			if(currentTickCount >= _startTickCount)
			{
				timeElapsed = currentTickCount - _startTickCount;
			}
			else
			{
				timeElapsed = Int32.MaxValue - (_startTickCount - currentTickCount);
			}

			return timeElapsed;
		}

		/// <summary>
		/// Sets Text directly, with no Invoke and no Refresh, so it has to be called on the UI
		/// thread.
		/// </summary>
		public void UpdateDisplay()
		{
			Text = _timeLeft.ToString(CultureInfo.InvariantCulture);
		}

		public int TimeLeft
		{
			get
			{
				return _timeLeft;
			}
		}

		protected override void Dispose(bool disposing)
		{
			// Stops the worker and waits for it, as Reset does, so no further Invoke reaches the
			// control once it is disposed.
			_endThread = true;
			while(_threadStarted)
			{
				Application.DoEvents();
			}
			base.Dispose(disposing);
		}


		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			//
			// InitializeComponent
			//
			Text = _timeLeft.ToString(CultureInfo.InvariantCulture);
		}
		#endregion
	}
}
