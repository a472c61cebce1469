/*
 * Switches a ViewPlay between mouse modes. Each AbstractMouseFunction turns one mode on in Start
 * and off in Stop by setting a property on its owner. MouseFunctionManager stores one function per
 * MouseFunction key and gives each added function its own Owner. Setting State stops the function
 * under the old key, then starts the one under the new key. The manager's Owner must be set before
 * functions are added.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace TORTAVIA.NetView.UI
{
    public abstract class AbstractMouseFunction
    {
        private ViewPlay m_Owner;
        /// <summary>
        /// Only code in this assembly can set the owner. The magnify and mouse-control functions
        /// dereference it in Start and Stop, so it must be set before they run.
        /// </summary>
        public ViewPlay Owner
        {
            get { return m_Owner; }
            internal set { m_Owner = value; }
        }

        public abstract void Start();

        public abstract void Stop();


    }
    /// <summary>
    /// Start and Stop do nothing, so choosing this function's key through the manager only stops
    /// the previous function.
    /// </summary>
    public class NormalMouseFunction : AbstractMouseFunction
    {
        /// <summary>
        /// The parameterless constructors in this file leave Owner null until
        /// MouseFunctionManager.Add assigns it.
        /// </summary>
        public NormalMouseFunction()
        { 
        
        }
        public NormalMouseFunction(ViewPlay Owner)
        {
            this.Owner = Owner;
        }
        public override void Start()
        {

        }

        public override void Stop()
        {

        }
    }
    public class MagnifyMouseFunction : AbstractMouseFunction
    {
        public MagnifyMouseFunction()
        {
        }
        public MagnifyMouseFunction(ViewPlay Owner)
        {
            this.Owner = Owner;
        }
        public override void Start()
        {
            Owner.PartMagnifyState = VideoMagnify.Start;
        }

        public override void Stop()
        {
            Owner.PartMagnifyState = VideoMagnify.Stop;
        }

        /// <summary>
        /// Sets Reback rather than Start or Stop. The manager's State setter never calls it, so
        /// callers must invoke it directly.
        /// </summary>
        public void ReStoreVideo()
        {
            Owner.PartMagnifyState = VideoMagnify.Reback;
        }
    }
    public class MouseControlFunction : AbstractMouseFunction
    {
        public MouseControlFunction()
        {
        }
        public MouseControlFunction(ViewPlay Owner)
        {
            this.Owner = Owner;
        }
        public override void Start()
        {
            Owner.EnableControlFromScreen = true; 
        }

        public override void Stop()
        {
            Owner.EnableControlFromScreen = false;
        }
    }

    public class MouseFunctionManager : IDictionary<MouseFunction,AbstractMouseFunction>
    {
        IDictionary<MouseFunction, AbstractMouseFunction> MouseFunctions = null;
        private ViewPlay m_Owner;

        public MouseFunctionManager()
        {
            MouseFunctions = new Dictionary<MouseFunction, AbstractMouseFunction>();
        }

        /// <summary>
        /// Read by Add at insertion time only; changing it later does not update functions already
        /// stored.
        /// </summary>
        public ViewPlay Owner
        {
            get { return m_Owner; }
            set 
            {
                if (m_Owner != value)
                {
                    m_Owner = value;
                }
            }
        }
        #region IDictionary<MouseFunction,AbstractMouseFunction> 成员

        /// <summary>
        /// The value's Owner is overwritten before insertion. On a duplicate key Dictionary.Add
        /// throws, but the passed function already points at this manager's owner.
        /// </summary>
        public void Add(MouseFunction key, AbstractMouseFunction value)
        {
            value.Owner = Owner;
            MouseFunctions.Add(key, value);
        }

        public bool ContainsKey(MouseFunction key)
        {
            return MouseFunctions.ContainsKey(key);
        }

        public ICollection<MouseFunction> Keys
        {
            get { return MouseFunctions.Keys; }
        }

        public bool Remove(MouseFunction key)
        {
            return MouseFunctions.Remove(key);
        }

        public bool TryGetValue(MouseFunction key, out AbstractMouseFunction value)
        {
            return MouseFunctions.TryGetValue(key, out value);
        }

        public ICollection<AbstractMouseFunction> Values
        {
            get { return MouseFunctions.Values; }
        }

        public AbstractMouseFunction this[MouseFunction key]
        {
            get
            {
                return MouseFunctions[key];
            }
            // Unlike Add, this setter leaves the value's Owner untouched, so a function stored
            // this way keeps whatever owner it already had.
            set
            {
                MouseFunctions[key] = value;
            }
        }

        #endregion

        #region ICollection<KeyValuePair<MouseFunction,AbstractMouseFunction>> 成员

        public void Add(KeyValuePair<MouseFunction, AbstractMouseFunction> item)
        {
            item.Value.Owner = Owner;
            MouseFunctions.Add(item);
        }

        public void Clear()
        {
            MouseFunctions.Clear();
        }

        public bool Contains(KeyValuePair<MouseFunction, AbstractMouseFunction> item)
        {
            return MouseFunctions.Contains(item);
        }

        public void CopyTo(KeyValuePair<MouseFunction, AbstractMouseFunction>[] array, int arrayIndex)
        {
            MouseFunctions.CopyTo(array, arrayIndex);
        }

        public int Count
        {
            get { return MouseFunctions.Count; }
        }

        public bool IsReadOnly
        {
            get { return MouseFunctions.IsReadOnly; }
        }

        public bool Remove(KeyValuePair<MouseFunction, AbstractMouseFunction> item)
        {
            return MouseFunctions.Remove(item);
        }

        #endregion

        #region IEnumerable<KeyValuePair<MouseFunction,AbstractMouseFunction>> 成员

        public IEnumerator<KeyValuePair<MouseFunction, AbstractMouseFunction>> GetEnumerator()
        {
            return MouseFunctions.GetEnumerator();
        }

        #endregion

        #region IEnumerable 成员

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return MouseFunctions.GetEnumerator();
        }
        #endregion

        /// <summary>
        /// Starts at the default MouseFunction value, and no function is started until State is
        /// first assigned.
        /// </summary>
        private MouseFunction m_State;

        public MouseFunction State
        {
            get 
            { 
                return m_State; 
            }
            // Example: moving from the key holding a MagnifyMouseFunction to the one holding a
            // MouseControlFunction sets PartMagnifyState to Stop, then EnableControlFromScreen to
            // true. Assigning the current key again stops and restarts the same function. A key
            // with no entry skips its half.
            set 
            {
                //改变之前.使得当前状态停止
                foreach (KeyValuePair<MouseFunction, AbstractMouseFunction> p in MouseFunctions)
                {
                    // Linear scan that breaks at the first match; since dictionary keys are
                    // unique, at most one function is stopped.
                    if (p.Key == this.m_State)
                    {
                        p.Value.Stop();
                        break;
                    }
                }
                //改变状态
                this.m_State = value;
                //改变状态之后.设置当前状态所对应的函数状态
                foreach (KeyValuePair<MouseFunction, AbstractMouseFunction> p in MouseFunctions)
                {
                    if (p.Key == m_State)
                    {
                        p.Value.Start();
                        break;
                    }
                }
            }
        }
    }
}
