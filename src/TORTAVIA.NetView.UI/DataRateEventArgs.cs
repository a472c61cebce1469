/*
 * Event data holding one double rate, fixed at construction; IconManager receives it through the
 * owner's ReceivingDataRate event.
 */
using System;

namespace TORTAVIA.NetView.UI
{
    public class DataRateEventArgs : EventArgs
    {
        private double dataRate;

        public double DataRate
        {
            get
            {
                return this.dataRate;
            }
        }

        public DataRateEventArgs(double DataRate)
        {
            this.dataRate = DataRate;

        }
    }
}
