/*
 * Interns DI use-type strings into IDIKind objects held in a static, lock-guarded dictionary, and
 * builds the list of kinds present among the loaded DIDevice items.
 */
using System.Collections.Generic;
using TORTAVIA.NetView.Module.Entity;

namespace TORTAVIA.NetView.Module
{
    /// <summary>
    /// 开入量的用途类型（DIDevice.DIUseType）
    /// </summary>
    public interface IDIKind : IIDName
    {
    }

    /// <summary>
    /// One IDIKind instance per use type, so a kind can key a dictionary. AllKind lists the use types
    /// of the DI devices loaded.
    /// </summary>
    public static class DIKindHelper
    {
        /// <summary>
        /// ID and Name both return the same id string.
        /// </summary>
        private class DIKind : IDIKind
        {
            private string m_ID;

            public DIKind(string id)
            {
                m_ID = id;
            }

            public string ID
            {
                get { return m_ID; }
            }

            public string Name
            {
                get { return m_ID; }
            }
        }

        private static readonly Dictionary<string, IDIKind> m_Kinds = new Dictionary<string, IDIKind>();

        public static IDIKind GetInstanceByID(string id)
        {
            lock (m_Kinds)
            {
                IDIKind kind;
                // The first request for an id creates and caches its kind, and later calls get the
                // same object, so reference equality holds. A null id makes Dictionary throw
                // ArgumentNullException.
                if (!m_Kinds.TryGetValue(id, out kind))
                {
                    kind = new DIKind(id);
                    m_Kinds.Add(id, kind);
                }
                return kind;
            }
        }

        public static IList<IDIKind> AllKind
        {
            get
            {
                List<IDIKind> kinds = new List<IDIKind>();
                // Rebuilt on every read. Duplicates are filtered by instance, which works because
                // GetInstanceByID returns one object per id, and the order follows the first
                // device seen with each use type.
                foreach (DIDevice di in ModuleItemHelper.GetItems<DIDevice>())
                {
                    IDIKind kind = GetInstanceByID(di.DIUseType);
                    if (!kinds.Contains(kind))
                    {
                        kinds.Add(kind);
                    }
                }
                return kinds;
            }
        }
    }
}
