namespace GalteLix
{
	using System;
	using System.ComponentModel;
	using System.Windows.Forms;

	/// <summary>
	/// Status and progress display that runs a Worker in the background.
	/// </summary>
	public class StatusProgress : UserControl
	{
		/// <summary>
		/// Worker to run.
		/// </summary>
		public Worker worker;

		/// <summary>
		/// Initializes the status label, the progress bar and the abort button.
		/// </summary>
		public StatusProgress()
		{
			_labelStatus = new Label();
			_labelStatus.Dock = DockStyle.Top;
			_progressBar = new ProgressBar();
			_progressBar.Dock = DockStyle.Top;
			_buttonAbort = new Button();
			_buttonAbort.Text = "Abort";
			_buttonAbort.Dock = DockStyle.Bottom;
			_buttonAbort.Click += buttonAbort_Click;
			Controls.Add( _buttonAbort );
			Controls.Add( _progressBar );
			Controls.Add( _labelStatus );
		}

		/// <summary>
		/// Runs worker.DoWork() on a background thread and worker.Completed() on this control's
		/// thread when it ends.
		/// </summary>
		public void Run()
		{
			BackgroundWorker sBackgroundWorker = new BackgroundWorker();
			sBackgroundWorker.DoWork += ( sender, e ) => e.Result = worker.DoWork();
			sBackgroundWorker.RunWorkerCompleted += ( sender, e ) => worker.Completed( e.Result );
			sBackgroundWorker.RunWorkerAsync();
		}

		/// <summary>
		/// Shows a status message.
		/// </summary>
		/// <param name="sStatus">Message.</param>
		public void Status( string sStatus )
		{
			if ( InvokeRequired ) BeginInvoke( new Action<string>( Status ), sStatus );
			else _labelStatus.Text = sStatus;
		}

		/// <summary>
		/// Updates progress bar % display.
		/// </summary>
		/// <param name="iPercent">0-100%</param>
		public void Progress( int iPercent )
		{
			if ( InvokeRequired ) BeginInvoke( new Action<int>( Progress ), iPercent );
			else _progressBar.Value = iPercent;
		}

		/// <summary>
		/// Clears progress bar.
		/// </summary>
		public void ProgressClear()
		{
			Progress( 0 );
		}

		private void buttonAbort_Click( object sender, EventArgs e )
		{
			UI.ProcessAbortSet();
		}

		private Label _labelStatus;
		private ProgressBar _progressBar;
		private Button _buttonAbort;
	}
}
