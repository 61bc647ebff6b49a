/*
 * Checks which calls of _tracer reach the trace at a given switch level, and how their text reads
 * once TraceTest.Lines has taken off the switch name and time prefix. Each test sets the level
 * with Listen before tracing, and Thrown supplies an exception that has a stack trace and an inner
 * exception.
 */
using System;
using System.Diagnostics;
using Cysarix.Utilities.Diagnostics;
using Xunit;

namespace Updater.Tests
{
	[Collection("Trace")]
	public class TracerTests : TraceTest
	{
		[Fact]
		public void WarningLevelWritesWarningsAndErrorsOnly()
		{
			Listen(TraceLevel.Warning);

			_tracer.Warning("w", "Cat");
			_tracer.Error("e", "Cat");
			_tracer.Info("i", "Cat");
			_tracer.Verbose("v");
			_tracer.Info("i", "c", 1);
			_tracer.Error("m", "c", "a", null, 5);
			_tracer.Error(Thrown());
			_tracer.ErrorIf(false, "not written");
			_tracer.WarningIf(true, "if");

			// At Warning level the Info and Verbose calls and the false ErrorIf write nothing, the
			// exception gives one line without its stack trace, and WarningIf without a category
			// leaves the part before the colon empty.
			Assert.Equal(new[] { "Cat: w", "Cat: e", "c: m {parameters:a, null, 5}", " Exception: outer", ": if" }, Lines());
		}

		[Fact]
		public void VerboseLevelAddsStackTraceAndInnerException()
		{
			Listen(TraceLevel.Verbose);

			_tracer.Verbose(Thrown());

			var lines = Lines();
			Assert.Equal(4, lines.Count);
			Assert.Equal(" Exception: outer", lines[0]);
			Assert.StartsWith(" Stack Trace: " + Environment.NewLine, lines[1]);
			Assert.Contains(nameof(Thrown), lines[1]);
			Assert.Equal("Inner Exception: inner", lines[2]);
			Assert.StartsWith("Inner Stack Trace: " + Environment.NewLine, lines[3]);
		}

		[Fact]
		public void MethodTracesEntryAndExitOnLinesOfTheirOwn()
		{
			Listen(TraceLevel.Verbose);
			int indent = Trace.IndentLevel;
			const string name = nameof(MethodTracesEntryAndExitOnLinesOfTheirOwn);

			using (_tracer.Method())
			{
				_tracer.Verbose("body");
			}
			// Disposing the value from Method brings Trace.IndentLevel back to where it was, which
			// is checked after each block.
			Assert.Equal(indent, Trace.IndentLevel);
			using (_tracer.Method("note", 1))
			{
			}
			Assert.Equal(indent, Trace.IndentLevel);

			Assert.Equal(new[] { "Call: " + name, ": body", "Call End: " + name,
				"Call: " + name + " {parameters:1}", ": note", "Call End: " + name }, Lines());
		}

		/// <summary>
		/// Throwing rather than only constructing gives both exceptions a stack trace, and that
		/// trace holds this method's name, as the Verbose test checks.
		/// </summary>
		private static Exception Thrown()
		{
			try
			{
				try
				{
					throw new InvalidOperationException("inner");
				}
				catch (Exception inner)
				{
					throw new ApplicationException("outer", inner);
				}
			}
			catch (Exception ex)
			{
				return ex;
			}
		}
	}
}
