using System.Diagnostics;

namespace Cysarix.Utilities.Diagnostics
{
    partial class _tracer
	{
		#region Constants

		/// <summary>
		/// Also the name of the trace switch, so configuration must use this exact text to set the
		/// level.
		/// </summary>
		private const string DEF_NAME = "OpenBox Updater";

		#endregion

		/// <summary>
		/// Switch used to monitor levels of tracing.
		/// </summary>
		private static TraceSwitch _switch = new TraceSwitch(DEF_NAME, string.Empty);
	}
}
