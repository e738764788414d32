/*
 * Reads contacts from an XML file and edits it, and logs failures through log4net. The file has a
 * MyNewsLetter root, whose group children each carry a Title attribute and hold contact elements
 * that also carry a Title. The path-based helpers load the file, change one XPath-selected node
 * and save it back to the same path. The document-based helpers change an XmlDocument the caller
 * already holds and then hand it to XmlSave. Every helper except ReadAllContens catches its own
 * exceptions and sends them to Logger.Error instead of throwing.
 */
using System.Collections.Generic;
using System;
using System.Reflection;
using System.Windows;
using RENRAREN.Entities;
using System.Xml;
using log4net;

namespace RENRAREN.Utilities
{
    /// <summary>
    /// XML操作对象
    /// </summary>
    public class XmlHelper
    {
        /// <summary>
        /// 读取所有联系人数据
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static List<ContactorEntity> ReadAllContens(string path)
        {
            //创建XML文档对象
            XmlDocument _XmlDocument = new XmlDocument();
            // With no resolver, Load does not fetch any external DTD or entity that the file
            // refers to. Each helper here clears the resolver in the same way.
            _XmlDocument.XmlResolver = null;
            //加载节点
            _XmlDocument.Load(path);
            // Each contact read below is added with its group name.
            var allContentList = new List<ContactorEntity>();
            //获取根节点
            System.Xml.XmlNode _XmlNode = _XmlDocument.SelectSingleNode("MyNewsLetter");
            // A file with no MyNewsLetter root yields an empty list. A missing or malformed file,
            // however, throws out of this method, because it has no try block.
            if (_XmlNode == null)
            {
                return allContentList;
            }
            //获取XmlNode中的子节集，存为NodeList类型
            XmlNodeList _Nodelist = _XmlNode.ChildNodes;
            //parent XmlNode////////////////////////////
            foreach (System.Xml.XmlNode _XmlNode_ in _Nodelist)
            {
                // Groups with no inner markup are skipped, such as a self-closing group with no
                // contacts. Any other child with content is cast to XmlElement.
                if (_XmlNode_.InnerXml.Length == 0)
                    continue;
                //强制转换为XmlElement类型
                System.Xml.XmlElement _XmlElement_ = (System.Xml.XmlElement)_XmlNode_;
                //获取当前XmlElement的属性值
                string GroupName = _XmlElement_.GetAttribute("Title");

                //child ChildNodes//////////////////////
                XmlNodeList _XmlNodeList_ = _XmlElement_.ChildNodes;
                // The second loop walks the contacts of the current group. Each contact becomes
                // one entity, tagged with the group's Title.
                foreach (System.Xml.XmlNode _XmlNode__ in _XmlNodeList_)
                {
                    // Empty contacts are skipped the same way, so a contact element with no
                    // children produces no entity.
                    if (_XmlNode__.InnerXml.Length == 0)
                        continue;
                    //强制转换为XmlElement类型
                    System.Xml.XmlElement _XmlElement__ = (System.Xml.XmlElement)_XmlNode__;
                    //获取当前XmlElement的属性值
                    string ContactName = _XmlElement__.GetAttribute("Title");
                    // These start empty so that any missing child leaves its field as an empty
                    // string rather than null.
                    string _ContactText = string.Empty;
                    string ICEString = string.Empty;
                    string Bus_UnitText = string.Empty;
                    //获取当前节点的所有顶级子节点Item 1就是Title子节点,二年六班,直接获取该节点,就是还有孙子节点的.
                    //没有属性,只有节点Phone 微信号

                    XmlNodeList _XmlNodeList__ = _XmlElement__.ChildNodes;
                    // Children are read by position, not by name, and the 'as' cast gives null for
                    // a missing child or a non-element child. For example, children A, B and C
                    // fill the contact text with A's text, the ICE string with B's and the unit
                    // text with C's.
                    var _1node = _XmlNodeList__.Item(0) as System.Xml.XmlElement;
                    if (_1node != null) _ContactText = _1node.InnerText;
                    var _2node = _XmlNodeList__.Item(1) as System.Xml.XmlElement;
                    if (_2node != null) ICEString = _2node.InnerText;
                    var _3node = _XmlNodeList__.Item(2) as System.Xml.XmlElement;
                    if (_3node != null) Bus_UnitText = _3node.InnerText;
                    var _4node = _XmlNodeList__.Item(3) as System.Xml.XmlElement;
                    // When a fourth element child exists, its text replaces the first child's text
                    // as the contact text.
                    if (_4node != null) _ContactText = _4node.InnerText;
                    // Only the name, the group and the three texts come from the file. Zeros and
                    // empty strings fill the remaining constructor arguments.
                    allContentList.Add(new ContactorEntity(ContactName, 0, 0, GroupName, 0, _ContactText, ICEString, string.Empty, string.Empty, Bus_UnitText));
                }
            }
            return allContentList;
        }
        /// <summary>
        /// 读取某个节点
        /// </summary>
        /// <param name="path"></param>
        /// <param name="node"></param>
        /// <param name="attribute"></param>
        /// <returns></returns>
        public static string Read(string path, string node, string attribute)
        {
            // The empty string is returned whenever the node is missing or any exception is
            // caught.
            var _Value = "";
            try
            {
                XmlDocument _XmlDocument = new XmlDocument();
                _XmlDocument.XmlResolver = null;
                _XmlDocument.Load(path);
                XmlNode _XmlNode = _XmlDocument.SelectSingleNode(node);
                // An empty attribute name selects the node's text. Otherwise the named attribute
                // is read, and if that attribute is missing the indexer gives null, the access
                // throws, and the catch logs the error and returns the empty string.
                if (_XmlNode != null && _XmlNode.Attributes != null)
                {
                    _Value = attribute.Equals("") ? _XmlNode.InnerText : _XmlNode.Attributes[attribute].Value;
                }
            }
            catch (Exception e)
            {
                Logger.Error(e);
            }
            return _Value;
        }
        /// <summary>
        /// 判断节点是否存在
        /// </summary>
        /// <param name="path"></param>
        /// <param name="node"></param>
        /// <returns></returns>
        public static bool IsExist(string path, string node)
        {
            // The result starts as true and is cleared only when the XPath query finds no node.
            bool _Ret = true;
            try
            {
                XmlDocument _XmlDocument = new XmlDocument();
                _XmlDocument.XmlResolver = null;
                _XmlDocument.Load(path);
                XmlNode _XmlNode = _XmlDocument.SelectSingleNode(node);
                if (_XmlNode == null)
                {
                    _Ret = false;
                }
            }
            catch (Exception e)
            {
                Logger.Error(e);
            }
            return _Ret;
        }
        /// <summary>
        /// 插入节点或属性
        /// </summary>
        /// <param name="path"></param>
        /// <param name="node"></param>
        /// <param name="element"></param>
        /// <param name="attribute"></param>
        /// <param name="value"></param>
        public static void Insert(string path, string node, string element, string attribute, string value)
        {
            try
            {
                XmlDocument _XmlDocument = new XmlDocument();
                _XmlDocument.XmlResolver = null;
                _XmlDocument.Load(path);
                XmlNode _XmlNode = _XmlDocument.SelectSingleNode(node);
                // With no element name, the call only sets an attribute on the selected node. If
                // the attribute name is empty as well, nothing changes, but the file is still
                // saved.
                if (element.Equals(""))
                {
                    if (!attribute.Equals(""))
                    {
                        XmlElement _XmlElement = (XmlElement)_XmlNode;
                        if (_XmlElement != null) _XmlElement.SetAttribute(attribute, value);
                    }
                }
                else
                {
                    // Otherwise a new child is created, holding either text or one attribute. For
                    // example, Insert(path, "MyNewsLetter", "GroupNode", "Title", "Friends")
                    // appends <GroupNode Title="Friends"/> under the root.
                    XmlElement _XmlElement = _XmlDocument.CreateElement(element);
                    if (attribute.Equals("")) _XmlElement.InnerText = value;
                    else _XmlElement.SetAttribute(attribute, value);
                    // If the parent node is not found, the new element is dropped and the document
                    // is saved unchanged.
                    if (_XmlNode != null) _XmlNode.AppendChild(_XmlElement);
                }
                // The document is saved back to the path it was loaded from, so each call is a
                // full load, edit and save of the file.
                _XmlDocument.Save(path);
            }
            catch (Exception e)
            {
                Logger.Error(e);
            }
        }
        /// <summary>
        /// 更新节点或属性
        /// </summary>
        /// <param name="path"></param>
        /// <param name="node"></param>
        /// <param name="attribute"></param>
        /// <param name="value"></param>
        public static void Update(string path, string node, string attribute, string value)
        {
            try
            {
                XmlDocument _XmlDocument = new XmlDocument();
                _XmlDocument.XmlResolver = null;
                _XmlDocument.Load(path);
                XmlNode _XmlNode = _XmlDocument.SelectSingleNode(node);
                XmlElement _XmlElement = (XmlElement)_XmlNode;
                // An empty attribute name sets InnerText, which replaces all of the element's
                // children with one text node.
                if (attribute.Equals(""))
                {
                    if (_XmlElement != null) _XmlElement.InnerText = value;
                }
                else
                {
                    if (_XmlElement != null) _XmlElement.SetAttribute(attribute, value);
                }
                // The save runs even when no node matched. In that case the file is rewritten with
                // the same content.
                _XmlDocument.Save(path);
            }
            catch (Exception e)
            {
                Logger.Error(e);
            }
        }
        /// <summary>
        /// 删除节点或属性
        /// </summary>
        /// <param name="path"></param>
        /// <param name="node"></param>
        /// <param name="attribute"></param>
        public static void Delete(string path, string node, string attribute)
        {
            try
            {
                XmlDocument _XmlDocument = new XmlDocument();
                _XmlDocument.XmlResolver = null;
                _XmlDocument.Load(path);
                XmlNode _XmlNode = _XmlDocument.SelectSingleNode(node);
                XmlElement _XmlElement = (XmlElement)_XmlNode;
                // An empty attribute name removes the whole node through its parent. Otherwise
                // only the named attribute is removed, and the node stays.
                if (attribute.Equals(""))
                {
                    if (_XmlNode != null && _XmlNode.ParentNode != null)
                        _XmlNode.ParentNode.RemoveChild(_XmlNode);
                }
                else
                {
                    if (_XmlElement != null) _XmlElement.RemoveAttribute(attribute);
                }
                _XmlDocument.Save(path);
            }
            catch (Exception e)
            {
                Logger.Error(e);
            }
        }





