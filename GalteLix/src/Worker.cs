namespace GalteLix
{
	/// <summary>
	/// Objects that use progress bar should derive from this class.
	/// </summary>
	public abstract class Worker
	{
		/// <summary>
		/// Initializes Class field.
		/// </summary>
		/// <param name="sStatusProgress">Status and progress display.</param>
		public Worker( StatusProgress sStatusProgress )
		{
			// The display is kept for derived workers to report status and progress while DoWork
			// runs.
			_sStatusProgress = sStatusProgress;
		}

		/// <summary>
		/// Called to initiate work.
		/// </summary>
		/// <returns>Result of the work.</returns>
		public abstract object DoWork();

		/// <summary>
		/// Called when work is done.
		/// </summary>
		/// <param name="oReturnValue">Result of the work.</param>
		public abstract void Completed( object oReturnValue );

		/// <summary>
		/// Status field.
		/// </summary>
		private StatusProgress _sStatusProgress;
	}
}
