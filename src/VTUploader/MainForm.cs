/*
 * Builds a list of files, process executables and URLs, each file row keyed by its SHA-256, and
 * hands the selected rows to one shared VTWrap instance as scan or comment jobs. Each button first
 * calls PrepareJob to copy the API key and pause setting into VTWrap, then passes PreTreatment or
 * MassPreTreatment, PostTreatment and EvtCallback. EvtCallback maps each event back to its row
 * through FindRow and writes status, result, permalink and colour there. The progress bar's
 * Maximum is set on the UI thread before a mass job, and the mass events then advance its value.
 * scanningURL links a URL click to its later queued event.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using SharpUtils;
using VirusTotalNET.Objects;

namespace VTUploader
{
    /// <summary>
    /// Runs every VTWrap job. Callbacks come from worker threads, so each control change goes
    /// through DelegatesUI.
    /// </summary>
    public partial class MainForm : Form
    {
        /* List view columns */
        const int COL_PATH = 0;
        /// <summary>
        /// These indexes follow the order of the column headers, and AddRow always fills all five
        /// cells, so every index exists on every row.
        /// </summary>
        const int COL_PID = 1;
        const int COL_HASH = 2;
        const int COL_RESULT = 3;
        const int COL_LINK = 4;

        /// <summary>
        /// A single instance serves every button, so its key and pause flag are those set by the
        /// most recent PrepareJob.
        /// </summary>
        private VTWrap vt = new VTWrap();
        /// <summary>
        /// The URL of the running URL scan: its queued event carries only the scan results.
        /// </summary>
        private string scanningURL = "";

        public MainForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The path becomes the item text, which is cell 0. Result and link start empty for
        /// SetResult to fill. A URL row has an empty PID and hash.
        /// </summary>
        void AddRow(string path, string PID, string hash)
        {
            listViewFiles.Items.Add(new ListViewItem(new string[] { path, PID, hash, "", "" }));
        }

        void Log(string txt)
        {
            DelegatesUI.RTBAppend(richTextBoxLog, txt + Environment.NewLine);
        }

        void SetStatus(string txt)
        {
            DelegatesUI.TSMSetText(statusStrip, toolStripStatusLabel, txt);
        }

        /// <summary>
        /// The window's settings go to VTWrap before each job.
        /// </summary>
        void PrepareJob()
        {
            vt.vt_apikey = textBoxApiKey.Text;
            vt.stopErrorEnabled = checkBoxPauseOnError.Checked;
        }

        /* Buttons */
        private void buttonAddFiles_Click(object sender, EventArgs e)
        {
            // Cancelling the dialog leaves the list unchanged.
            if (openFileDialog.ShowDialog(this) != DialogResult.OK) return;

            foreach (string file in openFileDialog.FileNames)
            {
                // A file that cannot be opened or hashed is logged and not added, so every row
                // added here has a hash.
                try { AddRow(file, "", Utils.getFileSHA256Hash(file)); }
                catch (Exception ex) { Log("Error: " + file + ": " + ex.Message); }
            }
        }
        private void buttonAddProcesses_Click(object sender, EventArgs e)
        {
            foreach (Process process in Process.GetProcesses())
            {
                try
                {
                    string file = process.MainModule.FileName;
                    // Rows store the PID as well as the path, so FindRow can tell apart several
                    // processes running the same executable.
                    if (File.Exists(file))
                        AddRow(file, process.Id.ToString(), Utils.getFileSHA256Hash(file));
                }
                catch (Exception) { } // Exited, or not ours to read.
            }
        }
        private void buttonScan_Click(object sender, EventArgs e)
        {
            PrepareJob();
            ListView.SelectedListViewItemCollection rows = listViewFiles.SelectedItems;

            // With no row selected, nothing starts, although PrepareJob has already run.
            if (rows.Count == 1)
            {
                ListViewItem row = rows[0];
                // A non-empty PID marks a row from buttonAddProcesses_Click, where it was written
                // as process.Id.ToString().
                if (row.SubItems[COL_PID].Text != "")
                    vt.ScanProcessAsync(row.Text, int.Parse(row.SubItems[COL_PID].Text), PreTreatment, PostTreatment, EvtCallback);
                else
                    vt.ScanFileAsync(row.Text, PreTreatment, PostTreatment, EvtCallback);
            }
            else if (rows.Count > 1)
            {
                // Hashes and paths are parallel lists in selection order, so index i in one
                // matches index i in the other.
                List<string> hashes = new List<string>();
                List<string> paths = new List<string>();
                foreach (ListViewItem row in rows)
                {
                    hashes.Add(row.SubItems[COL_HASH].Text);
                    paths.Add(row.Text);
                }
                // EvtMassScanNewThread later sets Value to i + 1 against this Maximum.
                progressBar.Maximum = rows.Count;
                vt.ScanMassFileAsync(hashes, paths, MassPreTreatment, PostTreatment, EvtCallback);
            }
        }
        private void buttonScanURL_Click(object sender, EventArgs e)
        {
            PrepareJob();
            // This value is kept until the next URL scan, because the URL's queued event carries
            // no URL of its own.
            scanningURL = textBoxURL.Text;
            // A row is added only once per URL, so repeated scans of the same URL update one row.
            if (DelegatesUI.LVGetItemByText(listViewFiles, COL_PATH, scanningURL) == null)
                AddRow(scanningURL, "", "");
            vt.ScanURLAsync(scanningURL, PreTreatment, PostTreatment, EvtCallback);
        }
        private void buttonComment_Click(object sender, EventArgs e)
        {
            PrepareJob();
            ListView.SelectedListViewItemCollection rows = listViewFiles.SelectedItems;

            // A single row is commented by its hash cell.
            if (rows.Count == 1)
                vt.PostCommentAsync(rows[0].SubItems[COL_HASH].Text, textBoxComment.Text, PreTreatment, PostTreatment, EvtCallback);
            else if (rows.Count > 1)
            {
                List<string> hashes = new List<string>();
                foreach (ListViewItem row in rows)
                    hashes.Add(row.SubItems[COL_HASH].Text);
                // EvtMassComNewThread advances the bar against this Maximum.
                progressBar.Maximum = rows.Count;
                vt.ComMassFileAsync(hashes, textBoxComment.Text, MassPreTreatment, PostTreatment, EvtCallback);
            }
        }
        private void buttonStop_Click(object sender, EventArgs e)
        {
            vt.stopWorkerThreads();
        }
        private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Both the worker threads and any pause started by triggerPause are stopped as the
            // window closes.
            vt.stopWorkerThreads();
            vt.stopPauseThread();
        }

        /* Job callbacks, all off the UI thread */
        void EnableJobs(bool enable)
        {
            // Only these three buttons are toggled, so Add files, Add processes and Stop stay
            // usable while a job runs.
            DelegatesUI.BSetEnable(buttonScan, enable);
            DelegatesUI.BSetEnable(buttonScanURL, enable);
            DelegatesUI.BSetEnable(buttonComment, enable);
        }
        void PreTreatment()
        {
            EnableJobs(false);
            // A single job has no count, so the bar only animates.
            DelegatesUI.PBSetStyle(progressBar, ProgressBarStyle.Marquee);
        }
        void MassPreTreatment()
        {
            EnableJobs(false);
            // A mass job shows a counted bar that starts at 0.
            DelegatesUI.PBSetStyle(progressBar, ProgressBarStyle.Continuous);
            DelegatesUI.PBSetValue(progressBar, 0);
        }
        void PostTreatment()
        {
            // This runs after either kind of job and puts back the idle state that both
            // pre-treatments changed.
            EnableJobs(true);
            DelegatesUI.PBSetStyle(progressBar, ProgressBarStyle.Continuous);
            DelegatesUI.PBSetValue(progressBar, 0);
            SetStatus("Ready");
        }

        /// <summary>
        /// The row of a job: by URL, by hash for a comment, by path and PID for a process, else by
        /// path.
        /// </summary>
        ListViewItem FindRow(VTCallbackArgs args)
        {
            // URL and comment jobs are matched before IsProcess is read, so only file jobs reach
            // the path lookups.
            if (args.type == VTCallbackArgs.CallbackType.ScanURL)
                return DelegatesUI.LVGetItemByText(listViewFiles, COL_PATH, args.URL);
            if (args.type == VTCallbackArgs.CallbackType.SendCom)
                return DelegatesUI.LVGetItemByText(listViewFiles, COL_HASH, args.Hash);
            if (args.IsProcess)
            {
                // Matching both path and PID finds the right row when several processes share one
                // executable path.
                Dictionary<int, string> subtexts = new Dictionary<int, string>();
                subtexts[COL_PATH] = args.path;
                subtexts[COL_PID] = args.PID.ToString();
                return DelegatesUI.LVFindItemByMatchingSubtexts(listViewFiles, subtexts);
            }
            return DelegatesUI.LVGetItemByText(listViewFiles, COL_PATH, args.path);
        }
        ListViewItem SetResult(ListViewItem row, string result, string link)
        {
            // When no row matches, the event is dropped and null is returned, which is why the
            // coloring step checks for null.
            if (row == null) return null;
            // The status reads, for example, "Checking: C:\a.exe".
            SetStatus(result + ": " + DelegatesUI.LVIGetText(listViewFiles, row, COL_PATH));
            DelegatesUI.LVISetText(listViewFiles, row, COL_RESULT, result);
            // A null link leaves the cell as it was, so a permalink written at "Queued" survives
            // later "Still scanning" updates.
            if (link != null) DelegatesUI.LVISetText(listViewFiles, row, COL_LINK, link);
            return row;
        }

        /// <summary>
        /// Only EvtFileNew returns the upload checkbox state; every other event returns true.
        /// </summary>
        bool EvtCallback(VTWrap.EventVT evt, object data)
        {
            switch (evt)
            {
                case VTWrap.EventVT.EvtCheckHash:
                case VTWrap.EventVT.EvtCheckURL:
                    SetResult(FindRow((VTCallbackArgs)data), "Checking", null);
                    break;
                case VTWrap.EventVT.EvtCheckStillScanning:
                    SetResult(FindRow((VTCallbackArgs)data), "Still scanning", null);
                    break;
                case VTWrap.EventVT.EvtFileNew:
                    SetResult(FindRow((VTCallbackArgs)data), "Unknown", null);
                    // The checkbox is read through DelegatesUI so the worker thread can decide
                    // whether an unknown file gets uploaded.
                    return DelegatesUI.CBGetState(checkBoxUpload) == CheckState.Checked;
                case VTWrap.EventVT.EvtScanInProgress:
                    // A file scan passes its args together with the result; the else branch
                    // handles the URL scan's bare list and uses its first entry.
                    if (data is KeyValuePair<VTCallbackArgs, ScanResult>)
                    {
                        KeyValuePair<VTCallbackArgs, ScanResult> file = (KeyValuePair<VTCallbackArgs, ScanResult>)data;
                        SetResult(FindRow(file.Key), "Queued", file.Value.Permalink);
                    }
                    else
                    {
                        // A URL scan passes only its results.
                        ScanResult scan = ((List<ScanResult>)data)[0];
                        SetResult(DelegatesUI.LVGetItemByText(listViewFiles, COL_PATH, scanningURL), "Queued", scan.Permalink);
                        Log("URL scan queued: " + scanningURL + " " + scan.Permalink);
                    }
                    break;
                case VTWrap.EventVT.EvtFileFound:
                case VTWrap.EventVT.EvtURLFound:
                    // With 3 of 70 engines flagging the item, the result reads "3/70" and the row
                    // turns red; 0 positives turn it green.
                    KeyValuePair<VTCallbackArgs, Report> found = (KeyValuePair<VTCallbackArgs, Report>)data;
                    ListViewItem row = SetResult(FindRow(found.Key),
                        found.Value.Positives + "/" + found.Value.Total, found.Value.Permalink);
                    if (row != null)
                        DelegatesUI.LVISetColor(listViewFiles, row, DelegatesUI.ColorType.COLOR_FORE,
                            found.Value.Positives > 0 ? Color.Red : Color.Green);
                    break;
                case VTWrap.EventVT.EvtCommentPosted:
                    KeyValuePair<VTCallbackArgs, ScanResult> posted = (KeyValuePair<VTCallbackArgs, ScanResult>)data;
                    // A comment event only writes to the log; the row is left unchanged.
                    Log("Comment posted on " + posted.Key.Hash + ": " + posted.Key.Comment);
                    break;
                case VTWrap.EventVT.EvtErrOccured:
                    KeyValuePair<VTCallbackArgs, Exception> error = (KeyValuePair<VTCallbackArgs, Exception>)data;
                    SetResult(FindRow(error.Key), "Error", null);
                    Log("Error: " + error.Value.Message);
                    // The pause checkbox value copied by PrepareJob decides whether an error
                    // starts a pause, which PauseCallback then reports.
                    if (vt.stopErrorEnabled)
                        vt.triggerPause(PauseCallback);
                    break;
                case VTWrap.EventVT.EvtMassScanNewThread:
                case VTWrap.EventVT.EvtMassComNewThread:
                    // The row index i is 0-based, so the bar shows one more than it.
                    DelegatesUI.PBSetValue(progressBar, ((ThreadObject)data).i + 1);
                    break;
            }
            return true;
        }
        bool PauseCallback(double minutes)
        {
            // 2.46 minutes shows as "Paused: 2.5 minutes left"; a value of zero or less reports
            // "Resumed".
            SetStatus(minutes > 0 ? String.Format("Paused: {0:0.0} minutes left", minutes) : "Resumed");
            return true;
        }
    }
}
