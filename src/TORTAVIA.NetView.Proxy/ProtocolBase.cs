/*
 * Provides the shared tree model for outgoing protocol XML. Every element holds an ordered child
 * list, CreateNode appends a new ProtocolNode to it, and each subclass serializes itself through
 * BuildString, which ToString forwards to. Parents render their children by calling the children's
 * ToString, so a whole tree is built recursively from the root. Transform escapes attribute text
 * using a static replacement table that the static constructor fills once.
 */
using System;
using System.Collections.Generic;
using TORTAVIA.NetView.Proxy.DllImport;

namespace TORTAVIA.NetView.Proxy
{
    /// <summary>
    /// 网管消息基类
    /// </summary>
    public abstract class ProtocolBase
    {
        /// <summary>
        /// Children are serialized in the order they were created, because CreateNode only ever
        /// appends to this list.
        /// </summary>
        private IList<ProtocolNode> m_Nodes = new List<ProtocolNode>();

        #region Build Methods
        internal abstract string BuildString();

        /// <summary>
        /// 获取XML表示字符串
        /// </summary>
        /// <returns>返回一个表示自身的XML字符串</returns>
        public override string ToString()
        {
            return BuildString();
        }
        #endregion

        #region CreateAction Method
        /// <summary>
        /// 新建一个子Node
        /// </summary>
        /// <param name="nodename">Node的名称</param>
        /// <returns></returns>
        public virtual ProtocolNode CreateNode(string nodename)
        {
            ProtocolNode node = new ProtocolNode(nodename);
            // The node is attached before it is returned, so the caller can fill it in afterwards
            // and the changes still appear in the parent's output.
            this.Nodes.Add(node);

            return node;
        }
        #endregion

        #region Nodes
        /// <summary>
        /// 所有Nodes
        /// </summary>
        public IList<ProtocolNode> Nodes
        {
            get { return m_Nodes; }
        }
        #endregion

        #region Helper Methods
        private static IDictionary<string, string> TransformStrings = new Dictionary<string, string>();
        static ProtocolBase()
        {
            TransformStrings.Add("<", "&lt;");
            TransformStrings.Add(">", "&gt;");
            TransformStrings.Add("\"", "&quot;");
            TransformStrings.Add("'", "''");
        }

        /// <summary>
        /// 对信息进行转义
        /// </summary>
        /// <param name="str">信息</param>
        /// <returns>转义后的信息</returns>
        protected string Transform(string str)
        {
            // Null and empty input both give an empty string.
            if (string.IsNullOrEmpty(str))
            {
                return string.Empty;
            }

            string result = str;
            try
            {
                // The ampersand is replaced first so the entities added by the loop are not
                // escaped a second time. For example, a<"b' becomes a&lt;&quot;b''. The apostrophe
                // is doubled rather than turned into an entity.
                str = str.Replace("&", "&amp;");
                foreach (KeyValuePair<string, string> pair in TransformStrings)
                {
                    str = str.Replace(pair.Key, pair.Value);
                }
                return str;
            }
            catch (Exception ex)
            {
                // On any exception the method logs it and returns the original, unescaped text.
                ICSharpCode.Core.LoggingService.Warn(ex);
                return result;
            }
        }

       
        #endregion
    }

    #region Enum VerifyAction
    public enum VerifyAction
    {
        /// <summary>
        /// 校验
        /// </summary>
        Verify = 0,
        /// <summary>
        /// 绑定
        /// </summary>
        Band = 1,
    }
    #endregion
}
