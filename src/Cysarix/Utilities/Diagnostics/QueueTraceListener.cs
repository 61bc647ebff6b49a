using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;

namespace Cysarix.Utilities.Diagnostics
{
	/// <summary>
	/// <c>QueueTraceListener</c> keeps the recent trace messages in a memory buffer.
	/// </summary>
	public class QueueTraceListener : TraceListener
	{
		#region Constants
		/// <summary>
		/// Number of messages the listener holds in buffer.
		/// </summary>
		public const int MaxMessages = 1000;
		#endregion
		
		/// <summary>
		/// Occurs when a line is completed in the buffer.
		/// </summary>
		public event EventHandler<EventArgs<string>> OnWriteLine;

		/// <summary>
		/// Gets the buffer.
		/// </summary>
		/// <value>The buffer.</value>
		public LinkedList<string> Messages
		{
			// Returns the live list; callers reading it should lock on it, because writers mutate
			// it under that lock.
			get
			{
				return m_messages;
			}
		}
		
		/// <summary>
		/// Messages buffer.
		/// </summary>
		private readonly LinkedList<string> m_messages = new LinkedList<string>();

		/// <summary>
		/// Initializes a new instance of the <see cref="QueueTraceListener"/> class.
		/// </summary>
		public QueueTraceListener()
		{
			// The list always ends in an open, possibly empty line that Write appends to; this
			// seed makes Last non-null on the first write.
			m_messages.AddLast(string.Empty);
		}


		/// <summary>
		/// Appends data to the current line of the buffer; each further line of the data completes a line.
		/// </summary>
		/// <param name="message">The data.</param>
		public override void Write(string message)
		{
			if (message == null) return;
			lock (m_messages)
			{
				// Empty entries are removed, so blank lines and a trailing new line add no lines;
				// "a\r\nb\r\n" appends "a" to the open line and completes it, then completes "b"
				// as its own line.
				string[] lines = message.Split(new string[] { NewLine }, StringSplitOptions.RemoveEmptyEntries);
				if (lines.Length == 0) return;
				LinkedListNode<string> node = m_messages.Last;
				node.Value = new StringBuilder(node.Value).Append(lines[0]).ToString();
				// Further lines follow, so the first piece completes the open line.
				if (lines.Length > 1) WriteLine(string.Empty);
				for (int i = 1, l = lines.Length; i < l; i++)
				{
					// WriteLine retakes the same lock, which is allowed because Monitor locks are
					// reentrant on one thread.
					WriteLine(lines[i]);
				}
			}
		}

		/// <summary>
		/// Writes data to the buffer and completes the current line.
		/// </summary>
		/// <param name="message">The data.</param>
		public override void WriteLine(string message)
		{
			LinkedListNode<string> node;
			lock (m_messages)
			{
				// Remove oldest message if count exceeds limit
				if (m_messages.Count > MaxMessages) m_messages.RemoveFirst();

				node = m_messages.Last;
				node.Value = new StringBuilder(node.Value).Append(message).ToString();
				// Open new node in queue
				m_messages.AddLast(string.Empty);

				// Notify about new string
				if (OnWriteLine != null) OnWriteLine(this, new EventArgs<string>(node.Value));
			}
		}

		/// <summary>
		/// When overridden in a derived class, closes the output stream so it no longer receives tracing or debugging output.
		/// </summary>
		public override void Close()
		{
			base.Close();
			// The list is left as the constructor leaves it, empty but for the open line, so a
			// later Write or WriteLine still finds Last; the writers' lock keeps them out meanwhile.
			lock (m_messages)
			{
				m_messages.Clear();
				m_messages.AddLast(string.Empty);
			}
		}

		/// <summary>
		/// Gets new line terminator.
		/// </summary>
		/// <value>The new line terminator.</value>
		private static readonly string NewLine = Environment.NewLine;
	}
}
