/*
 * Declares three logging severity levels, backed by int values 0, 1 and 2.
 */
using System.Windows.Forms;

namespace ImageMapControl
{
    public enum LogLever : int { Debug, Info, Error }
}
