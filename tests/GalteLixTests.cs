/*
 * Tests of the Windows Forms layer: StatusProgress running a Worker across threads, the converting
 * form writing a .db3, Program.Main opening its form with odd arguments, and the status stack of
 * UIStatusProgress. Each UI test needs a message loop, either Application.Run, which returns once
 * its form closes, or a loop that calls Application.DoEvents.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using GalteLix;
using MDB2SQliteConverter;
using Xunit;

public class GalteLixTests
{
    /// <summary>
    /// Records which thread runs DoWork and which runs Completed, and closes the form in Completed
    /// so that Application.Run in the test returns.
    /// </summary>
    class RecordingWorker : Worker
    {
        public int iWorkThread, iCompletedThread;
        public object oResult;
        public Form sForm;

        public RecordingWorker(StatusProgress sStatusProgress) : base(sStatusProgress) { }

        public override object DoWork()
        {
            iWorkThread = Thread.CurrentThread.ManagedThreadId;
            return "done";
        }

        public override void Completed(object oReturnValue)
        {
            iCompletedThread = Thread.CurrentThread.ManagedThreadId;
            oResult = oReturnValue;
            sForm.Close();
        }
    }

    static Label StatusLabel(StatusProgress sStatusProgress)
    {
        return sStatusProgress.Controls.OfType<Label>().Single();
    }

    [Fact]
    public void StatusProgressRunsTheWorkerAndCompletesOnItsThread()
    {
        Form sForm = new Form();
        StatusProgress sStatusProgress = new StatusProgress();
        sForm.Controls.Add(sStatusProgress);
        RecordingWorker sWorker = new RecordingWorker(sStatusProgress) { sForm = sForm };
        sStatusProgress.worker = sWorker;
        // Run is started from Load, after Application.Run has installed the Windows Forms
        // synchronization context that BackgroundWorker captures, so RunWorkerCompleted comes back
        // on the test thread.
        sForm.Load += (sender, e) => sStatusProgress.Run();

        Application.Run(sForm);

        Assert.Equal("done", sWorker.oResult);
        Assert.NotEqual(Thread.CurrentThread.ManagedThreadId, sWorker.iWorkThread);
        Assert.Equal(Thread.CurrentThread.ManagedThreadId, sWorker.iCompletedThread);
    }

    [Fact]
    public void WorkerFormConvertingWritesTheDatabase()
    {
        string sMDB = ConvertTests.CopySample();
        string sDB3 = Path.ChangeExtension(sMDB, ".db3");
        // As Program.Main does before any form opens.
        UI.cultureInfo = Thread.CurrentThread.CurrentCulture;
        WorkerFormConverting sForm = new WorkerFormConverting(sMDB, sDB3);
        Label sStatus = StatusLabel(sForm.Controls.OfType<StatusProgress>().Single());
        try
        {
            sForm.Show();
            // The status is blank again once Completed has popped the last status.
            DateTime sDeadline = DateTime.Now.AddSeconds(60);
            bool eDone = false;
            while (!eDone && DateTime.Now < sDeadline)
            {
                // The label is also blank before the first status is shown, so the .db3 must exist
                // as well before the wait ends. A timeout does not fail the test here; the count
                // query below does.
                bool eWritten = File.Exists(sDB3);
                Application.DoEvents();
                eDone = eWritten && sStatus.Text == "";
                Thread.Sleep(20);
            }
        }
        finally
        {
            sForm.Close();
            UI.SetUserInterface(null);
        }
        Assert.Equal(new[] { "3" }, ConvertTests.Query(sDB3, "SELECT count(*) FROM \"Order Lines\""));
    }

    [Fact]
    public void WindowProgramOpensItsFormDespiteArgumentsWithoutAnOptionLetter()
    {
        FormConvert sForm = null;
        // Closes the FormConvert as soon as the message loop inside Main goes idle, so that Main
        // returns, and keeps the form for the assertion.
        EventHandler closeOnIdle = (sender, e) =>
        {
            sForm = Application.OpenForms.OfType<FormConvert>().FirstOrDefault();
            if (sForm != null) sForm.Close();
        };
        Application.Idle += closeOnIdle;
        try
        {
            MethodInfo sMain = typeof(FormConvert).Assembly.GetType("MDB2SQliteConverter.Program").GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic);
            // Main is static and non-public, so it is found by reflection; the arguments are a
            // bare dash, an empty string and -l without a language.
            sMain.Invoke(null, new object[] { new[] { "-", "", "-l" } });
        }
        finally
        {
            Application.Idle -= closeOnIdle;
        }
        Assert.NotNull(sForm);
    }

    [Fact]
    public void UIStatusProgressRestoresThePreviousStatusOnPop()
    {
        StatusProgress sStatusProgress = new StatusProgress();
        UIStatusProgress sUI = new UIStatusProgress(sStatusProgress);

        // With no window handle created, InvokeRequired is false, so Status sets the label at once
        // and each assertion sees the text right after the call.
        sUI.PushStatus("copy data for {0}", "t");
        sUI.PushStatus("{0}", "inner");
        Assert.Equal("inner", StatusLabel(sStatusProgress).Text);
        sUI.PopStatus();
        Assert.Equal("copy data for t", StatusLabel(sStatusProgress).Text);
        sUI.PopStatus();
        Assert.Equal("", StatusLabel(sStatusProgress).Text);
    }
}
