/*
 * Keeps one process-wide selection history of controls on two static stacks, where the top of the
 * undo stack is the current control. For example, after AddNewControl(A) and AddNewControl(B), the
 * undo stack holds A and B. UnDo moves B to the redo stack and selects A, and ReDo then pops B,
 * selects it and pushes it back onto the undo stack.
 */
using System;
using System.Collections;

using System.Windows.Forms;

namespace TORTAVIA.NetView.UI
{
    static class ReDoUnDoManager
    {
        static System.Collections.Generic.Stack<Control> redoControls = new System.Collections.Generic.Stack<Control>();
        static System.Collections.Generic.Stack<Control> undoControls = new System.Collections.Generic.Stack<Control>();

        public static void AddNewControl(Control c)
        {
            // Recording a new control discards the redo history, so after a new selection, redone
            // steps can no longer be reached.
            redoControls.Clear();
            undoControls.Push(c);
        }

        public static void ReDo()
        {
            try
            {
                if (redoControls.Count > 0)
                {
                    Control c = redoControls.Pop();
                    // A null entry is dropped instead of being moved back to the undo stack.
                    if (null != c)
                    {
                        c.Select();
                        undoControls.Push(c);
                    }
                }
            }
            catch (InvalidOperationException)
            {
                //当前redoControl为空
            }
        }

        public static void UnDo()
        {
            try
            {
                if (undoControls.Count > 0)
                {
                    // Moves the popped control to the redo stack, so it can be
                    // redone, and selects the previous one.
                    Control c = undoControls.Pop();
                    if (null != c)
                    {
                        redoControls.Push(c);
                    }
                    // When only one control was recorded, UnDo empties the stack and nothing is
                    // selected.
                    if (undoControls.Count > 0 && null != undoControls.Peek())
                    {
                        undoControls.Peek().Select();
                    }
                }
            }
            catch (InvalidOperationException)
            {
                //当前底层的控制被删除了
            }
        }

        public static void Clear()
        {
            redoControls.Clear();
            undoControls.Clear();            
        }

        public static int RedoStepCount
        {
            get { return redoControls.Count; }
        }

        public static int UndoStepCount
        {
            get { return undoControls.Count; }
        }
    }
}
