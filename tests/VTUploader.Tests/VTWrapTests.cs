/*
 * Drives VTWrap's asynchronous jobs against an in-process stub Server that listens on a free
 * loopback port. The stub VirusTotal client reads VT_API_URL on every request, so once it is set
 * to the server's address the calls go there. Each test passes the Pre, Post and Callback of a Job
 * recorder, then Wait blocks until Post has run and returns the event kinds in the order they
 * arrived. The server reports an uploaded item as queued once and as finished after that, so
 * scanning the same content again moves through EvtFileNew, then EvtCheckStillScanning, then
 * EvtFileFound. Tests use distinct API keys so the per-key request counts stay apart.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using VirusTotalNET;
using VirusTotalNET.Objects;
using VirusTotalServer;
using Xunit;

namespace VTUploader.Tests
{
    /// <summary>
    /// VTWrap's jobs, called as the window calls them, against the stand-in server. Each test
    /// uses an API key of its own, so the per-key rate limit of one test does not reach another.
    /// </summary>
    public class VTWrapTests
    {
        /// <summary>
        /// Well above the server's default of 4, so that one test's calls under one key stay inside
        /// a minute's allowance; the error test also uses it to use up a key on purpose.
        /// </summary>
        const int PER_MINUTE = 30;
        const string EICAR = @"X5O!P%@AP[4\PZX54(P^)7CC)7}$EICAR-STANDARD-ANTIVIRUS-TEST-FILE!$H+H*";

        static readonly Server server = StartServer();

        static Server StartServer()
        {
            Server s = new Server(0, PER_MINUTE);
            s.Start();
            Environment.SetEnvironmentVariable("VT_API_URL", s.Url);
            return s;
        }

        /// <summary>
        /// One job's callbacks, recorded. FileNew is answered with Upload.
        /// </summary>
        class Job
        {
            public List<KeyValuePair<VTWrap.EventVT, object>> Events = new List<KeyValuePair<VTWrap.EventVT, object>>();
            /// <summary>
            /// Set by Post, which the job runs last; Wait blocks on it.
            /// </summary>
            public ManualResetEvent Done = new ManualResetEvent(false);
            /// <summary>
            /// Incremented with Interlocked because Pre may run on a worker thread. Wait requires
            /// exactly one call per job, mass jobs included.
            /// </summary>
            public int Started;
            /// <summary>
            /// Callback returns this value for every event, so setting it to false also answers
            /// false to any other event that asks.
            /// </summary>
            public bool Upload = true;

            public void Pre() { Interlocked.Increment(ref Started); }
            public void Post() { Done.Set(); }
            public bool Callback(VTWrap.EventVT evt, object data)
            {
                // Mass jobs can call back from several threads at once, so the list is locked here
                // and in Wait and Payload.
                lock (Events) Events.Add(new KeyValuePair<VTWrap.EventVT, object>(evt, data));
                return Upload;
            }
            public VTWrap.EventVT[] Wait()
            {
                // Thirty seconds bounds a job that hangs; Started is checked only after Done, so
                // Pre has had its chance to run.
                Assert.True(Done.WaitOne(30000), "PostTreatment never ran");
                Assert.Equal(1, Started);
                lock (Events) return Events.Select(e => e.Key).ToArray();
            }
            public T Payload<T>(VTWrap.EventVT evt)
            {
                // First throws if the event never came, and the cast throws if its payload has
                // another type, so either case fails the test.
                lock (Events) return (T)Events.First(e => e.Key == evt).Value;
            }
        }

        /// <summary>
        /// A shared BackgroundWorker stays busy a moment after PostTreatment, as a button does
        /// until its job has returned: start again then.
        /// </summary>
        static void Start(Action start)
        {
            // Tries 0 to 99 swallow the exception and sleep 10 ms each, about one second in all;
            // on try 100 the filter is false and the exception reaches the test.
            for (int tries = 0; ; tries++)
            {
                try { start(); return; }
                catch (InvalidOperationException) when (tries < 100) { Thread.Sleep(10); }
            }
        }

        static string TempFile(string content)
        {
            // The shared server keys files by the SHA-256 of their content, so tests write
            // distinct content to keep each file's queued or finished state to themselves.
            string path = Path.GetTempFileName();
            File.WriteAllText(path, content);
            return path;
        }

        static Job ScanFile(VTWrap vt, string path, bool upload = true)
        {
            Job job = new Job { Upload = upload };
            Start(() => vt.ScanFileAsync(path, job.Pre, job.Post, job.Callback));
            job.Wait();
            return job;
        }

        [Fact]
        public void ScanFile_UploadsUnknownThenReportsStillScanningThenFound()
        {
            VTWrap vt = new VTWrap { vt_apikey = "scan-file" };
            string path = TempFile("infected " + EICAR);

            Job job = ScanFile(vt, path);
            // First run: the hash is unknown, the callback agrees to upload, and the server queues
            // the file.
            Assert.Equal(new[] { VTWrap.EventVT.EvtCheckHash, VTWrap.EventVT.EvtFileNew, VTWrap.EventVT.EvtScanInProgress }, job.Wait());
            KeyValuePair<VTCallbackArgs, ScanResult> queued = job.Payload<KeyValuePair<VTCallbackArgs, ScanResult>>(VTWrap.EventVT.EvtScanInProgress);
            Assert.Equal(Utils.getFileSHA256Hash(path), queued.Key.Hash);
            Assert.StartsWith("http://127.0.0.1:" + server.Port + "/", queued.Value.Permalink);

            // Second run: this is the first report since the upload, so the server answers -2 and
            // marks the item finished.
            Assert.Equal(new[] { VTWrap.EventVT.EvtCheckHash, VTWrap.EventVT.EvtCheckStillScanning }, ScanFile(vt, path).Wait());

            // Third run: the file is finished, and the EICAR string in it gives 1 positive out of
            // 1.
            Job found = ScanFile(vt, path);
            Assert.Equal(new[] { VTWrap.EventVT.EvtCheckHash, VTWrap.EventVT.EvtFileFound }, found.Wait());
            Report report = found.Payload<KeyValuePair<VTCallbackArgs, Report>>(VTWrap.EventVT.EvtFileFound).Value;
            Assert.Equal(1, report.Positives);
            Assert.Equal(1, report.Total);
            Assert.Equal(queued.Value.Permalink, report.Permalink);

            // With no file at the path, the path itself is looked up as a hash.
            Assert.Equal(new[] { VTWrap.EventVT.EvtCheckHash, VTWrap.EventVT.EvtFileFound }, ScanFile(vt, queued.Key.Hash).Wait());
        }

        [Fact]
        public void ScanFile_UnknownFileStaysUnknownWhenTheCallbackDeclinesTheUpload()
        {
            VTWrap vt = new VTWrap { vt_apikey = "declined" };
            string path = TempFile("declined");

            // A declined upload leaves the server without any entry, so the second run finds the
            // file unknown again rather than still scanning.
            Assert.Equal(new[] { VTWrap.EventVT.EvtCheckHash, VTWrap.EventVT.EvtFileNew }, ScanFile(vt, path, false).Wait());
            Assert.Equal(new[] { VTWrap.EventVT.EvtCheckHash, VTWrap.EventVT.EvtFileNew }, ScanFile(vt, path, false).Wait());
        }

        [Fact]
        public void ScanProcess_CarriesThePIDToTheCallback()
        {
            VTWrap vt = new VTWrap { vt_apikey = "process" };
            Job job = new Job { Upload = false };

            // A new VTWrap has no busy worker yet, so the call is made directly instead of through
            // Start.
            vt.ScanProcessAsync(TempFile("process"), 4242, job.Pre, job.Post, job.Callback);

            Assert.Equal(new[] { VTWrap.EventVT.EvtCheckHash, VTWrap.EventVT.EvtFileNew }, job.Wait());
            // The EvtCheckHash payload is the bare args object, not a pair.
            VTCallbackArgs args = job.Payload<VTCallbackArgs>(VTWrap.EventVT.EvtCheckHash);
            Assert.Equal(4242, args.PID);
            Assert.True(args.IsProcess);
        }

        [Fact]
        public void ScanURL_QueuesUnknownThenReportsIt()
        {
            VTWrap vt = new VTWrap { vt_apikey = "url" };
            Func<Job> scan = () =>
            {
                Job job = new Job();
                Start(() => vt.ScanURLAsync("http://eicar.example/", job.Pre, job.Post, job.Callback));
                job.Wait();
                return job;
            };

            Job queued = scan();
            Assert.Equal(new[] { VTWrap.EventVT.EvtCheckURL, VTWrap.EventVT.EvtFileNew, VTWrap.EventVT.EvtScanInProgress }, queued.Wait());
            // The URL scan's payload is the stub client's one-element list.
            Assert.Equal(1, queued.Payload<List<ScanResult>>(VTWrap.EventVT.EvtScanInProgress)[0].ResponseCode);
            Assert.Equal(new[] { VTWrap.EventVT.EvtCheckURL, VTWrap.EventVT.EvtCheckStillScanning }, scan().Wait());

            Job found = scan();
            Assert.Equal(new[] { VTWrap.EventVT.EvtCheckURL, VTWrap.EventVT.EvtURLFound }, found.Wait());
            KeyValuePair<VTCallbackArgs, Report> report = found.Payload<KeyValuePair<VTCallbackArgs, Report>>(VTWrap.EventVT.EvtURLFound);
            Assert.Equal("http://eicar.example/", report.Key.URL);
            Assert.Equal(1, report.Value.Positives);
        }

        [Fact]
        public void PostComment_PostsOnAKnownFile()
        {
            VTWrap vt = new VTWrap { vt_apikey = "comment" };
            string path = TempFile("commented");
            // The upload makes the hash known to the server; without it, comments/put answers with
            // response code 0.
            ScanFile(vt, path);
            Job job = new Job();

            vt.PostCommentAsync(Utils.getFileSHA256Hash(path), "looks clean", job.Pre, job.Post, job.Callback);

            Assert.Equal(new[] { VTWrap.EventVT.EvtCommentPosted }, job.Wait());
            Assert.Equal("looks clean", job.Payload<KeyValuePair<VTCallbackArgs, ScanResult>>(VTWrap.EventVT.EvtCommentPosted).Key.Comment);
        }

        static Job Mass(VTWrap vt, List<string> hashes, List<string> paths, string comment = null)
        {
            Job job = new Job();
            if (comment == null)
                Start(() => vt.ScanMassFileAsync(hashes, paths, job.Pre, job.Post, job.Callback));
            else
                Start(() => vt.ComMassFileAsync(hashes, comment, job.Pre, job.Post, job.Callback));
            job.Wait();
            return job;
        }

        static int Count(Job job, VTWrap.EventVT evt)
        {
            // Wait can be called again, because Done stays set; it then returns at once with the
            // full list.
            return job.Wait().Count(e => e == evt);
        }

        [Fact]
        public void ScanMassFile_ScansEveryFileAndMarksEachProcessed()
        {
            VTWrap vt = new VTWrap { vt_apikey = "mass-scan" };
            List<string> paths = new List<string> { TempFile("one"), TempFile("two " + EICAR), TempFile("three") };
            List<string> hashes = paths.Select(Utils.getFileSHA256Hash).ToList();

            // The first pass uploads all three files, so each one is queued.
            Assert.Equal(3, Count(Mass(vt, hashes, paths), VTWrap.EventVT.EvtScanInProgress));
            Assert.Equal(3, Count(Mass(vt, hashes, paths), VTWrap.EventVT.EvtCheckStillScanning));

            Job job = Mass(vt, hashes, paths);
            // One worker thread is dispatched per file, so three in all.
            Assert.Equal(3, Count(job, VTWrap.EventVT.EvtMassScanNewThread));
            List<KeyValuePair<VTCallbackArgs, Report>> found;
            lock (job.Events)
                found = job.Events.Where(e => e.Key == VTWrap.EventVT.EvtFileFound)
                    .Select(e => (KeyValuePair<VTCallbackArgs, Report>)e.Value).OrderBy(f => f.Key.massIndex).ToList();
            // The threads can finish in any order, so the results are sorted by massIndex before
            // being compared.
            Assert.Equal(new[] { 0, 1, 2 }, found.Select(f => f.Key.massIndex));
            Assert.Equal(paths, found.Select(f => f.Key.path));
            // Only the second file holds EICAR, so it alone has 1 positive.
            Assert.Equal(new[] { 0, 1, 0 }, found.Select(f => f.Value.Positives));
            Assert.Equal(new[] { true, true, true }, found[0].Key.Processed);

            // Each thread works on a copy of the job's args: what was dispatched keeps them.
            List<ThreadObject> dispatched;
            lock (job.Events)
                dispatched = job.Events.Where(e => e.Key == VTWrap.EventVT.EvtMassScanNewThread).Select(e => (ThreadObject)e.Value).ToList();
            // Every dispatched thread object shares a single args instance, and the args reported
            // with each result is a different object.
            Assert.Single(dispatched.Select(t => t.args).Distinct());
            Assert.NotSame(dispatched[0].args, found[0].Key);
        }

        [Fact]
        public void ComMassFile_PostsOnEveryHash()
        {
            VTWrap vt = new VTWrap { vt_apikey = "mass-comment" };
            List<string> paths = new List<string> { TempFile("first"), TempFile("second") };
            List<string> hashes = paths.Select(Utils.getFileSHA256Hash).ToList();
            // Scanning first makes both hashes known, so comments on them are accepted.
            Mass(vt, hashes, paths);

            // Paths are null here, because comments go only by hash.
            Job job = Mass(vt, hashes, null, "seen twice");

            Assert.Equal(2, Count(job, VTWrap.EventVT.EvtMassComNewThread));
            List<VTCallbackArgs> posted;
            lock (job.Events)
                posted = job.Events.Where(e => e.Key == VTWrap.EventVT.EvtCommentPosted)
                    .Select(e => ((KeyValuePair<VTCallbackArgs, ScanResult>)e.Value).Key).ToList();
            // Both sides are sorted because the order in which the threads finish varies.
            Assert.Equal(hashes.OrderBy(h => h), posted.Select(a => a.Hash).OrderBy(h => h));
            Assert.Equal(new[] { true, true }, posted[0].Processed);
        }

        [Fact]
        public void StopWorkerThreads_AbortsTheRunningMassScanForGood()
        {
            VTWrap vt = new VTWrap { vt_apikey = "stop" };
            // A large sparse file, with no hash given, keeps its thread hashing until it is stopped.
            string big = Path.GetTempFileName();
            // 1L << 30 is 1,073,741,824 bytes; the test relies on the hashing still running when
            // the stop comes 500 ms later.
            using (FileStream fs = File.OpenWrite(big)) fs.SetLength(1L << 30);
            Job job = new Job();

            vt.ScanMassFileAsync(new List<string> { "" }, new List<string> { big }, job.Pre, job.Post, job.Callback);
            Thread.Sleep(500);
            vt.stopWorkerThreads();

            // No event may follow the error, and the finally block deletes the large file even
            // when the assertion fails.
            try { Assert.Equal(new[] { VTWrap.EventVT.EvtMassScanNewThread, VTWrap.EventVT.EvtErrOccured }, job.Wait()); }
            finally { File.Delete(big); }
        }

        [Fact]
        public void TriggerPause_PausesAndReportsTheMinutesLeft()
        {
            VTWrap vt = new VTWrap();
            double minutes = -1;
            ManualResetEvent told = new ManualResetEvent(false);

            // Right after the pause starts, the callback is expected to report just under 2
            // minutes left; stopPauseThread ends the pause thread even when an assertion fails.
            vt.triggerPause(left => { minutes = left; told.Set(); return true; });
            try
            {
                Assert.True(told.WaitOne(5000));
                Assert.True(vt.paused);
                Assert.InRange(minutes, 1.9, 2.0);
            }
            finally { vt.stopPauseThread(); }
        }

        static Exception Error(Job job)
        {
            Assert.Contains(VTWrap.EventVT.EvtErrOccured, job.Wait());
            // The error's payload pairs the args with the exception raised.
            return job.Payload<KeyValuePair<VTCallbackArgs, Exception>>(VTWrap.EventVT.EvtErrOccured).Value;
        }

        [Fact]
        public void Errors_RaiseEvtErrOccuredAndStillRunPostTreatment()
        {
            // A comment on a hash the service does not know.
            VTWrap vt = new VTWrap { vt_apikey = "unknown-comment" };
            Job job = new Job();
            // The server has never seen this resource, so comments/put answers with response code
            // 0 and the message checked below.
            vt.PostCommentAsync(new string('0', 64), "nothing here", job.Pre, job.Post, job.Callback);
            Assert.Equal("Could not find resource", Error(job).Message);

            // A file that can't be read, held open with no sharing.
            string locked = TempFile("locked");
            // FileShare.None makes VTWrap's own read fail with IOException for as long as this
            // stream is open.
            using (new FileStream(locked, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
                Assert.IsType<IOException>(Error(ScanFile(vt, locked)));

            // A key past its requests per minute.
            VirusTotal client = new VirusTotal("rate-limited");
            // These PER_MINUTE reports use up the key's allowance, so the next request within 60
            // seconds gets HTTP 204, and the stub client's exception message carries "204".
            for (int i = 0; i < PER_MINUTE; i++)
                client.GetFileReport("any");
            vt.vt_apikey = "rate-limited";
            Assert.Contains("204", Error(ScanFile(vt, TempFile("late"))).Message);

            // No API key.
            vt.vt_apikey = "";
            job = new Job();
            vt.ScanURLAsync("http://example.com/", job.Pre, job.Post, job.Callback);
            Assert.Contains("403", Error(job).Message);
        }
    }
}
