/*
 * Exception that carries only a message, passed unchanged to the TORTAVIAException base
 * constructor.
 */
using System.Windows.Forms;


using TORTAVIA.NetView.Controls;
using TORTAVIA.NetView.Module;


namespace TORTAVIA.NetView.AddIn
{
    class ChangePassWordException : TORTAVIAException
    {
        public ChangePassWordException(string message)
            : base(message)
        {

        }
    }
}
