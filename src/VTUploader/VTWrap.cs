/*
 * Runs VirusTotal file, process, URL and comment requests off the calling thread and reports every
 * step through the caller's EvtCallback. Each single request packs its inputs into a
 * VTCallbackArgs and starts a BackgroundWorker. The worker builds a VirusTotal client from
 * vt_apikey, queries, branches on the response code and wraps the work in PreTreatment and
 * PostTreatment. Bulk jobs run on their own worker, which hands each hash to one of up to
 * WORKER_THREAD_COUNT threads. Those threads reuse the single-item handlers with IsMass set. The
 * unlocked paused flag, set by triggerPause and cleared by pauseJob, holds dispatch and decides
 * whether a finished bulk item counts as done.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using VirusTotalNET;
using VirusTotalNET.Objects;
using VTUploader;
using VTUploader.Properties;

namespace VTUploader
{
    class VTWrap
    {
        /// <summary>
        /// Size of the slot array a bulk job dispatches into, so at most 30 items are in flight at
        /// once.
        /// </summary>
        static int WORKER_THREAD_COUNT = 30;
        /// <summary>
        /// Poll interval shared by pauseJob, by the dispatcher's wait while paused, and by its wait
        /// for a free slot.
        /// </summary>
        static int PAUSE_MS = 1000;
        /// <summary>
        /// Length of a pause: pauseJob clears paused once more than this many minutes have passed
        /// since PauseDate.
        /// </summary>
        static int PAUSE_MINUTES = 2;

        /// <summary>
        /// First argument to EvtCallback. The second argument's type depends on the event: the
        /// VTCallbackArgs itself for the check events and EvtFileNew, and a KeyValuePair of args
        /// with a Report, ScanResult or Exception for results. A ThreadObject comes with the
        /// new-thread events, and a bare List of ScanResult with a URL EvtScanInProgress.
        /// </summary>
        public enum EventVT
        {
            EvtCheckHash,
            EvtCheckURL,
            EvtCheckStillScanning,
            EvtFileNew,
            EvtScanInProgress,
            EvtFileFound,
            EvtURLFound,
            EvtCommentPosted,
            EvtErrOccured,
            EvtMassScanNewThread,
            EvtMassComNewThread
        }

        /// <summary>
        /// Values compared with Report.ResponseCode: -2 means still scanning, 0 means unknown to
        /// the service, 1 means a report exists.
        /// </summary>
        public enum ErrVT
        {
            ErrWeb = -1,
            ErrUnknownFile = 0,
            ErrFileExists = 1,
            ErrStillScanning = -2
        }
        
        /// <summary>
        /// Read each time a handler starts, so a new key applies to requests started afterwards.
        /// </summary>
        public string vt_apikey = "";
        public string vt_proxy = "";
        public string vt_port = "";
        public string vt_stopErrorTime = "";
        public bool isProxyEnabled = false;
        public bool stopErrorEnabled = false;
        /// <summary>
        /// Written by the UI side, triggerPause and pauseJob, and read by dispatchers and worker
        /// threads, all without a lock.
        /// </summary>
        public bool paused;
        public bool unpaused;
        
        /// <summary>
        /// Start of the current pause. triggerPause resets it on every call, so a second call
        /// during a pause restarts the two-minute countdown.
        /// </summary>
        private DateTime PauseDate = DateTime.MinValue;

        /* BackGrounds workers */
        private BackgroundWorker bwScanFile;
        private BackgroundWorker bwScanURL;
        private BackgroundWorker bwPostComment;
        private BackgroundWorker bwMassScanFile;
        private BackgroundWorker bwMassComFile;

        /* Threads */
        private System.Threading.Thread pauseThread;
        /// <summary>
        /// Slots of the most recent bulk job; null until the first bulk job starts.
        /// </summary>
        private System.Threading.Thread[] threads;

        /* Utils */
        public VTWrap()
        {
            // Each worker is reused for its request type. RunWorkerAsync throws
            // InvalidOperationException while that worker is still busy, so only one file scan,
            // URL scan, comment, bulk scan or bulk comment of each kind runs at a time.
            bwScanFile = new BackgroundWorker();
            bwScanURL = new BackgroundWorker();
            bwPostComment = new BackgroundWorker();
            bwMassScanFile = new BackgroundWorker();
            bwMassComFile = new BackgroundWorker();


            // Workers.
            bwScanFile.DoWork += new DoWorkEventHandler(bwScanFile_DoWork);
            bwScanURL.DoWork += new DoWorkEventHandler(bwScanURL_DoWork);
            bwPostComment.DoWork += new DoWorkEventHandler(bwPostComment_DoWork);
            bwMassScanFile.DoWork += new DoWorkEventHandler(bwMassScanFile_DoWork);
            bwMassComFile.DoWork += new DoWorkEventHandler(bwMassComFile_DoWork);
        }
        /// <summary>
        /// Reaches only the threads of the most recently started bulk job, because each bulk job
        /// replaces the array. An aborted item stays marked in Processed, so it is not run again.
        /// </summary>
        public void stopWorkerThreads() // Stop every running VT thread.
        {
            if (threads == null) return;
            foreach (Thread th in threads)
            {
                if (th != null && th.IsAlive)
                {
                    // Aborting a worker mid-handler can skip its PostTreatment and any final event
                    // for that item.
                    th.Abort();
                }
            }
        }
        /// <summary>
        /// Runs on pauseThread and polls once per PAUSE_MS. Each pass sends the callback the
        /// minutes left: at 30 seconds in, limit is 0.5 and the callback gets 1.5. Once limit
        /// passes 2 the flag is cleared, the callback gets one last negative value, and the loop
        /// then ends.
        /// </summary>
        public void pauseJob(object parameters) // Job pause.
        {
            while (paused) // If global pause.
            {
                double limit;

                limit = (DateTime.Now - PauseDate).TotalMinutes;

                if (limit > PAUSE_MINUTES) paused = false;

                ((Func<double, bool>)parameters)(PAUSE_MINUTES - limit);

                Thread.Sleep(PAUSE_MS); // Wait PAUSE_MS milliseconds.
            }
        }
        public void triggerPause(Func<double, bool> callback)
        {
            PauseDate = DateTime.Now;
            paused = true;
            // Only one pause thread runs. If it is alive it keeps its original callback and simply
            // sees the reset PauseDate.
            if (pauseThread == null || !pauseThread.IsAlive)
            {
                pauseThread = new Thread(new ParameterizedThreadStart(pauseJob));
                pauseThread.Start(callback);
            }
        }
        /// <summary>
        /// Leaves paused as it is, so dispatchers keep waiting until something else clears the
        /// flag.
        /// </summary>
        public void stopPauseThread()
        {
            if (pauseThread != null && pauseThread.IsAlive)
            {
                pauseThread.Abort();
            }
        }
        

        /* Virus Total functions. */
        public void ScanFileAsync(string path, Action PreTreatment, Action PostTreatment, Func<EventVT, object, bool> EvtCallback)
        {
            VTCallbackArgs vargs = new VTCallbackArgs();

            vargs.path = path;
            vargs.PreTreatment = PreTreatment;
            vargs.PostTreatment = PostTreatment;
            vargs.EvtCallback = EvtCallback;
            vargs.IsMass = false;
            vargs.IsProcess = false;
            vargs.type = VTCallbackArgs.CallbackType.ScanFile;

            bwScanFile.RunWorkerAsync(vargs);
        }
        /// <summary>
        /// Creates a fresh worker per call, so several process scans can run at once, unlike
        /// ScanFileAsync. It shares the file handler; PID and IsProcess only travel in args to the
        /// callback.
        /// </summary>
        public void ScanProcessAsync(string path, int PID, Action PreTreatment, Action PostTreatment, Func<EventVT, object, bool> EvtCallback)
        {
            BackgroundWorker bwScanProcess = new BackgroundWorker();
            VTCallbackArgs vargs = new VTCallbackArgs();

            bwScanProcess.DoWork += new DoWorkEventHandler(bwScanFile_DoWork);

            vargs.path = path;
            vargs.PID = PID;
            vargs.PreTreatment = PreTreatment;
            vargs.PostTreatment = PostTreatment;
            vargs.EvtCallback = EvtCallback;
            vargs.IsMass = false;
            vargs.IsProcess = true;
            vargs.type = VTCallbackArgs.CallbackType.ScanFile;

            bwScanProcess.RunWorkerAsync(vargs);
        }
        /// <summary>
        /// IsProcess and Processed are left at whatever VTCallbackArgs defaults them to.
        /// </summary>
        public void ScanURLAsync(string URL, Action PreTreatment, Action PostTreatment, Func<EventVT, object, bool> EvtCallback)
        {
            VTCallbackArgs vargs = new VTCallbackArgs();

            vargs.URL = URL;
            vargs.PreTreatment = PreTreatment;
            vargs.PostTreatment = PostTreatment;
            vargs.EvtCallback = EvtCallback;
            vargs.IsMass = false;
            vargs.type = VTCallbackArgs.CallbackType.ScanURL;

            bwScanURL.RunWorkerAsync(vargs);
        }
        public void PostCommentAsync(string Hash, string Comment, Action PreTreatment, Action PostTreatment, Func<EventVT, object, bool> EvtCallback)
        {
            VTCallbackArgs vargs = new VTCallbackArgs();

            vargs.Hash = Hash;
            vargs.Comment = Comment;
            vargs.PreTreatment = PreTreatment;
            vargs.PostTreatment = PostTreatment;
            vargs.EvtCallback = EvtCallback;
            vargs.IsMass = false;
            vargs.type = VTCallbackArgs.CallbackType.SendCom;

            bwPostComment.RunWorkerAsync(vargs);
        }
        /// <summary>
        /// Hashes and Paths are parallel lists: ThreadMassJob reads both at the same index, so
        /// Paths needs at least as many entries as Hashes.
        /// </summary>
        public void ScanMassFileAsync(List<string> Hashes, List<string> Paths, Action PreTreatment, Action PostTreatment, Func<EventVT, object, bool> EvtCallback)
        {
            VTCallbackArgs vargs = new VTCallbackArgs();

            vargs.Hashes = Hashes;
            vargs.Paths = Paths;
            vargs.PreTreatment = PreTreatment;
            vargs.PostTreatment = PostTreatment;
            vargs.EvtCallback = EvtCallback;
            vargs.IsMass = true;
            vargs.type = VTCallbackArgs.CallbackType.ScanFile;
            vargs.Processed = new List<bool>();

            bwMassScanFile.RunWorkerAsync(vargs);
        }
        /// <summary>
        /// One Comment is posted to every hash in the list.
        /// </summary>
        public void ComMassFileAsync(List<string> Hashes, string Comment, Action PreTreatment, Action PostTreatment, Func<EventVT, object, bool> EvtCallback)
        {
            VTCallbackArgs vargs = new VTCallbackArgs();

            vargs.Hashes = Hashes;
            vargs.Comment = Comment;
            vargs.PreTreatment = PreTreatment;
            vargs.PostTreatment = PostTreatment;
            vargs.EvtCallback = EvtCallback;
            vargs.IsMass = true;
            vargs.type = VTCallbackArgs.CallbackType.SendCom;
            vargs.Processed = new List<bool>();

            bwMassComFile.RunWorkerAsync(vargs);
        }

        /// <summary>
        /// Serves single file scans, process scans and each bulk item. The hash is resolved first,
        /// then EvtCheckHash fires, the report is fetched, and the first report's ResponseCode
        /// picks the event. Pre/PostTreatment run only when IsMass is false.
        /// </summary>
        void bwScanFile_DoWork(object sender, DoWorkEventArgs e)
        {
            VTCallbackArgs args = ((VTCallbackArgs)e.Argument);
            if (!args.IsMass) args.PreTreatment();

            try
            {
                VirusTotal vt = new VirusTotal(vt_apikey);

                vt.UseTLS = true;

                // With no hash given, an existing file at path is hashed with SHA-256; otherwise
                // the path string itself is used as the hash, letting callers pass a hash in path.
                if (String.IsNullOrEmpty(args.Hash) && File.Exists(args.path))
                {
                    args.Hash = Utils.getFileSHA256Hash(args.path);
                }
                else if (String.IsNullOrEmpty(args.Hash)) args.Hash = args.path;

                args.EvtCallback(EventVT.EvtCheckHash, args);

                List<Report> reports = vt.GetFileReport(args.Hash);

                // An empty list ends the job with no event, after PostTreatment. A null result
                // becomes "Connexion error.", which the outer catch reports as EvtErrOccured.
                try { if (reports.Count == 0) { if (!args.IsMass) args.PostTreatment(); return; } }
                catch (Exception)
                {
                    throw new Exception("Connexion error.");
                }

                // Any response code other than -2, 0 or 1 produces no event for this item.
                if (reports[0].ResponseCode == (int)ErrVT.ErrStillScanning)
                {
                    args.EvtCallback(EventVT.EvtCheckStillScanning, args);
                }
                else if (reports[0].ResponseCode == (int)ErrVT.ErrUnknownFile)
                {
                    // The callback's return value decides the upload. True sends the file at
                    // args.path and reports the ScanResult paired with args; false ends the item
                    // silently.
                    if (args.EvtCallback(EventVT.EvtFileNew, args))
                    {
                        ScanResult scans = vt.ScanFile(args.path);
                        KeyValuePair<VTCallbackArgs, ScanResult> ret = new KeyValuePair<VTCallbackArgs, ScanResult>(args, scans);
                        args.EvtCallback(EventVT.EvtScanInProgress, ret);
                    }
                }
                else if (reports[0].ResponseCode == (int)ErrVT.ErrFileExists)
                {
                    KeyValuePair<VTCallbackArgs, Report> ret = new KeyValuePair<VTCallbackArgs, Report>(args, reports[0]);
                    args.EvtCallback(EventVT.EvtFileFound, ret);
                }
            }
            catch (Exception ex)
            {
                // Also catches failures from hashing and from the callbacks themselves. Execution
                // then falls through, so PostTreatment still runs.
                KeyValuePair<VTCallbackArgs, Exception> ret = new KeyValuePair<VTCallbackArgs, Exception>(args, ex);
                args.EvtCallback(EventVT.EvtErrOccured, ret);
            }

            if (!args.IsMass) args.PostTreatment();
        }
        /// <summary>
        /// Mirrors the file handler for URLs but always runs PreTreatment and PostTreatment. Its
        /// EvtScanInProgress carries only the scan list, without args.
        /// </summary>
        void bwScanURL_DoWork(object sender, DoWorkEventArgs e)
        {
            VTCallbackArgs args = ((VTCallbackArgs)e.Argument);
            args.PreTreatment();

            try
            {
                VirusTotal vt = new VirusTotal(vt_apikey);

                vt.UseTLS = true;

                args.EvtCallback(EventVT.EvtCheckURL, args);

                List<Report> reports = vt.GetUrlReport(args.URL);

                try { if (reports.Count == 0) { args.PostTreatment(); return; } }
                catch (Exception)
                {
                    throw new Exception("Connexion error.");
                }

                if (reports[0].ResponseCode == (int)ErrVT.ErrStillScanning)
                {
                    args.EvtCallback(EventVT.EvtCheckStillScanning, args);
                }
                else if (reports[0].ResponseCode == (int)ErrVT.ErrUnknownFile)
                {
                    if (args.EvtCallback(EventVT.EvtFileNew, args))
                    {
                        List<ScanResult> scans = vt.ScanUrl(args.URL);
                        args.EvtCallback(EventVT.EvtScanInProgress, scans);
                    }
                }
                else if (reports[0].ResponseCode == (int)ErrVT.ErrFileExists)
                {
                    KeyValuePair<VTCallbackArgs, Report> ret = new KeyValuePair<VTCallbackArgs, Report>(args, reports[0]);
                    args.EvtCallback(EventVT.EvtURLFound, ret);
                }
            }
            catch (Exception ex)
            {
                KeyValuePair<VTCallbackArgs, Exception> ret = new KeyValuePair<VTCallbackArgs, Exception>(args, ex);
                args.EvtCallback(EventVT.EvtErrOccured, ret);
            }

            args.PostTreatment();
        }
        /// <summary>
        /// Posts args.Comment on args.Hash. ResponseCode 1 yields EvtCommentPosted. Any other code
        /// is thrown with VerboseMsg as its message and comes back as EvtErrOccured, and so does a
        /// null result, through its NullReferenceException.
        /// </summary>
        void bwPostComment_DoWork(object sender, DoWorkEventArgs e)
        {
            VTCallbackArgs args = ((VTCallbackArgs)e.Argument);
            if (!args.IsMass) args.PreTreatment();

            try
            {
                VirusTotal vt = new VirusTotal(vt_apikey);

                vt.UseTLS = true;

                ScanResult scan = vt.CreateComment(args.Hash, args.Comment);

                if (scan.ResponseCode == 1)
                {
                    KeyValuePair<VTCallbackArgs, ScanResult> ret = new KeyValuePair<VTCallbackArgs, ScanResult>(args, scan);
                    args.EvtCallback(EventVT.EvtCommentPosted, ret);
                }
                else
                {
                    throw new Exception(scan.VerboseMsg);
                }
            }
            catch (Exception ex)
            {
                KeyValuePair<VTCallbackArgs, Exception> ret = new KeyValuePair<VTCallbackArgs, Exception>(args, ex);
                args.EvtCallback(EventVT.EvtErrOccured, ret);
            }

            if (!args.IsMass) args.PostTreatment();
        }

        /// <summary>
        /// Runs on bwMassScanFile. It resets Processed to one false per hash, then repeats passes
        /// over the list. Each pass dispatches every unfinished item to a free slot, waits until no
        /// slot is alive, and checks whether any item is still false. PreTreatment and
        /// PostTreatment run once here for the whole job.
        /// </summary>
        void bwMassScanFile_DoWork(object sender, DoWorkEventArgs e)
        {
            VTCallbackArgs args = ((VTCallbackArgs)e.Argument);
            args.PreTreatment();

            //Threaded
            threads = new Thread[WORKER_THREAD_COUNT];

            // Keeps Processed the same length as Hashes, since workers index it by position.
            args.Processed.Clear();

            for (int i = 0; i < args.Hashes.Count; i++)
            {
                args.Processed.Add(false);
            }

            // Remembers the pause state last seen, so the switch from paused to unpaused can be
            // detected.
            bool precPause = paused;
            bool procOk;

            do
            {
                for (int i = 0; i < args.Hashes.Count; i++) 
                {
                    ThreadObject param = new ThreadObject();
                    param.i = i;
                    param.args = args;

                    bool processed = param.args.Processed[i]; // Leave if done.

                    while (!processed)
                    {
                        // While paused, nothing is dispatched and the loop sleeps on the same
                        // item.
                        if (paused) // Check pause.
                        {
                            precPause = paused;

                            Thread.Sleep(PAUSE_MS); // Wait PAUSE_MS milliseconds. (Pause)
                        }
                        else if (precPause != paused) // If Unpaused, start again at 0.
                        {
                            precPause = paused;

                            // Setting i to 0 and breaking makes the for loop's increment continue
                            // at index 1. Index 0 and any skipped items are left to a later pass
                            // if they are still false.
                            i = 0;

                            break;
                        }
                        else // No pause...
                        {
                            // Takes the first slot that is empty or whose thread has finished.
                            // With all 30 busy it sleeps PAUSE_MS and tries again.
                            for (int j = 0; j < WORKER_THREAD_COUNT; j++) // Look for free threads.
                            {
                                if (threads[j] == null || !threads[j].IsAlive)
                                {
                                    // Every slot receives the same args through param; the thread
                                    // clones it before touching per-item fields.
                                    threads[j] = new Thread(ThreadMassJob);
                                    threads[j].Start(param);
                                    processed = true;
                                    break;
                                }
                            }
                            if (processed) // Free thread found.
                            {
                                // The ThreadObject tells the callback which index was just
                                // dispatched.
                                args.EvtCallback(EventVT.EvtMassScanNewThread, param);
                            }
                            else { Thread.Sleep(PAUSE_MS); } // Wait PAUSE_MS milliseconds. (No free thread)
                        }
                    }
                }

                //Check threads
                bool allEnded;

                // Blocks until no thread in the array is still running.
                do
                {
                    // Polls in a tight loop without sleeping until every slot's thread has
                    // finished.
                    allEnded = true;
                    for (int j = 0; j < WORKER_THREAD_COUNT; j++)
                    {
                        if (threads[j] != null && threads[j].IsAlive)
                        {
                            allEnded = false;
                        }
                    }
                } while (!allEnded);

                //Check if all processed
                procOk = true;

                // Items left false, because a pause was active when they finished, make the outer
                // loop run another pass that dispatches only those.
                for (int i = 0; i < args.Hashes.Count; i++) // All scans done ? If not we'll start again at 0.
                {
                    if (!args.Processed[i])
                    {
                        procOk = false;
                    }
                }
            } while (!procOk);

            args.PostTreatment();
        }
        /// <summary>
        /// Clones param so the per-item Hash, path and massIndex set here belong to this thread's
        /// copy, while the Processed write uses this thread's own index.
        /// </summary>
        private void ThreadMassJob(object parameters)
        {
            ThreadObject param = (ThreadObject) ((ThreadObject)parameters).Clone();


            SharpUtils.FileUtils.DisableRedirectionNoRevert();

            param.args.Hash = param.args.Hashes[param.i];
            param.args.path = param.args.Paths[param.i];
            param.args.massIndex = param.i;
            // Marked done from the start, so an item aborted by stopWorkerThreads is not
            // dispatched again.
            param.args.Processed[param.i] = true;

            DoWorkEventArgs ee = new DoWorkEventArgs(param.args);

            // Calls the handler directly on this thread; IsMass keeps it from running the job-wide
            // PreTreatment and PostTreatment.
            this.bwScanFile_DoWork(this, ee);

            // An item that finishes during a pause is marked undone and is rescanned in the next
            // pass.
            param.args.Processed[param.i] = !paused;
        }
        /// <summary>
        /// Same dispatch, pause and retry scheme as the bulk scan, but using ThreadMassComJob and
        /// EvtMassComNewThread, and needing no Paths.
        /// </summary>
        void bwMassComFile_DoWork(object sender, DoWorkEventArgs e)
        {
            VTCallbackArgs args = ((VTCallbackArgs)e.Argument);
            args.PreTreatment();

            //Threaded
            threads = new Thread[WORKER_THREAD_COUNT];

            args.Processed.Clear();

            for (int i = 0; i < args.Hashes.Count; i++)
            {
                args.Processed.Add(false);
            }

            bool precPause = paused;
            bool procOk;

            do
            {
                for (int i = 0; i < args.Hashes.Count; i++)
                {
                    ThreadObject param = new ThreadObject();
                    param.i = i;
                    param.args = args;

                    bool processed = param.args.Processed[i]; // Leave if done.

                    while (!processed)
                    {
                        if (paused) // Check pause.
                        {
                            precPause = paused;

                            Thread.Sleep(PAUSE_MS); // Wait PAUSE_MS milliseconds. (Pause)
                        }
                        else if (precPause != paused) // If Unpaused, start again at 0.
                        {
                            precPause = paused;
                            
                            // As in the bulk scan, the for loop's increment resumes at index 1
                            // after this reset.
                            i = 0;
                            
                            break;
                        }
                        else // No pause...
                        {
                            for (int j = 0; j < WORKER_THREAD_COUNT; j++) // Look for free threads.
                            {
                                if (threads[j] == null || !threads[j].IsAlive)
                                {
                                    threads[j] = new Thread(ThreadMassComJob);
                                    threads[j].Start(param);
                                    processed = true;
                                    break;
                                }
                            }
                            if (processed) // Free thread found.
                            {
                                args.EvtCallback(EventVT.EvtMassComNewThread, param);
                            }
                            else { Thread.Sleep(PAUSE_MS); } // Wait PAUSE_MS milliseconds. (No free thread)
                        }
                    }
                }

                //Check threads
                bool allEnded;

                do
                {
                    allEnded = true;
                    for (int j = 0; j < WORKER_THREAD_COUNT; j++)
                    {
                        if (threads[j] != null && threads[j].IsAlive)
                        {
                            allEnded = false;
                        }
                    }
                } while (!allEnded);

                //Check if all processed
                procOk = true;

                for (int i = 0; i < args.Hashes.Count; i++) // All scans done ? If not we'll start again at 0.
                {
                    if (!args.Processed[i])
                    {
                        procOk = false;
                    }
                }
            } while (!procOk);
            
            args.PostTreatment();
        }
        /// <summary>
        /// Sets only Hash from Hashes, not path, because posting a comment needs no file.
        /// </summary>
        private void ThreadMassComJob(object parameters)
        {
            ThreadObject param = (ThreadObject)((ThreadObject)parameters).Clone();

            SharpUtils.FileUtils.DisableRedirectionNoRevert();

            param.args.Hash = param.args.Hashes[param.i];
            param.args.massIndex = param.i;
            param.args.Processed[param.i] = true;

            DoWorkEventArgs ee = new DoWorkEventArgs(param.args);

            // IsMass is true here, so the comment handler skips PreTreatment and PostTreatment.
            bwPostComment_DoWork(this, ee);

            // As in the bulk scan, a comment finished during a pause is marked undone and is
            // posted again in a later pass.
            param.args.Processed[param.i] = !paused;
        }
    }
}
