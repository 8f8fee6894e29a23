/*
 * Hosts a StatusProgress control that runs one ConverterWorker. The constructor attaches the
 * worker and routes UI output to this control; the Load event starts the run. DoWork marks the
 * process start, pushes a status and converts. Completed pops that status, ends the process, and
 * deletes the target file if the run was aborted.
 */
using System;
using System.Windows.Forms;
using GalteLix;

namespace MDB2SQliteConverter {
    public partial class WorkerFormConverting : Form {
        StatusProgress statusProgress;

        public WorkerFormConverting(string sMDB, string sDB3) {
            InitializeComponent();
            statusProgress.worker = new ConverterWorker(statusProgress, sMDB, sDB3);
            // Replaces the global UI target, so UI.Error and status calls made during conversion
            // reach this control.
            UI.SetUserInterface(new UIStatusProgress(statusProgress));
        }

        private void WorkerFormConverting_Load(object sender, EventArgs e) {
            statusProgress.Run();
        }


    }

    class ConverterWorker : Worker {
        string _sMDB;
        string _sDB3;

        public ConverterWorker(StatusProgress sStatusControl, string sMDB, string sDB3)
            : base(sStatusControl) {
            _sMDB = sMDB;
            _sDB3 = sDB3;
        }

        public override object DoWork() {
            UI.cultureInfo = UI.cultureInfo;
            UI.ProcessStart();
            // Matched by the PopStatus in Completed; ConvertDataBase pushes and pops its own inner
            // status.
            UI.PushStatus(Messages.StatusConverting, _sMDB, _sDB3);
            SQLConvert.ConvertDataBase(_sMDB, _sDB3);
            return null;
        }

        public override void Completed(object oReturnValue) {
            UI.PopStatus();
            UI.ProcessEnd();
            if (UI.eProcessAbort()) {
                // Only the partly written target is deleted; any ~ backup made by BackupAndRemove
                // is kept.
                if(System.IO.File.Exists(_sDB3)) System.IO.File.Delete(_sDB3);
            }
            return;
        }

    }
}
