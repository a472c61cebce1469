// Stand-in for the add-in tree of ICSharpCode.Core (SharpDevelop's add-in core), written from the callers in
// this repository. It reads an .addin XML file:
//   <AddIn name="..">
//     <Runtime><Import assembly="NetView">
//       <ConditionEvaluator name=".." class=".."/>  <Doozer name=".." class=".."/>
//     </Import></Runtime>
//     <Path name="/a/b">  codons (any element with id and attributes), nested codons form the path /a/b/id,
//       <Condition name=".." action="Exclude|Disable" attr=".."> wraps the codons it applies to </Condition>
//     </Path>
//   </AddIn>
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml;

namespace ICSharpCode.Core
{
    public class Runtime
    {
        readonly string assemblyName;
        Assembly loaded;

        public Runtime(string assemblyName)
        {
            this.assemblyName = assemblyName;
        }

        public Assembly LoadedAssembly
        {
            get
            {
                if (loaded == null)
                {
                    Assembly entry = Assembly.GetEntryAssembly();
                    foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                        if (a.GetName().Name == assemblyName) loaded = a;
                    if (loaded == null)
                        loaded = Assembly.Load(assemblyName);
                }
                return loaded;
            }
        }
    }

    public class AddIn
    {
        readonly List<Runtime> runtimes = new List<Runtime>();

        public string Name { get; set; }
        public string FileName { get; set; }

        public List<Runtime> Runtimes
        {
            get { return runtimes; }
        }

        public Type FindType(string className)
        {
            foreach (Runtime r in runtimes)
            {
                Type t = r.LoadedAssembly.GetType(className);
                if (t != null) return t;
            }
            return null;
        }

        public object CreateObject(string className)
        {
            Type t = FindType(className);
            if (t == null)
            {
                LoggingService.Error("Cannot find class: " + className);
                return null;
            }
            return Activator.CreateInstance(t, true);
        }
    }

    public enum ConditionFailedAction
    {
        Nothing,
        Exclude,
        Disable
    }

    public interface ICondition
    {
        string Name { get; }
        ConditionFailedAction Action { get; set; }
        bool IsValid(object caller);
    }

    public interface IConditionEvaluator
    {
        bool IsValid(object caller, Condition condition);
    }

    public class Condition : ICondition
    {
        readonly Properties properties;

        public Condition(string name, Properties properties)
        {
            Name = name;
            this.properties = properties;
            Action = properties.Get("action", ConditionFailedAction.Exclude);
        }

        public string Name { get; private set; }
        public ConditionFailedAction Action { get; set; }

        public Properties Properties
        {
            get { return properties; }
        }

        /// <summary>The condition's attribute of that name ("" when it has none).</summary>
        public string this[string key]
        {
            get { return properties[key]; }
        }

        public bool IsValid(object caller)
        {
            IConditionEvaluator evaluator;
            if (!AddInTree.ConditionEvaluators.TryGetValue(Name, out evaluator))
            {
                LoggingService.Warn("Condition evaluator " + Name + " not found");
                return false;
            }
            try
            {
                return evaluator.IsValid(caller, this);
            }
            catch (Exception ex)
            {
                LoggingService.Error("Condition " + Name, ex);
                return false;
            }
        }

        /// <summary>The strongest action among the failing conditions, Nothing when all hold.</summary>
        public static ConditionFailedAction GetFailedAction(IEnumerable<ICondition> conditions, object caller)
        {
            ConditionFailedAction action = ConditionFailedAction.Nothing;
            foreach (ICondition c in conditions)
            {
                if (!c.IsValid(caller))
                {
                    if (c.Action == ConditionFailedAction.Exclude) return ConditionFailedAction.Exclude;
                    if (c.Action == ConditionFailedAction.Disable) action = ConditionFailedAction.Disable;
                }
            }
            return action;
        }
    }

    public class Codon
    {
        readonly List<ICondition> conditions;

        public Codon(AddIn addIn, string name, Properties properties, IEnumerable<ICondition> conditions, string path)
        {
            AddIn = addIn;
            Name = name;
            Properties = properties;
            this.conditions = new List<ICondition>(conditions);
            Path = path;
        }

        public AddIn AddIn { get; private set; }
        public string Name { get; private set; }
        public Properties Properties { get; private set; }
        /// <summary>The path of the tree node that holds this codon.</summary>
        public string Path { get; private set; }

