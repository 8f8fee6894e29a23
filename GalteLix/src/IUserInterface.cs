namespace GalteLix
{
	/// <summary>
	/// Used to replace UI with applicaton specific functions
	/// </summary>
	public interface IUserInterface
	{
		/// <summary>
		/// Internal error reporting.
		/// </summary>
		/// <param name="sFormat">string.Format() string</param>
		/// <param name="args">string.Format() args</param>
		void Error( string sFormat, params object[] args );

		/// <summary>
		/// Status reporting.
		/// </summary>
		/// <param name="sFormat">string.Format() string</param>
		/// <param name="args">string.Format() args</param>
		void PushStatus( string sFormat, params object[] args );

		/// <summary>
		/// Status clearing.
		/// </summary>
		void PopStatus();

		/// <summary>
		/// Updates progress bar % display.
		/// </summary>
		/// <param name="iPercent">Percent.</param>
		void Progress(int iPercent);

		/// <summary>
		/// Clears progress bar.
		/// </summary>
		void ProgressClear();

		/// <summary>
		/// Process Start.
		/// </summary>
		void ProcessStart();

        /// <summary>
        /// Get abort status.
        /// </summary>
        /// <returns>True if abort flagged.</returns>
        bool eProcessAbort();

        /// <summary>
        /// Set abort status.
        /// </summary>
        void ProcessAbortSet();

		/// <summary>
		/// Process end.
		/// </summary>
		void ProcessEnd();
        
    }
}
