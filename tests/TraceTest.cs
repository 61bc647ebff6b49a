using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text.RegularExpressions;
using Cysarix.Utilities.Diagnostics;

namespace Updater.Tests
{
	/// <summary>
	/// Sets the trace switch's level as a host would and reads the trace from a
	/// <see cref="QueueTraceListener"/> in Trace.Listeners. Each class deriving from it carries
	/// [Collection("Trace")] itself (xunit does not inherit it), so they never run in parallel.
	/// </summary>
	public abstract class TraceTest : IDisposable
	{
		private TraceLevel m_level;
		private string m_switchName;

		protected QueueTraceListener Listener;

		/// <summary>
		/// The lines that the listener reported through OnWriteLine.
		/// </summary>
		protected readonly List<string> Reported = new List<string>();

		protected TraceTest()
		{
			Switch.Initializing += OnInitializing;
		}

		protected void Listen(TraceLevel level)
		{
			m_level = level;
			// Refresh resets Trace.Listeners too, so the listener is added after it.
			Trace.Refresh();
			Listener = new QueueTraceListener();
			Listener.OnWriteLine += (sender, e) => Reported.Add(e.Data);
			Trace.Listeners.Add(Listener);
		}

		/// <summary>
		/// The reported lines with the "switch name : time : " prefix taken off; a line without
		/// it stays whole.
		/// </summary>
		protected List<string> Lines()
		{
			Regex prefix = new Regex("^" + Regex.Escape(m_switchName) + @" : \d{4}-\d\d-\d\dT\d\d:\d\d:\d\d : ");
			return Reported.ConvertAll(line => prefix.Replace(line, string.Empty));
		}

		private void OnInitializing(object sender, InitializingSwitchEventArgs e)
		{
			if (e.Switch is TraceSwitch)
			{
				e.Switch.Value = m_level.ToString();
				m_switchName = e.Switch.DisplayName;
			}
		}

		public void Dispose()
		{
			Switch.Initializing -= OnInitializing;
			Trace.Refresh();
		}
	}
}
