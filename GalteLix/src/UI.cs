namespace GalteLix
{
    using System;
	using System.Collections.Generic;
    using System.Globalization;
    using System.Threading;

	/// <summary>
	/// Static Gateway to UI functions from non-UI components.
	/// </summary>
	public static class UI
    {
		/// <summary>
		/// Sets optional IUserInterface that can be used to allow CAD system to handle
		/// parasolid UI.
		/// </summary>
		/// <param name="sUI">User interface implementation.</param>
        public static void SetUserInterface( IUserInterface sUI )
        {
            // Replaces any earlier interface, including the console default; passing null restores
            // that default on the next call.
            _sUI = sUI;
        }

		/// <summary>
		/// Gets or sets cultureInfo.
		/// </summary>
		public static CultureInfo cultureInfo
        {
			get
			{
				return _sCultureInfo;
			}
			set
            {
                SetCulture( value );
            }
		}

		/// <summary>
		/// Sets Application culture.
		/// </summary>
		/// <param name="sCultureInfo">Culture to apply.</param>
        private static void SetCulture( CultureInfo sCultureInfo )
		{
			_sCultureInfo = sCultureInfo;
			// Only the current thread is changed; other threads keep their own cultures.
			Thread.CurrentThread.CurrentUICulture = _sCultureInfo;
			// CurrentUICulture drives resource lookup, CurrentCulture drives number and date
			// formatting, so both are set to the same value.
			Thread.CurrentThread.CurrentCulture = _sCultureInfo;
		}

		/// <summary>
		/// Report error to user.
		/// </summary>
		/// <param name="sFormat">string.Format() string</param>
		/// <param name="args">string.Format() args</param>
		public static void Error( string sFormat, params object[] args )
        {
            // Every gateway call runs Init first so that _sUI is never null when it is used.
            Init();
            _sUI.Error( sFormat, args );
        }

		/// <summary>
		/// Push status.
		/// </summary>
		/// <param name="sFormat">string.Format() string</param>
		/// <param name="args">string.Format() args</param>
		public static void PushStatus( string sFormat, params object[] args )
        {
            Init();
            _sUI.PushStatus( sFormat, args );
        }

		/// <summary>
		/// Pop status.
		/// </summary>
		public static void PopStatus()
        {
            Init();
            _sUI.PopStatus();
        }

		/// <summary>
		/// Updates progress bar % display.
		/// </summary>
		/// <param name="iPercent">Percent.</param>
		public static void Progress( int iPercent )
        {
            Init();
            _sUI.Progress( iPercent );
        }

		/// <summary>
		/// Clears progress bar.
		/// </summary>
		public static void ProgressClear()
        {
            Init();
            _sUI.ProgressClear();
        }

		/// <summary>
		/// Process Start.
		/// </summary>
		public static void ProcessStart()
        {
            Init();
            _sUI.ProcessStart();
        }

        /// <summary>
        /// Get abort status.
        /// </summary>
        /// <returns>True if abort pressed.</returns>
        public static bool eProcessAbort()
        {
            // Returns the flag of the current interface; after SetUserInterface swaps it, an abort
            // set on the old one no longer shows.
            Init();
            return _sUI.eProcessAbort();
        }

        /// <summary>
        /// Set user abort button.
        /// </summary>
        public static void ProcessAbortSet()
        {
            Init();
            _sUI.ProcessAbortSet();
        }

		/// <summary>
		/// Process end.
		/// </summary>
		public static void ProcessEnd()
        {
            Init();
            _sUI.ProcessEnd();
        }

		/// <summary>
		/// Init Check.
		/// </summary>
		private static void Init()
        {
            // Falls back to console output when no interface was set, so the gateway works before
            // and without any UI setup.
            if ( _sUI == null ) _sUI = new UIConsole();

			// Adopts the calling thread's culture when none was set and applies it to both culture
			// properties of that thread.
			if ( _sCultureInfo == null ) SetCulture( Thread.CurrentThread.CurrentCulture );
        }

		/// <summary>
		/// Interface to application specific UI.
		/// </summary>
		private static IUserInterface _sUI = null;

		/// <summary>
		/// Application culture info.
		/// </summary>
		private static CultureInfo _sCultureInfo = null;
	}

	/// <summary>
	/// Console implementation of IUserInterface.
	/// </summary>
	public class UIConsole : IUserInterface
    {
        private bool _eProcessAbort;

		/// <summary>
		/// Reports error message to user
		/// </summary>
		/// <param name="sFormat">string.Format() string</param>
		/// <param name="args">string.Format() args</param>
		public void Error( string sFormat, params object[] args )
        {
            // The prefix goes on its own line, and the message on the next line.
            Console.WriteLine( "ERROR : " );
            Console.WriteLine( sFormat, args );
        }

		/// <summary>
		/// Reports status message to user.
		/// </summary>
		/// <param name="sFormat">string.Format() string</param>
		/// <param name="args">string.Format() args</param>
		public void PushStatus( string sFormat, params object[] args )
        {
			Console.WriteLine( sFormat, args );
        }

		/// <summary>
		/// Restores Previous status message.
		/// </summary>
		public void PopStatus()
        {
        }

		/// <summary>
		/// Sets progress bar % display
		/// </summary>
		/// <param name="iPercent">0-100%</param>
		public void Progress( int iPercent )
        {
        }

		/// <summary>
		/// Clears progress bar.
		/// </summary>
		public void ProgressClear()
        {
        }

		/// <summary>
		/// Process start.
		/// </summary>
		public void ProcessStart()
        {
            // Starting a process clears any abort left over from the previous one.
            _eProcessAbort = false;
        }

        /// <summary>
        /// Gets abort status.
        /// </summary>
        /// <returns>eProcessAbortStatus.</returns>
        public bool eProcessAbort()
        {
            return _eProcessAbort;
        }

        /// <summary>
        /// Process abort.
        /// </summary>
        public void ProcessAbortSet()
        {
            _eProcessAbort = true;
        }

		/// <summary>
		/// Process end.
		/// </summary>
		public void ProcessEnd()
        {
        }
    }

	/// <summary>
	/// Provides Status and progress implementations for IUserInterface.
	/// </summary>
	public class UIStatusProgress : IUserInterface
    {
        private bool _eProcessAbort;

        private StatusProgress _sStatusProgress;

		/// <summary>
		/// Initializes Class field.
		/// </summary>
		/// <param name="sStatusProgress">Status and progress display.</param>
		public UIStatusProgress( StatusProgress sStatusProgress )
        {
            _sStatusProgress = sStatusProgress;
        }

		/// <summary>
		/// Report error message.
		/// </summary>
		/// <param name="sFormat">string.Format() string</param>
		/// <param name="args">string.Format() args</param>
		public void Error( string sFormat, params object[] args )
        {
            // String.Format throws FormatException when the text has braces that do not match the
            // args.
            String sMessage = String.Format( sFormat, args );

            System.Windows.Forms.MessageBox.Show( sMessage );
        }

		/// <summary>
		/// Internal status update to process as part of a UI message loop.
		/// </summary>
		/// <param name="sFormat">string.Format() string</param>
		/// <param name="args">string.Format() args</param>
		private void Status( string sFormat, params object[] args )
        {
            // With no args the text is shown unformatted; the pushed messages are already
            // formatted and may contain literal braces.
            String sMessage = args.Length == 0 ? sFormat : String.Format( sFormat, args );

            _sStatusProgress.Status( sMessage );
        }

		/// <summary>
		/// Displays an status message to the user (Pushes prior message onto stack) 
		/// </summary>
		/// <param name="args">string.Format() args</param>
		/// <param name="sFormat">string.Format() string</param>
		public void PushStatus( string sFormat, params object[] args )
        {
            String sMessage = String.Format( sFormat, args );

            // The stack holds the formatted text, so a later pop can restore it exactly without
            // reformatting.
            _sStatusStack.Push( sMessage );
            // The message is passed with no args, so Status shows it as is and braces inside it
            // are not parsed again as format items.
            Status( sMessage );
        }

		/// <summary>
		/// Restore previous status (Pops prior status from stack) 
		/// </summary>
		public void PopStatus()
        {
            // Stack.Pop throws InvalidOperationException when the stack is empty, so every pop
            // needs a matching earlier push.
            _sStatusStack.Pop();

            // An empty stack means no status is pending, so an empty message blanks the display.
            if ( _sStatusStack.Count == 0 ) Status( "" ); // Clear status
            else Status( _sStatusStack.Peek() ); // Restore previous status
        }

        /// <summary>
        /// The stack is static, so all instances share one status history, even when each wraps a
        /// different StatusProgress.
        /// </summary>
        private static Stack<String> _sStatusStack = new Stack<String>();

        public void Progress(int iPercent)
        {
            _sStatusProgress.Progress(iPercent);
        }

        public void ProgressClear()
        {
            _sStatusProgress.ProgressClear();
        }

        public void ProcessStart()
        {
            // Clears the abort flag so a new process does not stop at once from an earlier abort.
            _eProcessAbort = false;
        }
        public bool eProcessAbort()
        {
            return _eProcessAbort;
        }
        public void ProcessAbortSet()
        {
            _eProcessAbort = true;
        }

        public void ProcessEnd()
        {
        }
    }
}
