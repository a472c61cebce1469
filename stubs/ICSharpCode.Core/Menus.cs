// Stand-in for the menu and toolbar services of ICSharpCode.Core (SharpDevelop's add-in core), written from the
// callers in this repository. MenuItem and ToolbarItem codons become real ToolStrip items:
//   type="Menu" (children below it), "Item" or "Command" (default), "CheckBox", "CheckBoxEr", "DropDownButton", "Separator",
//   "Builder" (an ISubmenuBuilder expanded in place each time its menu opens); label, icon, shortcut, tooltip, class.
// A command's Owner is the owner object passed to the menu or toolbar; for check boxes and drop-down buttons it is
// the item itself, whose Caller is that owner. Conditions are evaluated with the owner on every UpdateStatus.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

namespace ICSharpCode.Core
{
    static class CodonItem
    {
        public static string Label(string label)
        {
            // Only a label that consists wholly of one ${res:...} tag is looked up in this stub,
            // and any other text is shown unchanged, unlike SharpDevelop, whose menu items pass
            // labels through StringParser, which also replaces such tags inside longer text.
            if (label.StartsWith("${res:") && label.EndsWith("}"))
                return ResourceService.GetString(label.Substring(6, label.Length - 7));
            return label;
        }

        public static void Init(ToolStripItem item, Codon codon)
        {
            item.Text = Label(codon.Properties["label"]);
            item.Name = codon.Id;
            if (codon.Properties["icon"].Length > 0)
                item.Image = ResourceService.GetBitmap(codon.Properties["icon"]);
            if (codon.Properties["tooltip"].Length > 0)
                item.ToolTipText = Label(codon.Properties["tooltip"]);
            ToolStripMenuItem menuItem = item as ToolStripMenuItem;
            if (menuItem != null && codon.Properties["shortcut"].Length > 0)
            {
                Keys keys = Keys.None;
                foreach (string k in codon.Properties["shortcut"].Split('|'))
                    keys |= (Keys)Enum.Parse(typeof(Keys), k.Trim());
                menuItem.ShortcutKeys = keys;
            }
            if (!(item is ToolStripMenuItem) && item.Text.Length > 0)
                item.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
        }

        public static ICommand CreateCommand(Codon codon, object owner)
        {
            if (codon.Properties["class"].Length == 0) return null;
            ICommand command = codon.AddIn.CreateObject(codon.Properties["class"]) as ICommand;
            if (command != null) command.Owner = owner;
            return command;
        }

        public static void UpdateConditions(ToolStripItem item, Codon codon, object caller)
        {
            ConditionFailedAction a = Condition.GetFailedAction(codon.Conditions, caller);
            item.Visible = a != ConditionFailedAction.Exclude;
            item.Enabled = a == ConditionFailedAction.Nothing;
        }

        /// <summary>A checkable command sets the state itself; otherwise the state is toggled before the command runs.</summary>
        public static void ClickCheckBox(ICommand command, bool isChecked, Action<bool> setChecked)
        {
            ICheckableMenuCommand checkable = command as ICheckableMenuCommand;
            if (checkable == null) setChecked(!isChecked);
            Run(command);
            if (checkable != null) setChecked(checkable.IsChecked);
        }

        public static void Run(ICommand command)
        {
            if (command == null) return;
            try
            {
                command.Run();
            }
            catch (Exception ex)
            {
                MessageService.ShowError(ex);
            }
        }
    }

    public class MenuItemDoozer : IDoozer
    {
        public bool HandleConditions { get { return true; } }

        public object BuildItem(object caller, Codon codon, ArrayList subItems)
        {
            switch (codon.Properties["type"])
            {
                case "Separator": return new MenuSeparator(codon, caller);
                case "CheckBox": return new MenuCheckBox(codon, caller);
                case "Menu": return new Menu(codon, caller);
                case "Builder": return new BuilderPlaceholder(codon, caller);
                default: return new MenuCommand(codon, caller);
            }
        }
    }

    public class ToolbarItemDoozer : IDoozer
    {
        public bool HandleConditions { get { return true; } }

