/*
 * Provides a decoder limit rule with fixed values that are the same for every instance: rule ID
 * "0", param1 4 and param2 16. None of them depend on any stored state.
 */
using System;

namespace TORTAVIA.NetView.Module.Entity
{
    public class DefaultKDecoderRule : IDecoderLimitConfig
    {
        public string RuleID
        {
            get
            {
                return "0";
            }
        }

        public string ManufactureID
        {
            get
            {
                throw new Exception("The method or operation is not implemented.");
            }
        }

        public string TypeID
        {
            get
            {
                throw new Exception("The method or operation is not implemented.");
            }
        }

        public int param1
        {
            get
            {
                return 4;
            }
        }

        public int param2
        {
            get
            {
                return 16;
            }
        }
    }
}
