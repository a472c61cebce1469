/*
 * Receives the player's event callbacks through the _INetViewPlayEvents interface and hands each
 * one on to a matching public delegate field. Each callback method checks its own field and, when
 * it is set, calls it with the arguments exactly as received; when it is null, the event is
 * dropped without error. The fields are public so that outside code can attach handlers after the
 * sink is built. The cookie field is only given a starting value here.
 */
namespace NETVIEWPLAYERADVLib
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// Provides a sink helper to register events with.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    public sealed class _INetViewPlayEvents_SinkHelper : _INetViewPlayEvents
    {
        /// <summary>
        /// Starts at zero in the constructor; no method in this class reads or changes it
        /// afterwards, so any other value comes from outside code.
        /// </summary>
        public int m_dwCookie;

        /// <summary>
        /// Each delegate field pairs with the callback method of the same stem, such as
        /// m_LButtonDownDelegate with LButtonDown. A null field turns that callback into a no-op,
        /// so handlers can be attached for some events and not others.
        /// </summary>
        public _INetViewPlayEvents_LButtonDownEventHandler m_LButtonDownDelegate;

        public _INetViewPlayEvents_LButtonUpEventHandler m_LButtonUpDelegate;

        public _INetViewPlayEvents_RButtonDownEventHandler m_RButtonDownDelegate;

        public _INetViewPlayEvents_RButtonUpEventHandler m_RButtonUpDelegate;

        public _INetViewPlayEvents_MouseMoveEventHandler m_MouseMoveDelegate;

        public _INetViewPlayEvents_LButtonDblClkEventHandler m_LButtonDblClkDelegate;

        public _INetViewPlayEvents_KeyDownEventHandler m_KeyDownDelegate;

        public _INetViewPlayEvents_KeyUpEventHandler m_KeyUpDelegate;

        public _INetViewPlayEvents_NotifyPlatStateEventHandler m_NotifyPlatStateDelegate;

        public _INetViewPlayEvents_NotifyDataRateEventHandler m_NotifyDataRateDelegate;

        public _INetViewPlayEvents_NotifyFilePercentEventHandler m_NotifyFilePercentDelegate;

        public _INetViewPlayEvents_NotifyDataLoseRateEventHandler m_NotifyDataLoseRateDelegate;

        public _INetViewPlayEvents_NotifyMessageEventHandler m_NotifyMessageDelegate;

        public _INetViewPlayEvents_NotifySelectRECTEventHandler m_NotifySelectRECTDelegate;

        public _INetViewPlayEvents_MouseWheelEventHandler m_MouseWheelDelegate;

        public _INetViewPlayEvents_NotifyParameterEventHandler m_NotifyParameterDelegate;

        public _INetViewPlayEvents_NotifySnapCompleteEventHandler m_NotifySnapCompleteDelegate;

        /// <summary>
        /// The constructor is internal, so only code in the same assembly can create a sink. The
        /// null assignments repeat the default values fields already get, which leaves every
        /// callback a no-op until a delegate is assigned.
        /// </summary>
        internal _INetViewPlayEvents_SinkHelper()
        {
            this.m_dwCookie = 0;
            this.m_LButtonDownDelegate = null;
            this.m_LButtonUpDelegate = null;
            this.m_RButtonDownDelegate = null;
            this.m_RButtonUpDelegate = null;
            this.m_MouseMoveDelegate = null;
            this.m_LButtonDblClkDelegate = null;
            this.m_KeyDownDelegate = null;
            this.m_KeyUpDelegate = null;
            this.m_NotifyPlatStateDelegate = null;
            this.m_NotifyDataRateDelegate = null;
            this.m_NotifyFilePercentDelegate = null;
            this.m_NotifyDataLoseRateDelegate = null;
            this.m_NotifyMessageDelegate = null;
            this.m_NotifySelectRECTDelegate = null;
            this.m_MouseWheelDelegate = null;
            this.m_NotifyParameterDelegate = null;
            this.m_NotifySnapCompleteDelegate = null;
        }

        /// <summary>
        /// Forwards a and b unchanged and in the same order; the sink neither checks nor converts
        /// them.
        /// </summary>
        public void LButtonDown(int a, int b)
        {
            if ((this.m_LButtonDownDelegate != null))
            {
                // If several handlers were combined into this field, invoking it calls each one in
                // turn. An exception from one handler stops the later ones and propagates out of
                // this callback to its caller.
                this.m_LButtonDownDelegate(a, b);
                return;
            }
            return;
        }

        public void LButtonUp(int a, int b)
        {
            if ((this.m_LButtonUpDelegate != null))
            {
                this.m_LButtonUpDelegate(a, b);
                return;
            }
            return;
        }

        public void RButtonDown(int a, int b)
        {
            if ((this.m_RButtonDownDelegate != null))
            {
                this.m_RButtonDownDelegate(a, b);
                return;
            }
            return;
        }

        public void RButtonUp(int a, int b)
        {
            if ((this.m_RButtonUpDelegate != null))
            {
                this.m_RButtonUpDelegate(a, b);
                return;
            }
            return;
        }

        public void MouseMove(int a, int b)
        {
            if ((this.m_MouseMoveDelegate != null))
            {
                this.m_MouseMoveDelegate(a, b);
                return;
            }
            return;
        }

        /// <summary>
        /// Takes no arguments, so only the fact that the event happened reaches the delegate.
        /// </summary>
        public void LButtonDblClk()
        {
            if ((this.m_LButtonDblClkDelegate != null))
            {
                this.m_LButtonDblClkDelegate();
                return;
            }
            return;
        }

        public void KeyDown(int a, int b)
        {
            if ((this.m_KeyDownDelegate != null))
            {
                this.m_KeyDownDelegate(a, b);
                return;
            }
            return;
        }

        public void KeyUp(int a, int b)
        {
            if ((this.m_KeyUpDelegate != null))
            {
                this.m_KeyUpDelegate(a, b);
                return;
            }
            return;
        }

        /// <summary>
        /// This and the next three callbacks each pass one int straight through; the sink places no
        /// range on the value.
        /// </summary>
        public void NotifyPlatState(int a)
        {
            if ((this.m_NotifyPlatStateDelegate != null))
            {
                this.m_NotifyPlatStateDelegate(a);
                return;
            }
            return;
        }

        public void NotifyDataRate(int a)
        {
            if ((this.m_NotifyDataRateDelegate != null))
            {
                this.m_NotifyDataRateDelegate(a);
                return;
            }
            return;
        }

        public void NotifyFilePercent(int a)
        {
            if ((this.m_NotifyFilePercentDelegate != null))
            {
                this.m_NotifyFilePercentDelegate(a);
                return;
            }
            return;
        }

        public void NotifyDataLoseRate(int a)
        {
            if ((this.m_NotifyDataLoseRateDelegate != null))
            {
                this.m_NotifyDataLoseRateDelegate(a);
                return;
            }
            return;
        }

        /// <summary>
        /// Carries no data, so handlers get no message content from this call.
        /// </summary>
        public void NotifyMessage()
        {
            if ((this.m_NotifyMessageDelegate != null))
            {
                this.m_NotifyMessageDelegate();
                return;
            }
            return;
        }

        /// <summary>
        /// Passes the four ints on in the order a, b, c, d. The sink does not build a rectangle or
        /// check the order of the corners, so any such reading belongs to the handler.
        /// </summary>
        public void NotifySelectRECT(int a, int b, int c, int d)
        {
            if ((this.m_NotifySelectRECTDelegate != null))
            {
                this.m_NotifySelectRECTDelegate(a, b, c, d);
                return;
            }
            return;
        }

        public void MouseWheel(int a, int b)
        {
            if ((this.m_MouseWheelDelegate != null))
            {
                this.m_MouseWheelDelegate(a, b);
                return;
            }
            return;
        }

        /// <summary>
        /// Passes the three ints through in the order received; their meaning is left to the
        /// handler.
        /// </summary>
        public void NotifyParameter(int a, int b, int c)
        {
            if ((this.m_NotifyParameterDelegate != null))
            {
                this.m_NotifyParameterDelegate(a, b, c);
                return;
            }
            return;
        }

        /// <summary>
        /// Hands the string over without any check, so a null or empty value reaches the delegate
        /// exactly as it arrived.
        /// </summary>
        public void NotifySnapComplete(string a)
        {
            if ((this.m_NotifySnapCompleteDelegate != null))
            {
                this.m_NotifySnapCompleteDelegate(a);
                return;
            }
            return;
        }
    }
}
