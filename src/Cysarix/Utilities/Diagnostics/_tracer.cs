using System;
using System.Diagnostics;
using System.Reflection;

namespace Cysarix.Utilities.Diagnostics
{
	partial class _tracer
	{
		/// <summary>
		/// The class is a static facade split across partial files; this constructor throws so that
		/// reflection or nested code cannot create an instance.
		/// </summary>
		private _tracer() { throw new NotImplementedException("Class not designed for instance creation"); }

		/// <summary>
		/// Traces the detailed information about the exception.
		/// </summary>
		/// <param name="ex">The exception.</param>
		public static void TraceException(Exception ex)
		{
            // The outer exception is traced under the level the caller already checked; only the
            // first inner exception is added, and only at verbose level, so deeper inner chains
            // are never written.
            TraceException(ex, string.Empty);
            if (ex != null && _switch.TraceVerbose)
            {
                TraceException(ex.InnerException, "Inner");
            }
		}

		/// <summary>
		/// Traces the detailed information about the exception.
		/// </summary>
		/// <param name="ex">The exception.</param>
		/// <param name="category">The custom category.</param>
		public static void TraceException(Exception ex, string category)
		{
			if (ex != null)
			{
				// With the default empty category this becomes " Exception", so the category text
				// keeps a leading space.
				Trace(ex.Message, category + " Exception");
				if (_switch.TraceVerbose)
				{
					// The leading new line puts the stack trace below the category prefix rather
					// than on the same line.
					Trace(Environment.NewLine + ex.StackTrace, category + " Stack Trace");
				}
			}
		}
		
		/// <summary>
		/// One lock shared by every write path, so a multi-part line from TraceMethodParams is not
		/// interleaved with another thread's message.
		/// </summary>
		private static readonly object m_sync = new object();
		/// <summary>
		/// Traces the specified message using default category.
		/// </summary>
		/// <param name="value">The value to trace.</param>
		public static void Trace(object value)
		{
			Trace(value, string.Empty);
		}

