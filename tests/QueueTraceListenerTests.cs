/*
 * Checks, through Trace, how a QueueTraceListener splits written text into lines, what it reports
 * through OnWriteLine and what it keeps in Messages.
 */
using System;
using System.Diagnostics;
using Cysarix.Utilities.Diagnostics;
using Xunit;

namespace Updater.Tests
{
	[Collection("Trace")]
	public class QueueTraceListenerTests : TraceTest
	{
		[Fact]
		public void WriteCompletesEachLineAndCloseKeepsTheOpenLine()
		{
			Listen(TraceLevel.Off);

			Trace.Write("x");
			Trace.Write("a" + Environment.NewLine + "b" + Environment.NewLine);
			Trace.Write("c");
			Trace.WriteLine("d");

			// Reported gets only completed lines, while Messages also ends with an empty entry for
			// the line not yet ended.
			Assert.Equal(new[] { "xa", "b", "cd" }, Reported);
			Assert.Equal(new[] { "xa", "b", "cd", "" }, Listener.Messages);

			Listener.Close();
			Trace.WriteLine("after");

			Assert.Equal(new[] { "after", "" }, Listener.Messages);
		}

		[Fact]
		public void BufferKeepsTheNewestMaxMessagesLines()
		{
			Listen(TraceLevel.Off);

			for (int i = 0; i < QueueTraceListener.MaxMessages + 500; i++)
			{
				Trace.WriteLine("m" + i);
			}

			// These asserts hold only if MaxMessages is 1000: of 1500 lines, m0 to m499 are
			// dropped, and the trailing empty entry adds one.
			Assert.Equal(QueueTraceListener.MaxMessages + 1, Listener.Messages.Count);
			Assert.Equal("m500", Listener.Messages.First.Value);
			Assert.Equal("m1499", Listener.Messages.Last.Previous.Value);
			Assert.Equal(string.Empty, Listener.Messages.Last.Value);
		}
	}
}