        public string Id
        {
            get { return Properties["id"]; }
        }

        public ICondition[] Conditions
        {
            get { return conditions.ToArray(); }
        }

        public void AddCondition(ICondition condition)
        {
            conditions.Add(condition);
        }

        public object BuildItem(object caller, ArrayList subItems)
        {
            IDoozer doozer;
            if (!AddInTree.Doozers.TryGetValue(Name, out doozer))
                throw new InvalidOperationException("Doozer " + Name + " not found");
            if (!doozer.HandleConditions && Condition.GetFailedAction(conditions, caller) != ConditionFailedAction.Nothing)
                return null;
            return doozer.BuildItem(caller, this, subItems);
        }
    }

    public interface IDoozer
    {
        bool HandleConditions { get; }
        object BuildItem(object caller, Codon codon, ArrayList subItems);
    }

    /// <summary>Creates the object named by the codon's class attribute.</summary>
    public class ClassDoozer : IDoozer
    {
        public bool HandleConditions { get { return false; } }

        public object BuildItem(object caller, Codon codon, ArrayList subItems)
        {
            return codon.AddIn.CreateObject(codon.Properties["class"]);
        }
    }

    public class AddInTreeNode
    {
        readonly List<Codon> codons = new List<Codon>();
        readonly List<string> childNames = new List<string>();

        public List<Codon> Codons
        {
            get { return codons; }
        }

        /// <summary>The names of the child nodes, in the order they were first named.</summary>
        public List<string> ChildNames
        {
            get { return childNames; }
        }

        /// <summary>
        /// The codons are built in the order they were read; this stub ignores insertbefore and
        /// insertafter attributes, which ICSharpCode.Core uses to sort the codons of a node before
        /// building them.
        /// </summary>
        public ArrayList BuildChildItems(object caller)
        {
            ArrayList items = new ArrayList();
            foreach (Codon codon in codons.ToArray())
            {
                ArrayList subItems = null;
                IDoozer doozer;
                if (AddInTree.Doozers.TryGetValue(codon.Name, out doozer) && !doozer.HandleConditions
                    && AddInTree.ExistsTreeNode(codon.Path + "/" + codon.Id))
                    subItems = AddInTree.GetTreeNode(codon.Path + "/" + codon.Id).BuildChildItems(caller);
                object o = codon.BuildItem(caller, subItems);
                if (o != null) items.Add(o);
            }
            return items;
        }
    }

    public static class AddInTree
    {
        static readonly Dictionary<string, AddInTreeNode> nodes = new Dictionary<string, AddInTreeNode>();
        static readonly List<AddIn> addIns = new List<AddIn>();
        static readonly Dictionary<string, IDoozer> doozers = new Dictionary<string, IDoozer>();
        static readonly Dictionary<string, IConditionEvaluator> evaluators = new Dictionary<string, IConditionEvaluator>();

        static AddInTree()
        {
            // Only these three doozers are built in here, while ICSharpCode.Core also registers
            // others, such as Include, String, Icon and FileFilter, so codons with those names
            // find no doozer unless an .addin file registers one.
            doozers.Add("Class", new ClassDoozer());
            doozers.Add("MenuItem", new MenuItemDoozer());
            doozers.Add("ToolbarItem", new ToolbarItemDoozer());
        }

        public static Dictionary<string, IDoozer> Doozers { get { return doozers; } }
        public static Dictionary<string, IConditionEvaluator> ConditionEvaluators { get { return evaluators; } }
        public static List<AddIn> AddIns { get { return addIns; } }

        static string Normalize(string path)
        {
            return "/" + path.Trim('/');
        }

        public static bool ExistsTreeNode(string path)
        {
            if (string.IsNullOrEmpty(path)) return false;
            return nodes.ContainsKey(Normalize(path));
        }

        /// <summary>The node at the path; an empty node when the path is missing.</summary>
        public static AddInTreeNode GetTreeNode(string path)
        {
            AddInTreeNode node;
            // A missing path gives a new empty node here, unlike ICSharpCode.Core, whose
            // GetTreeNode(path) throws TreePathNotFoundException.
            if (!string.IsNullOrEmpty(path) && nodes.TryGetValue(Normalize(path), out node)) return node;
            return new AddInTreeNode();
        }