        public object BuildItem(object caller, Codon codon, ArrayList subItems)
        {
            switch (codon.Properties["type"])
            {
                case "Separator": return new MenuSeparator(codon, caller);
                case "CheckBox": return new ToolBarCheckBox(codon, caller);
                case "CheckBoxEr": return new ToolBarCheckBoxEr(codon, caller);
                case "DropDownButton": return new ToolBarDropDownButton(codon, caller);
                case "Builder": return new BuilderPlaceholder(codon, caller);
                default: return new ToolBarCommand(codon, caller);
            }
        }
    }

    public class MenuSeparator : ToolStripSeparator, IStatusUpdate
    {
        readonly Codon codon;
        readonly object caller;

        public MenuSeparator(Codon codon, object caller)
        {
            this.codon = codon;
            this.caller = caller;
        }

        public void UpdateStatus()
        {
            CodonItem.UpdateConditions(this, codon, caller);
        }
    }

    /// <summary>Marks where an ISubmenuBuilder's items go; they are built anew each time the menu is updated.</summary>
    public class BuilderPlaceholder : ToolStripSeparator, IStatusUpdate
    {
        readonly Codon codon;
        readonly object caller;
        readonly ISubmenuBuilder builder;
        readonly List<ToolStripItem> built = new List<ToolStripItem>();

        public BuilderPlaceholder(Codon codon, object caller)
        {
            this.codon = codon;
            this.caller = caller;
            builder = codon.AddIn.CreateObject(codon.Properties["class"]) as ISubmenuBuilder;
            Available = false;
        }

        public void UpdateStatus()
        {
            ToolStrip parent = Owner;
            if (parent == null || builder == null) return;
            foreach (ToolStripItem i in built) parent.Items.Remove(i);
            built.Clear();
            if (Condition.GetFailedAction(codon.Conditions, caller) != ConditionFailedAction.Nothing) return;
            ToolStripItem[] items = builder.BuildSubmenu(codon, caller);
            if (items == null) return;
            int index = parent.Items.IndexOf(this);
            foreach (ToolStripItem i in items)
            {
                parent.Items.Insert(++index, i);
                built.Add(i);
            }
        }
    }

    public class MenuCommand : ToolStripMenuItem, IStatusUpdate
    {
        readonly Codon codon;
        readonly object caller;
        readonly ICommand command;

        public MenuCommand(Codon codon, object caller)
        {
            this.codon = codon;
            this.caller = caller;
            CodonItem.Init(this, codon);
            command = CodonItem.CreateCommand(codon, caller);
        }

        public ICommand Command { get { return command; } }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            CodonItem.Run(command);
        }

