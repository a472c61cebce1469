/*
 * Event data carrying one double lose rate; the constructor stores it and LoseRatePercent returns
 * it unchanged, with no setter.
 */
using System;

namespace TORTAVIA.NetView.UI
{
    public class DataLoseRateArgs : EventArgs
    {
        private double loseRatePercent;

        public double LoseRatePercent
        {
            get
            {
                return this.loseRatePercent;
            }
        }

        public DataLoseRateArgs(double LoseRate)
        {
            this.loseRatePercent = LoseRate;

        }
    }
}
