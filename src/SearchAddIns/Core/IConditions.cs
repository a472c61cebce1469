/*
 * The contract a search condition meets so that SearchManager can send it: Protocol gives the
 * request text, and Owner names what results and errors are reported for.
 */
using System.Collections.Generic;

namespace SearchAddIns.Core
{
    /// <summary>
    /// 一次查询的条件：条件的键值对成为请求节点的属性，Protocol 是由它们生成的请求 XML。
    /// Owner 是条件所查询的对象（设备等），查询结果按它显示。
    /// </summary>
    public interface IConditions
    {
        object Owner { get; set; }

        IList<KeyValuePair<string, string>> ConditionList { get; set; }

        string Protocol { get; set; }

        void Add(string name, string value);

        void Delete(string name, string value);

        void clear();
    }
}
