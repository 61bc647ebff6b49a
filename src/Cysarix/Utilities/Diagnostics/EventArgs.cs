using System;

namespace Cysarix.Utilities.Diagnostics
{
	/// <summary>
	/// Configurable event-argument-provider.
	/// </summary>
	/// <typeparam name="T">The type of data of a reference type.</typeparam>
	public class EventArgs<T>: EventArgs where T : class
	{
		#region Private
		private T m_data;
		#endregion

		/// <summary>
		/// Gets or sets the data associated with EventArg.
		/// </summary>
		/// <value>The data stored in the arguments.</value>
		public T Data
		{
			get
			{
				return m_data;
			}
			set
			{
				m_data = value;
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="EventArgs&lt;T&gt;"/> class.
		/// </summary>
		public EventArgs()
		{
			m_data = null;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="EventArgs&lt;T&gt;"/> class.
		/// </summary>
		/// <param name="data">The data.</param>
		public EventArgs(T data)
		{
			m_data = data;
		}
    }
}
