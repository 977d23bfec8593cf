using System;
using System.Collections.Generic;

namespace VTUploader
{
    /// <summary>
    /// What one VTWrap job carries to every callback.
    /// </summary>
    class VTCallbackArgs : ICloneable
    {
        public enum CallbackType
        {
            ScanFile,
            ScanURL,
            SendCom
        }

        public string path;
        public int PID;
        public string URL;
        public string Hash;
        public string Comment;

        /* Mass jobs */
        public List<string> Hashes;
        public List<string> Paths;
        public List<bool> Processed;
        public int massIndex;

        public bool IsMass;
        public bool IsProcess;
        public CallbackType type;

        public Action PreTreatment;
        public Action PostTreatment;
        public Func<VTWrap.EventVT, object, bool> EvtCallback;

        /// <summary>
        /// Shallow copy: the lists, Processed included, stay shared with the original.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }
    }
}