		/// <summary>
		/// Traces the specified value.
		/// </summary>
		/// <param name="value">The value.</param>
		/// <param name="category">The category.</param>
		public static void Trace(object value, string category)
		{
			// Tracing must never throw into the caller; any listener failure is swallowed and the
			// message is lost.
			try
			{
				lock (m_sync)
				{
					// Log the message
					System.Diagnostics.Trace.WriteLine(value, BuildCategoryName(category));
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Builds the name of the category.
		/// </summary>
		/// <param name="category">The category.</param>
		/// <returns>
		/// Category name.
		/// </returns>
		private static string BuildCategoryName(string category)
		{
			// The "s" sortable format gives local time without offset, for example
			// 2024-05-01T13:45:10, so lines sort as text.
			string timestamp = DateTime.Now.ToString("s");
			// A null category becomes empty, giving a prefix such as "OpenBox Updater :
			// 2024-05-01T13:45:10 : ".
			return string.Format("{0} : {1} : {2}", DEF_NAME, timestamp, category ?? string.Empty);
		}

		/// <summary>
		/// Traces parameters.
		/// </summary>
		/// <param name="values">The values.</param>
		/// <param name="message">The message.</param>
		/// <param name="category">The category name.</param>
		private static void TraceMethodParams(object[] values, string message, string category)
		{
			string[] parameters = null;
			if (values != null)
			{
				// Build parameters list
				parameters = new string[values.Length];
				for (int i = 0, l = values.Length; i < l; i++)
				{
					// Null entries are shown as the word null so that one missing argument does
					// not stop the whole list.
					parameters[i] = values[i] == null ? "null" : values[i].ToString();
				}
			}

			try
			{
				lock (m_sync)
				{
					// Log the message and parameters
					System.Diagnostics.Trace.Write(message, BuildCategoryName(category));
					if (values != null)
					{
						// The braces are written as plain text, so two values "a" and 5 produce "
						// {parameters:a, 5}".
						System.Diagnostics.Trace.Write(" {parameters:");
						System.Diagnostics.Trace.Write(String.Join(", ", parameters));
						System.Diagnostics.Trace.WriteLine("}");
					}
					else
					{
						// With null values the line is completed with no parameter list.
						System.Diagnostics.Trace.WriteLine(string.Empty);
					}
				}
			}
			catch
			{
			}
		}

		//
		// Verbose
		//


		/// <summary>
		/// Traces the verbose message.
		/// </summary>
		/// <param name="message">The message.</param>
		public static void Verbose(string message)
		{
			// Each level method tests its own switch flag; TraceSwitch levels nest, so Verbose
			// also implies Info, Warning and Error.
			if (_switch.TraceVerbose)
			{
				Trace(message);
			}
		}

		/// <summary>
		/// Traces the verbose message with specified category.
		/// </summary>
		/// <param name="message">The message.</param>
		/// <param name="category">The custom category.</param>
		public static void Verbose(string message, string category)
		{
			if (_switch.TraceVerbose)
			{
				Trace(message, category);
			}
		}

		/// <summary>
		/// Traces the verbose message with specified category and parameters.
		/// </summary>
		/// <param name="message">The message.</param>
		/// <param name="category">The custom category.</param>
		/// <param name="values">The parameters.</param>
		public static void Verbose(string message, string category, params object[] values)
		{
			if (_switch.TraceVerbose)
			{
				TraceMethodParams(values, message, category);
			}
		}

		/// <summary>
		/// Traces the verbose exception.
		/// </summary>
		/// <param name="ex">The exception.</param>
		public static void Verbose(Exception ex)
		{
			if (_switch.TraceVerbose)
			{
				TraceException(ex);
			}
		}

		/// <summary>
		/// Traces the verbose exception with specified category.
		/// </summary>
		/// <param name="ex">The exception.</param>
		/// <param name="category">The custom category.</param>
		public static void Verbose(Exception ex, string category)
		{
			if (_switch.TraceVerbose)
			{
				TraceException(ex, category);
			}
		}

		/// <summary>
		/// Traces the specified message if <paramref name="bTrace"/> is <see langword="true"/>.
		/// </summary>
		/// <param name="bTrace">The condition.</param>
		/// <param name="message">The message.</param>
		public static void VerboseIf(bool bTrace, string message)
		{
			// The condition is checked before the switch, so a false bTrace skips the switch
			// lookup too.
			if (bTrace) Verbose(message);
		}

		//
		// Error
		//

		/// <summary>
		/// Traces the error message.
		/// </summary>
		/// <param name="message">The message.</param>
		public static void Error(string message)
		{
			if (_switch.TraceError)
			{
				Trace(message);
			}
		}

		/// <summary>
		/// Traces the error message with specified category.
		/// </summary>
		/// <param name="message">The message.</param>
		/// <param name="category">The custom category.</param>
		public static void Error(string message, string category)
		{
			if (_switch.TraceError)
			{
				Trace(message, category);
			}
		}

		/// <summary>
		/// Traces the error message with specified category and parameters.
		/// </summary>
		/// <param name="message">The message.</param>
		/// <param name="category">The custom category.</param>
		/// <param name="values">The parameters.</param>
		public static void Error(string message, string category, params object[] values)
		{
			if (_switch.TraceError)
			{
				TraceMethodParams(values, message, category);
			}
		}

		/// <summary>
		/// Traces the error exception.
		/// </summary>
		/// <param name="ex">The exception.</param>
		public static void Error(Exception ex)
		{
			if (_switch.TraceError)
			{
				TraceException(ex);
			}
		}

		/// <summary>
		/// Traces the error exception with specified category.
		/// </summary>
		/// <param name="ex">The exception.</param>
		/// <param name="category">The custom category.</param>
		public static void Error(Exception ex, string category)
		{
			if (_switch.TraceError)
			{
				TraceException(ex, category);
			}
		}

		/// <summary>
		/// Traces the specified message if <paramref name="bTrace"/> is <see langword="true"/>.
		/// </summary>
		/// <param name="bTrace">The condition.</param>
		/// <param name="message">The message.</param>
		public static void ErrorIf(bool bTrace, string message)
		{
			if (bTrace) Error(message);
		}

		//
		// Warning
		//

		/// <summary>
		/// Traces the warning message.
		/// </summary>
		/// <param name="message">The message.</param>
		public static void Warning(string message)
		{
			if (_switch.TraceWarning)
			{
				Trace(message);
			}
		}

		/// <summary>
		/// Traces the warning message with specified category.
		/// </summary>
		/// <param name="message">The message.</param>
		/// <param name="category">The custom category.</param>
		public static void Warning(string message, string category)
		{
			if (_switch.TraceWarning)
			{
				Trace(message, category);
			}
		}

		/// <summary>
		/// Traces the warning message with specified category and parameters.
		/// </summary>
		/// <param name="message">The message.</param>
		/// <param name="category">The custom category.</param>
		/// <param name="values">The parameters.</param>
		public static void Warning(string message, string category, params object[] values)
		{
			if (_switch.TraceWarning)
			{
				TraceMethodParams(values, message, category);
			}
		}

		/// <summary>
		/// Traces the warning exception.
		/// </summary>
		/// <param name="ex">The exception.</param>
		public static void Warning(Exception ex)
		{
			if (_switch.TraceWarning)
			{
				TraceException(ex);
			}
		}

		/// <summary>
		/// Traces the warning exception with specified category.
		/// </summary>
		/// <param name="ex">The exception.</param>
		/// <param name="category">The custom category.</param>
		public static void Warning(Exception ex, string category)
		{
			if (_switch.TraceWarning)
			{
				TraceException(ex, category);
			}
		}

		/// <summary>
		/// Traces the specified message if <paramref name="bTrace"/> is <see langword="true"/>.
		/// </summary>
		/// <param name="bTrace">The condition.</param>
		/// <param name="message">The message.</param>
		public static void WarningIf(bool bTrace, string message)
		{
            if (bTrace) Warning(message);
        }

		//
		// Info
		//

		/// <summary>
		/// Traces the informational message.
		/// </summary>
		/// <param name="message">The message.</param>
		public static void Info(string message)
		{
			if (_switch.TraceInfo)
			{
				Trace(message);
			}
		}

		/// <summary>
		/// Traces the informational message with specified category.
		/// </summary>
		/// <param name="message">The message.</param>
		/// <param name="category">The custom category.</param>
		public static void Info(string message, string category)
		{
			if (_switch.TraceInfo)
			{
				Trace(message, category);
			}
		}

		/// <summary>
		/// Traces the informational message with specified category and parameters.
		/// </summary>
		/// <param name="message">The message.</param>
		/// <param name="category">The custom category.</param>
		/// <param name="values">The parameters.</param>
		public static void Info(string message, string category, params object[] values)
		{
			if (_switch.TraceInfo)
			{
				TraceMethodParams(values, message, category);
			}
		}

		/// <summary>
		/// Traces the informational exception.
		/// </summary>
		/// <param name="ex">The exception.</param>
		public static void Info(Exception ex)
		{
			if (_switch.TraceInfo)
			{
				TraceException(ex);
			}
		}

		/// <summary>
		/// Traces the informational exception with specified category.
		/// </summary>
		/// <param name="ex">The exception.</param>
		/// <param name="category">The custom category.</param>
		public static void Info(Exception ex, string category)
		{
			if (_switch.TraceInfo)
			{
				TraceException(ex, category);
			}
		}

		/// <summary>
		/// Traces the specified message if <paramref name="bTrace"/> is <see langword="true"/>.
		/// </summary>
		/// <param name="bTrace">The condition.</param>
		/// <param name="message">The message.</param>
		public static void InfoIf(bool bTrace, string message)
		{
			if (bTrace) Info(message);
		}

		//
		// Special methods
		//

		public struct MethodScope : IDisposable
		{
			public readonly string MethodName;

			public readonly string Message;

			public readonly object[] Arguments;

			public MethodScope(string message, string method, object[] args)
			{
				MethodName = method;
				Arguments = args;
				Message = message;

				// The entry line is written before indenting so it sits at the caller's level, and
				// the body's messages appear nested under it.
				_tracer.Verbose(MethodName, "Call", Arguments);
				// Indent is raised even when verbose tracing is off, so each scope must be
				// disposed exactly once to keep the global indent level balanced.
				System.Diagnostics.Trace.Indent();

				// Verbose the message if defined
				_tracer.VerboseIf(!string.IsNullOrEmpty(Message), Message);
			}

			#region IDisposable Members

			public void Dispose()
			{
				System.Diagnostics.Trace.Unindent();
				// Logged without arguments, so the exit line shows only the method name under the
				// "Call End" category.
				_tracer.Verbose(MethodName, "Call End");
			}

			#endregion
		}

		/// <summary>
		/// Allows to verbose the method short information.
		/// </summary>
		/// <returns>An instance of <see cref="MethodScope"/> that triggers generation of trace information.</returns>
		/// <example>
		/// Use this method in form of next: 
		/// <code language="CS">
		/// private void SomeMethod() 
		/// {
		///     using (_tracer.Method())
		///     {
		///         // Method's body
		///     }
		/// }
		/// </code>
		/// </example>
		public static MethodScope Method()
		{
		    // Frame 1 is the method that called Method(), since frame 0 is Method itself; if the
		    // caller is inlined, a different name may be reported.
		    StackTrace stackTrace = new StackTrace();
		    MethodBase mb = stackTrace.GetFrame(1).GetMethod();
		    string methodName = mb.Name;

			// A null argument array makes the entry line carry no parameter list.
			return new MethodScope(null, methodName, null);
		}

		/// <summary>
		/// Allows to verbose the method information.
		/// </summary>
		/// <returns>An instance of <see cref="MethodScope"/> that triggers generation of trace information.</returns>
		/// <example>
		/// Use this method in form of next: 
		/// <code language="CS">
		/// private void SomeMethod(string arg1, int arg2) 
		/// {
		///     using (_tracer.Method(arg1, arg2))
		///     {
		///         // Method's body
		///     }
		/// }
		/// </code>
		/// </example>
		public static MethodScope Method(params object[] arguments)
		{
            StackTrace stackTrace = new StackTrace();
            MethodBase mb = stackTrace.GetFrame(1).GetMethod();
            string methodName = mb.Name;

			// Called with no arguments, params yields an empty array rather than null, so the
			// entry line ends with an empty list "{parameters:}".
			return new MethodScope(null, methodName, arguments);
		}

		/// <summary>
		/// Allows to verbose the method and additional information.
		/// </summary>
		/// <returns>An instance of <see cref="MethodScope"/> that triggers generation of trace information.</returns>
		/// <example>
		/// Use this method in form of next: 
		/// <code language="CS">
		/// private void SomeMethod(string arg1, int arg2) 
		/// {
		///     using (_tracer.Method("Additional message", arg1, arg2))
		///     {
		///         // Method's body
		///     }
		/// }
		/// </code>
		/// </example>
		public static MethodScope Method(string message, params object[] arguments)
		{
            StackTrace stackTrace = new StackTrace();
            MethodBase mb = stackTrace.GetFrame(1).GetMethod();
            string methodName = mb.Name;

			// The message is traced after the indent, so it appears nested under the call line.
			return new MethodScope(message, methodName, arguments);
		}
	}
}
