/*
 * Reads and writes the authority XML file that maps add-in tree paths to per-codon authority
 * strings and visibility. InitCondition loads the file, creating an empty one if it is missing.
 * For each Path element it looks up the AddInTree node and builds one CodonAuthority for every
 * codon there, using the matching Function entry when there is one. ConditionsToXML rebuilds the
 * file's root contents from such a list and saves it. Both methods load the file through LoadXML.
 */
using ICSharpCode.Core;
using System.Collections.Generic;
using System.Xml;
using System;
using System.IO;

namespace TORTAVIA.NetView.Module
{
    /// <summary>
    /// 权限XML文件操作类
    /// </summary>
    internal class XMLHelper
    {
        /// <summary>
        /// 初始化条件列表,设置默认权限
        /// </summary>
        /// <returns></returns>
        public static IList<PathCodonRelation> InitCondition(String path)
        {
            IList<PathCodonRelation> list = new List<PathCodonRelation>();
            XmlDocument doc = LoadXML(path);
            // Only direct children named "Path" are read; other children of the root are ignored.
            foreach (XmlNode node in doc.DocumentElement.ChildNodes)
            {
                if (node.Name == "Path")
                {
                    PathCodonRelation pcRelation = new PathCodonRelation();
                    // The name attribute must be present, and its value is passed to
                    // AddInTree.GetTreeNode as the path.
                    pcRelation.AddinNode = AddInTree.GetTreeNode(node.Attributes["name"].Value);
                    pcRelation.Path = node.Attributes["name"].Value;
                    // The list gets one entry for each codon in the tree node, so a codon with no
                    // Function element keeps the CodonAuthority defaults.
                    foreach (Codon codon in pcRelation.AddinNode.Codons)
                    {
                        CodonAuthority ca = new CodonAuthority();
                        ca.Codon = codon;
                        foreach (XmlNode child in node)
                        {
                            if (child.Name == "Function")
                            {
                                // The first Function whose Id equals the codon's ID supplies the
                                // values; later duplicates are not read.
                                string id = child.Attributes["Id"].Value;
                                if (id != null && codon.Id == id)
                                {
                                    ca.AuthorityString = child.Attributes["AuthorityString"].Value;
                                    // The comparison is case-sensitive, so only the exact text
                                    // "True" makes the codon visible.
                                    ca.IsShow = child.Attributes["Action"].Value == "True";
                                    break;
                                }
                            }
                        }
                        pcRelation.CodonAuthoritys.Add(ca);
                    }
                    list.Add(pcRelation);
                }
            }
            return list;
        }
        /// <summary>
        /// 将配置保存到XML文件中
        /// </summary>
        /// <param name="list"></param>
        /// <param name="path"></param>
        public static void ConditionsToXML(IList<PathCodonRelation> list, string path)
        {
            // The existing file is loaded so that its root element and declaration are kept.
            // RemoveAll then clears the root's children and attributes.
            XmlDocument doc = LoadXML(path);
            XmlNode parentRoot = doc.DocumentElement;

            //清空xml中Conditions节点项 以下重建节点项
            parentRoot.RemoveAll();

            XmlDocument parentDoc = parentRoot.OwnerDocument;
            foreach (PathCodonRelation pcRelation in list)
            {
                XmlNode pathNode = parentDoc.CreateNode(XmlNodeType.Element, "Path", "");
                XmlAttribute pathAttri = parentDoc.CreateAttribute("name");
                pathAttri.Value = pcRelation.Path;
                pathNode.Attributes.Append(pathAttri);

                foreach (CodonAuthority codonAuth in pcRelation.CodonAuthoritys)
                {
                    // Hidden codons are not written, so on the next InitCondition they come back
                    // with the default values. For that reason Action is always written as "True".
                    if(!codonAuth.IsShow)
                        continue;
                    XmlNode functionNode = parentDoc.CreateNode(XmlNodeType.Element, "Function", "");
                    XmlAttribute idAttribute = parentDoc.CreateAttribute("Id");
                    idAttribute.Value = codonAuth.Codon.Id;
                    functionNode.Attributes.Append(idAttribute);

                    XmlAttribute actionAttribute = parentDoc.CreateAttribute("Action");
                    actionAttribute.Value = codonAuth.IsShow ? "True" : "False";
                    functionNode.Attributes.Append(actionAttribute);

                    XmlAttribute customAuthAttribute = parentDoc.CreateAttribute("AuthorityString");
                    customAuthAttribute.Value = codonAuth.AuthorityString;
                    functionNode.Attributes.Append(customAuthAttribute);

                    pathNode.AppendChild(functionNode);
                }
                parentRoot.AppendChild(pathNode);
            }
            // The rebuilt document overwrites the file at the same path.
            doc.Save(path);
        }
        /// <summary>
        /// 装载Xml文件
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        private static XmlDocument LoadXML(string path)
        {
            XmlDocument doc = new XmlDocument();
            // With no resolver, external entities and DTDs are not fetched when the file is
            // loaded.
            doc.XmlResolver = null;
            // A missing file is created at once with an empty Authority root and a UTF-8
            // declaration, so even a read through InitCondition leaves a file on disk.
            if (!File.Exists(path))
            {
                doc.LoadXml("<Authority></Authority>");
                XmlNode root = doc.DocumentElement;

                XmlDeclaration node = doc.CreateXmlDeclaration("1.0", "utf-8", "yes");
                doc.InsertBefore(node, root);

                doc.Save(path);
            }
            else
            {
                doc.Load(path);
            }
            return doc;
        }
    }
}
