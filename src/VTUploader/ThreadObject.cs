using System;

namespace VTUploader
{
    class ThreadObject: ICloneable
    {
        public int i;
        public VTCallbackArgs args;

        public object Clone()
        {
            // The returned copy holds cloned args, and this object keeps its own.
            ThreadObject copy = (ThreadObject)this.MemberwiseClone();
            copy.args = (VTCallbackArgs)this.args.Clone();
            return copy;
        }
    }
}
