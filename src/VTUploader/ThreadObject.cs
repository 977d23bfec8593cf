using System;

namespace VTUploader
{
    class ThreadObject: ICloneable
    {
        public int i;
        public VTCallbackArgs args;

        public object Clone()
        {
            // This object and the returned copy both end up holding the new cloned args.
            args = (VTCallbackArgs)this.args.Clone();
            return this.MemberwiseClone();
        }
    }
}