        public virtual void UpdateStatus()
        {
            CodonItem.UpdateConditions(this, codon, caller);
        }
    }

    /// <summary>A submenu whose children are the codons below it.</summary>
    public class Menu : ToolStripMenuItem, IStatusUpdate
    {
        readonly Codon codon;
        readonly object caller;

        public Menu(Codon codon, object caller)
        {
            this.codon = codon;
            this.caller = caller;
            CodonItem.Init(this, codon);
            foreach (object o in AddInTree.BuildItems(codon.Path + "/" + codon.Id, caller, false))
                if (o is ToolStripItem) DropDownItems.Add((ToolStripItem)o);
            DropDownOpening += delegate { MenuService.UpdateStatus(DropDownItems); };
        }

        public void UpdateStatus()
        {
            CodonItem.UpdateConditions(this, codon, caller);
        }
    }

    public class MenuCheckBox : ToolStripMenuItem, IStatusUpdate
    {
        readonly Codon codon;
        readonly object caller;
        readonly ICommand command;

        public MenuCheckBox(Codon codon, object caller)
        {
            this.codon = codon;
            this.caller = caller;
            CodonItem.Init(this, codon);
            command = CodonItem.CreateCommand(codon, this);
        }

        public object Caller { get { return caller; } }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            CodonItem.ClickCheckBox(command, Checked, value => Checked = value);
        }

        public void UpdateStatus()
        {
            CodonItem.UpdateConditions(this, codon, caller);
            if (Enabled && command is ICheckableMenuCommand) Checked = ((ICheckableMenuCommand)command).IsChecked;
        }
    }

    public class ToolBarCommand : ToolStripButton, IStatusUpdate
    {
        readonly Codon codon;
        readonly object caller;
        readonly ICommand command;

        public ToolBarCommand(Codon codon, object caller)
        {
            this.codon = codon;
            this.caller = caller;
            CodonItem.Init(this, codon);
            command = CodonItem.CreateCommand(codon, caller);
        }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            CodonItem.Run(command);
        }

        public void UpdateStatus()
        {
            CodonItem.UpdateConditions(this, codon, caller);
        }
    }

    public class ToolBarCheckBox : ToolStripButton, IStatusUpdate
    {
        readonly Codon codon;
        readonly object caller;
        readonly ICommand command;

        public ToolBarCheckBox(Codon codon, object caller)
        {
            this.codon = codon;
            this.caller = caller;
            CodonItem.Init(this, codon);
            command = CodonItem.CreateCommand(codon, this);
        }

        public object Caller { get { return caller; } }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            CodonItem.ClickCheckBox(command, Checked, value => Checked = value);
        }

        public void UpdateStatus()
        {
            CodonItem.UpdateConditions(this, codon, caller);
            if (command is ICheckableMenuCommand) Checked = ((ICheckableMenuCommand)command).IsChecked;
        }
    }

    /// <summary>A tool bar check box (codon type "CheckBoxEr"); FenveRix's TreeVisableCommand takes its Owner as this type.</summary>
    public class ToolBarCheckBoxEr : ToolBarCheckBox
    {
        public ToolBarCheckBoxEr(Codon codon, object caller) : base(codon, caller)
        {
        }
    }

    /// <summary>
    /// A drop-down button. Its command, with the button as Owner, fills the drop-down itself; without a
    /// command the codons below it are the drop-down items.
    /// </summary>
    public class ToolBarDropDownButton : ToolStripDropDownButton, IStatusUpdate
    {
        readonly Codon codon;
        readonly object caller;
        readonly ICommand command;

        public ToolBarDropDownButton(Codon codon, object caller)
        {
            this.codon = codon;
            this.caller = caller;
            CodonItem.Init(this, codon);
            command = CodonItem.CreateCommand(codon, this);
            if (command == null)
                foreach (object o in AddInTree.BuildItems(codon.Path + "/" + codon.Id, caller, false))
                    if (o is ToolStripItem) DropDownItems.Add((ToolStripItem)o);
            DropDownOpening += delegate { MenuService.UpdateStatus(DropDownItems); };
        }

        public object Caller { get { return caller; } }

        public void UpdateStatus()
        {
            CodonItem.UpdateConditions(this, codon, caller);
        }
    }

    public static class MenuService
    {
        public static void UpdateStatus(ToolStripItemCollection items)
        {
            ToolStripItem[] copy = new ToolStripItem[items.Count];
            items.CopyTo(copy, 0);
            foreach (ToolStripItem item in copy)
                if (item is IStatusUpdate) ((IStatusUpdate)item).UpdateStatus();
        }

        public static void AddItemsToMenu(ToolStripItemCollection collection, object owner, string path)
        {
            foreach (object o in AddInTree.BuildItems(path, owner, false))
                if (o is ToolStripItem) collection.Add((ToolStripItem)o);
        }

        /// <summary>A missing path gives an empty menu.</summary>
        public static ContextMenuStrip CreateContextMenu(object owner, string path)
        {
            ContextMenuStrip menu = new ContextMenuStrip();
            AddItemsToMenu(menu.Items, owner, path);
            menu.Opening += delegate { UpdateStatus(menu.Items); };
            return menu;
        }
    }

    public static class ToolbarService
    {
        public static ToolStrip CreateToolStrip(object owner, string path)
        {
            ToolStrip strip = new ToolStrip();
            strip.GripStyle = ToolStripGripStyle.Hidden;
            MenuService.AddItemsToMenu(strip.Items, owner, path);
            UpdateToolbar(strip);
            return strip;
        }

        /// <summary>One tool strip for each child path of the path.</summary>
        public static ToolStrip[] CreateToolbars(object owner, string path)
        {
            List<ToolStrip> strips = new List<ToolStrip>();
            foreach (string child in AddInTree.GetTreeNode(path).ChildNames)
                strips.Add(CreateToolStrip(owner, path + "/" + child));
            return strips.ToArray();
        }

        public static void UpdateToolbar(ToolStrip toolStrip)
        {
            if (toolStrip != null) MenuService.UpdateStatus(toolStrip.Items);
        }
    }
}
