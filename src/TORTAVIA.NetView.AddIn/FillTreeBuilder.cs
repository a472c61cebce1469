/*
 * Wraps each SubItem of the given collection in a Node, giving a flat list in the collection's
 * enumeration order. Each Node starts with an empty child list that callers may fill or replace
 * through Nodes.
 */
using System.Collections.Generic;
using TORTAVIA.NetView.Utility.Base;
using TORTAVIA.NetView.Module.Collection;
using TORTAVIA.NetView.Module.Entity;

namespace TORTAVIA.NetView.AddIn
{
    internal class FillTreeBuilder
    {
        TypeSet Filter;
        // 被过滤集
        IDNameCollection<SubItem> SubItems;

        internal FillTreeBuilder(TypeSet filter, IDNameCollection<SubItem> idc)
        {
            Filter = filter;
            SubItems = idc;
        }

        /// <summary>
        /// This yields one Node per item with no children attached, and an empty list when the
        /// collection is empty.
        /// </summary>
        internal IList<Node> BuildList()
        {
            IList<FillTreeBuilder.Node> list = new List<Node>();

            foreach (SubItem si in SubItems)
            {
                Node node = new Node(si);
                list.Add(node);
            }

            return list;
        }

        internal class Node
        {
            private SubItem m_Item;
            internal SubItem Item
            {
                get { return m_Item; }
            }
            /// <summary>
            /// The child list is created here, so Nodes is non-null until a caller assigns null
            /// through the setter.
            /// </summary>
            private IList<Node> m_Nodes = new List<Node>();
            internal Node(SubItem bi)
            {
                m_Item = bi;
            }
            internal IList<Node> Nodes
            {
                get { return m_Nodes; }
                set { m_Nodes = value; }
            }
        }
    }
}