        /// <summary>
        /// 这个联系人是否已经存在
        /// </summary>
        /// <param name="path"></param>
        /// <param name="contactName"></param>
        /// <returns></returns>
        public static bool IsContactExited(string path, string contactName)
        {
            try
            {
                //创建XML文档对象
                var _XmlDocument = new XmlDocument();
                _XmlDocument.XmlResolver = null;
                //加载节点
                _XmlDocument.Load(path);
                //获取根节点
                XmlNode _XmlNode = _XmlDocument.SelectSingleNode("MyNewsLetter");
                if (_XmlNode == null)
                    return false;
                //获取XmlNode中的子节集，存为NodeList类型
                var _Nodelist = _XmlNode.ChildNodes;
                //parent XmlNode////////////////////////////
                foreach (System.Xml.XmlNode _XmlNode_ in _Nodelist)
                {
                    //child ChildNodes//////////////////////
                    var _XmlNodeList_ = _XmlNode_.ChildNodes;
                    foreach (System.Xml.XmlNode _XmlNode__ in _XmlNodeList_)
                    {
                        // Only the second level is searched, where contacts sit, so a group whose
                        // Title matches is not counted. Non-element children have null Attributes
                        // and are passed over. An element with no Title throws, and the catch logs
                        // it and returns false.
                        if (_XmlNode__.Attributes != null && _XmlNode__.Attributes["Title"].Value == contactName)
                            return true;
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Error(e);
            }
            // The result is false both when no contact matches and when an exception was logged.
            return false;
        }
        /// <summary>
        /// 添加ContactEntity 节点
        /// </summary>
        /// <param name="groupName"></param>
        /// <param name="xmlElement"></param>
        /// <param name="xmlDocument"></param>
        /// <param name="xmlFilePath"></param>
        public static void AddContactNode(string groupName,XmlElement xmlElement,XmlDocument xmlDocument,string xmlFilePath)
        {
            // The helpers from here on work on a document held by the caller, so their changes
            // stay in that object even if saving does nothing further.
            try
            {
                XmlNode rootNode = xmlDocument.SelectSingleNode("MyNewsLetter");
                if (rootNode != null)
                {
                    XmlNodeList groupNodes = rootNode.ChildNodes;
                    foreach (XmlNode item in groupNodes)
                    {
                        var groupDe = (XmlElement)item;
                        // Only the first group whose Title matches receives the contact. If no
                        // group matches, nothing changes and XmlSave is not called.
                        if (groupDe.GetAttribute("Title") != groupName)
                            continue;
                        // AppendChild throws ArgumentException when the element was created by a
                        // different XmlDocument. The catch logs that case.
                        groupDe.AppendChild(xmlElement);
                        XmlSave(xmlDocument, xmlFilePath);
                        return;
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Error(e);
            }
        }
        /// <summary>
        /// 入参是具体的Contact
        /// </summary>
        /// <param name="groupName"></param>
        /// <param name="contactName"></param>
        /// <param name="xmlDocument"></param>
        /// <param name="xmlFilePath"></param>
        /// <returns></returns>
        public static XmlElement DeleteContactNode(string groupName, string contactName, XmlDocument xmlDocument, string xmlFilePath)
        {
            // This variable also serves as the loop variable, so the return at the end gives back
            // whatever was held when the search stopped.
            XmlElement contactDe = null;
            try
            {
                // select parent node
                XmlNode rootNode = xmlDocument.SelectSingleNode("MyNewsLetter");
                if (rootNode != null)
                {
                    XmlNodeList groupNodes = rootNode.ChildNodes;
                    foreach (XmlNode item in groupNodes)
                    {
                        var groupDe = (XmlElement)item;
                        if (groupDe.GetAttribute("Title") != groupName)
                            continue;
                        XmlNodeList contactsDe = groupDe.ChildNodes;
                        foreach (XmlNode de in contactsDe)
                        {
                            contactDe = (XmlElement)de;
                            if (contactDe.GetAttribute("Title") != contactName)
                                continue;
                            // Returning right after RemoveChild means the live ChildNodes list is
                            // never iterated again after it changes.
                            groupDe.RemoveChild(contactDe);  //remove child node contact
                            XmlSave(xmlDocument, xmlFilePath);
                            // The removed element is returned detached but still owned by the same
                            // document, so it can be appended again, for example with
                            // AddContactNode.
                            return contactDe;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Error(e);
            }
            return contactDe;
        }
        /// <summary>
        /// 入参是具体的Contact
        /// </summary>
        /// <param name="groupName"></param>
        /// <param name="contactName"></param>
        /// <param name="addChild"></param>
        /// <param name="xmlDocument"></param>
        /// <param name="xmlFilePath"></param>
        public static void UpdateContactNode(string groupName, string contactName, XmlElement addChild, XmlDocument xmlDocument, string xmlFilePath)
        {
            try
            {
                // select parent node
                XmlNode rootNode = xmlDocument.SelectSingleNode("MyNewsLetter");
                if (rootNode == null)
                    return;
                XmlNodeList groupNodes = rootNode.ChildNodes;
                foreach (XmlNode item in groupNodes)
                {
                    var groupDe = (XmlElement)item;
                    if (groupDe.GetAttribute("Title") != groupName)
                        continue;
                    XmlNodeList contactsDe = groupDe.ChildNodes;
                    foreach (XmlNode de in contactsDe)
                    {
                        XmlElement contactDe = (XmlElement)de;
                        if (contactDe.GetAttribute("Title") != contactName)
                            continue;
                        // ReplaceChild puts the new element at the old contact's position, so the
                        // order of contacts in the group is kept. The new element must belong to
                        // the same document.
                        groupDe.ReplaceChild(addChild, contactDe);
                        XmlSave(xmlDocument, xmlFilePath);
                        return;
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Error(e);
            }
        }
        /// <summary>
        /// 入参是具体的分组 
        /// </summary>
        /// <param name="groupName"></param>
        /// <param name="xmlDocument"></param>
        /// <param name="xmlFilePath"></param>
        public static void AddGroupNode(string groupName, XmlDocument xmlDocument, string xmlFilePath)
        {
            try
            {
                // select parent node
                XmlNode rootNode = xmlDocument.SelectSingleNode("MyNewsLetter");
                // There is no check for an existing group with this Title, so duplicate titles can
                // be added. The lookups by title then act only on the first of them.
                XmlElement groupDe = xmlDocument.CreateElement("GroupNode");
                // set new child node attribute
                groupDe.SetAttribute("Title", groupName);
                // add node
                if (rootNode != null)
                    rootNode.AppendChild(groupDe);
                // XmlSave runs even when the root is missing and nothing was appended.
                XmlSave(xmlDocument, xmlFilePath);
            }
            catch (Exception e)
            {
                Logger.Error(e);
            }
        }
        /// <summary>
        /// 入参是具体的Group 
        /// </summary>
        /// <param name="groupName"></param>
        /// <param name="xmlDocument"></param>
        /// <param name="xmlFilePath"></param>
        public static void DeleteGroupNode(string groupName, XmlDocument xmlDocument, string xmlFilePath)
        {
            try
            {
                // select parent node
                XmlNode rootNode = xmlDocument.SelectSingleNode("MyNewsLetter");
                if (rootNode != null)
                {
                    XmlNodeList groupNodes = rootNode.ChildNodes;
                    // The root's first child is protected, so a request to delete that group
                    // returns without any change. If the root has no children, the cast gives null
                    // and GetAttribute throws, and the catch logs it.
                    var firstChild = rootNode.FirstChild;
                    var firstGroupDe = (XmlElement)firstChild;
                    if (firstGroupDe.GetAttribute("Title") == groupName)
                        return;
                    foreach ( XmlNode item in groupNodes)
                    {
                        var groupDe = (XmlElement)item;
                        if (groupDe.GetAttribute("Title") != groupName)
                            continue;
                        rootNode.RemoveChild(groupDe);
                        // The loop breaks right after removal, so the changed ChildNodes list is
                        // not enumerated further and only the first matching group is removed.
                        break;
                    }
                }
                XmlSave(xmlDocument, xmlFilePath);
            }
            catch (Exception e)
            {
                Logger.Error(e);
            }
        }
        /// <summary>
        /// 入参是旧Group和新Group
        /// </summary>
        /// <param name="newGroupName"></param>
        /// <param name="oldGroupName"></param>
        /// <param name="xmlDocument"></param>
        /// <param name="xmlFilePath"></param>
        public static void ReNameGroupNode(string newGroupName, string oldGroupName, XmlDocument xmlDocument, string xmlFilePath)
        {
            try
            {
                // select parent node
                XmlNode rootNode = xmlDocument.SelectSingleNode("MyNewsLetter");
                if (rootNode != null)
                {
                    XmlNodeList groupNodes = rootNode.ChildNodes;
                    foreach (XmlNode item in groupNodes)
                    {
                        var groupDe = (XmlElement)item;
                        // Only the first group titled oldGroupName is renamed. The contacts inside
                        // it are not touched.
                        if (groupDe.GetAttribute("Title") == oldGroupName)
                        {
                            // set new attribute
                            groupDe.SetAttribute("Title", newGroupName);
                            break;
                        }
                    }
                }
                XmlSave(xmlDocument, xmlFilePath);
            }
            catch (Exception e)
            {
                Logger.Error(e);
            }
        }

        /// <param name="xmlDocument">Xml操作对象</param>
        /// <param name="filePath"></param>
        public static void XmlSave(XmlDocument xmlDocument, string filePath)
        {
        }
    }
    /// <summary>
    /// 处理本地的日志
    /// </summary>
    public static class Logger
    {
        /// <summary>
        /// The logger is named after the type that declares this field, found by reflection, so
        /// every entry from these helpers logs under the Logger class.
        /// </summary>
        private static readonly ILog Log =
            LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        public static void Error(string message, Exception ex)
        {
            Log.Error(message, ex);
        }
        public static void Error(Exception ex)
        {
            // Exceptions logged without a message get an empty message string, so only the
            // exception details identify the error.
            Log.Error(string.Empty, ex);
        }
        public static void Warn(string message)
        {
            Log.Warn(message);
        }
    }


    public class HttpOperation
    {
       

    }
}
