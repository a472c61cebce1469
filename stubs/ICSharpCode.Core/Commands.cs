// Stand-in for the command types of ICSharpCode.Core (SharpDevelop's add-in core), written from the callers in
// this repository.
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace ICSharpCode.Core
{
    public interface ICommand
    {
        object Owner { get; set; }
        void Run();
        event EventHandler OwnerChanged;
    }

    public interface ICheckableMenuCommand : ICommand
    {
        bool IsChecked { get; set; }
    }

    public abstract class AbstractCommand : ICommand
    {
        object owner;

        public virtual object Owner
        {
            get { return owner; }
            set
            {
                owner = value;
                OnOwnerChanged(EventArgs.Empty);
            }
        }

        public abstract void Run();

        protected virtual void OnOwnerChanged(EventArgs e)
        {
            if (OwnerChanged != null) OwnerChanged(this, e);
        }

        public event EventHandler OwnerChanged;
    }

    public abstract class AbstractMenuCommand : AbstractCommand
    {
        /// <summary>Runs the command with parameters; without an override it runs the plain command.</summary>
        public virtual void Run(IList<object> param)
        {
            Run();
        }
    }

    public abstract class AbstractCheckableMenuCommand : AbstractMenuCommand, ICheckableMenuCommand
    {
        bool isChecked;

        public virtual bool IsChecked
        {
            get { return isChecked; }
            set { isChecked = value; }
        }

        public override void Run()
        {
            IsChecked = !IsChecked;
        }
    }

    public interface ISubmenuBuilder
    {
        ToolStripItem[] BuildSubmenu(Codon codon, object owner);
    }

    public interface IStatusUpdate
    {
        void UpdateStatus();
    }
}
