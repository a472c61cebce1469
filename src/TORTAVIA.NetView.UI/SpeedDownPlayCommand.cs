/*
 * Sets the owning IFilePlayBack player's speed to PlayFileSpeed.Speed4; owners of other types are
 * ignored.
 */
using System;
using ICSharpCode.Core;

namespace TORTAVIA.NetView.UI
{
    class SpeedDownPlayCommand : AbstractMenuCommand
    {
        public override void Run()
        {
            if (Owner is IFilePlayBack)
            {
                IFilePlayBack filePlay = Owner as IFilePlayBack;

                PlayFileSpeed speed = filePlay.Speed;
                int speedCounter = Enum.GetValues(typeof(PlayFileSpeed)).Length;
                filePlay.Speed = PlayFileSpeed.Speed4;
            }
        }
    }

 
}
