namespace BandwidthVista2
{
	using System.Diagnostics;
	using System.Windows.Forms;
	using System.Timers;
	

	internal class TcpUdpLinker
	{
		public delegate void d_ConnectionEvent(object o);

		public delegate void d_NewItem(BVHelper.TCPUDPConnection o);

		public event d_ConnectionEvent ConnectionEvent;

		/// <summary>
		/// Lets this class raise the event
		/// </summary>
		/// <param name="o"></param>
		private void connectionevent(object o)
		{
			// Without a subscriber the change is silently dropped.
			if (ConnectionEvent != null)
				ConnectionEvent(o);
		}

		//main IP helper API object

		private BVHelper.IPHelper _BVHelper;

		private BVHelper.TCPUDPConnections conns = new BVHelper.TCPUDPConnections();

		public TcpUdpLinker()
		{
			conns.ConnectionChange += new BVHelper.TCPUDPConnections.d_ChangeEvent(conns_ConnectionChange);

			_BVHelper = new BVHelper.IPHelper();

			//create a timer to shrink the workingset, give up some memory to the OS when it's not needed.
			try
			{
				Process p = Process.GetCurrentProcess();
				// Setting MaxWorkingSet to its own current value asks Windows to trim the working
				// set, so unused pages go back to the OS.
				p.MaxWorkingSet = p.MaxWorkingSet;
				p.Dispose();
			}
			catch { } //don't really care if it fails

			// The timer is a local with no field keeping it, and a System.Timers.Timer callback
			// runs on a thread-pool thread, not the UI thread.
			System.Timers.Timer ShrinkTimer = new System.Timers.Timer();

			// 60000 ms, so the trim repeats once a minute.
			ShrinkTimer.Interval = 60000;
			ShrinkTimer.Elapsed += new ElapsedEventHandler(ShrinkTimer_Elapsed);
			ShrinkTimer.Start();
		}

		private void conns_ItemAdded(object sender, BVHelper.TCPUDPConnection item)
		{
		}

		private void conns_ConnectionChange(object o)
		{
			connectionevent(o);
		}

		private void ShrinkTimer_Elapsed(object sender, ElapsedEventArgs e)
		{
			try
			{
				Process p = Process.GetCurrentProcess();
				p.MaxWorkingSet = p.MaxWorkingSet;
				p.Dispose();
			}
			catch { }
		}
	}
}
