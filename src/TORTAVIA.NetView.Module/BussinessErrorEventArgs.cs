/*
 * Event data carrying only an error message, as a public field.
 */
using System;

namespace TORTAVIA.NetView.Module
{
    public class BussinessErrorEventArgs : EventArgs
    {
        public string ErrorMessage;
    }
}
