/*
 * This is the main window. The user picks an Access .mdb source and an SQLite .db3 target, and the
 * form keeps both paths in fields. After each pick, updateFields copies the paths into the two
 * text boxes. Choosing a source also suggests a target by replacing a trailing .mdb with .db3.
 * Convert starts nothing unless both paths are set. When they are, it opens a modal
 * WorkerFormConverting, which does the actual conversion.
 */
using System;
using System.ComponentModel;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using GalteLix;

namespace MDB2SQliteConverter {
    public partial class FormConvert : Form {
        string _sFileNameMDB;
        string _sFileNameDB3;

        string _sButtonConvert;
        string _sButtonAbort;
       

        public FormConvert() {
            InitializeComponent();
            // Both captions are saved at construction: this one from the designer-set button text,
            // the other from Messages.
            _sButtonConvert = buttonConvert.Text;
            _sButtonAbort = Messages.ButtonTextAbort;
        }

        private void buttonConvert_Click(object sender, EventArgs e) {
            if (!string.IsNullOrEmpty(_sFileNameMDB) && !string.IsNullOrEmpty(_sFileNameDB3)) {
                WorkerFormConverting f = new WorkerFormConverting(_sFileNameMDB, _sFileNameDB3);
                // ShowDialog blocks this form until the conversion window is closed.
                f.ShowDialog();
            }
        }

        private void backgroundWorker_DoWork(object sender, DoWorkEventArgs e) {
            SQLConvert.ConvertDataBase(_sFileNameMDB, _sFileNameDB3);
        }


        private void buttonMDBSelect_Click(object sender, EventArgs e) {
            openFileDialogMDB.Filter = "Access Database File|*.mdb";
            openFileDialogMDB.Title = "Select an Access Database File";
            // Seeding the dialog with the current path makes it reopen on the previous choice.
            openFileDialogMDB.FileName = _sFileNameMDB;
            if (openFileDialogMDB.ShowDialog() == DialogResult.OK) {
                _sFileNameMDB = openFileDialogMDB.FileName;
                if (_sFileNameMDB != "") {
                    // The match is anchored at the end and ignores case, so C:\data\Shop.MDB gives
                    // C:\data\Shop.db3. Any target chosen earlier is overwritten.
                    _sFileNameDB3 = Regex.Replace(_sFileNameMDB, ".mdb$", ".db3", RegexOptions.IgnoreCase);
                }
            }
            // Runs even when the dialog was cancelled; the text boxes are then rewritten with
            // unchanged values.
            updateFields();
        }

        private void buttonDB3Select_Click(object sender, EventArgs e) {
            saveFileDialogDB3.Filter = "SQLite Database File|*.db3";
            saveFileDialogDB3.Title = "Select an SQLite Database File";
            saveFileDialogDB3.FileName = _sFileNameDB3;
            if (saveFileDialogDB3.ShowDialog() == DialogResult.OK) {
                _sFileNameDB3 = saveFileDialogDB3.FileName;
            }
            updateFields();
        }


        private void updateFields() {
            this.textBoxMDBName.Text = _sFileNameMDB;
            this.textBoxDB3Name.Text = _sFileNameDB3;
        }

        private void buttonExit_Click(object sender, EventArgs e) {
            this.Close();
        }

    }
}