        static AddInTreeNode CreatePath(string path)
        {
            path = Normalize(path);
            AddInTreeNode node;
            if (nodes.TryGetValue(path, out node)) return node;
            node = new AddInTreeNode();
            nodes.Add(path, node);
            int i = path.LastIndexOf('/');
            if (i > 0)
            {
                AddInTreeNode parent = CreatePath(path.Substring(0, i));
                string name = path.Substring(i + 1);
                if (!parent.ChildNames.Contains(name)) parent.ChildNames.Add(name);
            }
            return node;
        }

        /// <summary>A missing path builds nothing.</summary>
        public static ArrayList BuildItems(string path, object caller, bool throwOnNotFound)
        {
            // throwOnNotFound is ignored, so a missing path always yields an empty list;
            // ICSharpCode.Core throws TreePathNotFoundException for a missing path when it is
            // true.
            return GetTreeNode(path).BuildChildItems(caller);
        }

        public static List<T> BuildItems<T>(string path, object caller, bool throwOnNotFound)
        {
            List<T> list = new List<T>();
            foreach (object o in BuildItems(path, caller, throwOnNotFound))
                if (o is T) list.Add((T)o);
            return list;
        }

        public static List<T> BuildItems<T>(string path, object caller)
        {
            return BuildItems<T>(path, caller, true);
        }

        public static object BuildItem(string path, object caller)
        {
            path = Normalize(path);
            int i = path.LastIndexOf('/');
            AddInTreeNode node = GetTreeNode(path.Substring(0, Math.Max(i, 0)));
            string id = path.Substring(i + 1);
            // When no codon has the id, this stub returns null where ICSharpCode.Core throws
            // TreePathNotFoundException, and the codon is built with null sub-items instead of the
            // items under its own path.
            foreach (Codon c in node.Codons)
                if (c.Id == id) return c.BuildItem(caller, null);
            return null;
        }

        public static void Load(string fileName)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(fileName);
            AddIn addIn = new AddIn();
            addIn.Name = doc.DocumentElement.GetAttribute("name");
            addIn.FileName = fileName;
            addIns.Add(addIn);
            foreach (XmlElement import in doc.SelectNodes("/AddIn/Runtime/Import"))
            {
                addIn.Runtimes.Add(new Runtime(import.GetAttribute("assembly")));
                foreach (XmlElement e in import.ChildNodes.OfType())
                {
                    object o = addIn.CreateObject(e.GetAttribute("class"));
                    if (e.LocalName == "ConditionEvaluator" && o is IConditionEvaluator)
                        evaluators[e.GetAttribute("name")] = (IConditionEvaluator)o;
                    else if (e.LocalName == "Doozer" && o is IDoozer)
                        doozers[e.GetAttribute("name")] = (IDoozer)o;
                }
            }
            foreach (XmlElement p in doc.SelectNodes("/AddIn/Path"))
                ReadCodons(addIn, Normalize(p.GetAttribute("name")), p, new List<ICondition>());
        }

        static void ReadCodons(AddIn addIn, string path, XmlElement parent, List<ICondition> conditions)
        {
            AddInTreeNode node = CreatePath(path);
            foreach (XmlElement e in parent.ChildNodes.OfType())
            {
                Properties props = new Properties();
                foreach (XmlAttribute a in e.Attributes) props.Set(a.LocalName, a.Value);
                // Only Condition is read as a condition; any other element, including
                // ComplexCondition, which ICSharpCode.Core reads as a combined condition, becomes
                // a codon here.
                if (e.LocalName == "Condition")
                {
                    List<ICondition> inner = new List<ICondition>(conditions);
                    inner.Add(new Condition(e.GetAttribute("name"), props));
                    ReadCodons(addIn, path, e, inner);
                    continue;
                }
                Codon codon = new Codon(addIn, e.LocalName, props, conditions, path);
                node.Codons.Add(codon);
                if (e.HasChildNodes)
                    ReadCodons(addIn, path + "/" + codon.Id, e, new List<ICondition>());
            }
        }

        static IEnumerable<XmlElement> OfType(this XmlNodeList list)
        {
            foreach (XmlNode n in list)
                if (n is XmlElement) yield return (XmlElement)n;
        }
    }
}
