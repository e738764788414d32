/*
 * Keeps one shared map from group name to a comma-separated string of related group names. Groups
 * are added with an empty relation or with a given string, and adding a name already present
 * changes nothing. UpdateGroup moves a group's own entry to a new key. UpdateRelation rewrites the
 * name inside every other entry's string, so a rename that should update both places needs both
 * calls. Removing or updating a missing name is a no-op.
 */
using System;
using System.Collections.Generic;
using RENRAREN.Utilities;

namespace RENRAREN.Utilities
{
    public class GroupRelation
    {
        private static GroupRelation _instance;
        /// <summary>
        /// Values are comma-joined group names such as "A,B,C"; an empty string means no relations.
        /// </summary>
        private readonly Dictionary<string, string> _mGroupRelationDictionary;

        /// <summary>
        /// Lazily creates the single shared instance and returns the same one on later calls.
        /// </summary>
        public static GroupRelation GetInstance()
        {
            if (_instance != null)
            {
                return _instance;
            }
            _instance = new GroupRelation();
            return _instance;
        }

        private GroupRelation()
        {
            _mGroupRelationDictionary = new Dictionary<string, string>();
        }

        //插入组分级关系
        public void InsertGroupRelation(string groupName, string relations)
        {
            var result = _mGroupRelationDictionary.ContainsKey(groupName);
            if (result)//已添加
            {
                return;
            }
            _mGroupRelationDictionary.Add(groupName, relations);
        }
        //修改组分级关系
        public void UpdateGroupRelation(string groupName, string relations)
        {
            // Only existing keys are updated; a missing group name is ignored rather than added.
            if (_mGroupRelationDictionary.ContainsKey(groupName))//已添加
            {
                _mGroupRelationDictionary[groupName] = relations;
            }
        }
        //获取指定组分级关系
        public string GetGroupRelation(string groupName)
        {
            // Returns null when the group is not present, and an empty string for a group added by
            // InsertGroup.
            string relations;
            _mGroupRelationDictionary.TryGetValue(groupName, out relations);
            return relations;
        }
        //指定添加组
        public void InsertGroup(string groupName)
        {
            var result = _mGroupRelationDictionary.ContainsKey(groupName);
            if (result)//已添加
            {
                return;
            }
            _mGroupRelationDictionary.Add(groupName, String.Empty);
        }
        //指定删除组
        public void DeleteGroup(string groupName)
        {
            var result = _mGroupRelationDictionary.ContainsKey(groupName);
            if (!result)//没有添加
            {
                return;
            }
            _mGroupRelationDictionary.Remove(groupName);
        }
        //修改组
        public void UpdateGroup(string oldGroupName, string newGroupName)
        {
            // Keeps the relation string while moving it to the new key. If newGroupName already
            // exists, Dictionary.Add throws ArgumentException after the old entry has been
            // removed.
            string relation;
            var rs = _mGroupRelationDictionary.TryGetValue(oldGroupName, out relation);
            if (!rs)
                return;
            _mGroupRelationDictionary.Remove(oldGroupName);
            _mGroupRelationDictionary.Add(newGroupName, relation);
        }

        //增加重命名组
        public void UpdateRelation(string oldGroupName, string newGroupName)
        {
            // Loops over a copy so that UpdateGroupRelation can overwrite values in the live
            // dictionary during the loop.
            var relations = new Dictionary<string, string>();
            foreach (var item in _mGroupRelationDictionary)
            {
                relations.Add(item.Key, item.Value);
            }
            foreach (var item in relations)
            {
                // Entries with no relations are skipped.
                if (item.Value.Length != 0)
                {
                    var strRelation = string.Empty;
                    var groupNames = item.Value.Split(',');
                    foreach (var gname in groupNames)
                    {
                        if (gname == oldGroupName)
                        {
                            // An empty newGroupName drops the old name, which removes the group
                            // from the list. For example, renaming "B" in "A,B,C" to "D" gives
                            // "A,D,C", while an empty new name gives "A,C".
                            if (newGroupName.Length > 0)
                            {
                                strRelation = strRelation + newGroupName + ",";
                            }
                        }
                        else
                        {
                            strRelation = strRelation + gname + ",";
                        }
                    }
                    // Removes the trailing comma left by joining each kept name with ",".
                    strRelation = strRelation.TrimEnd(',');
                    UpdateGroupRelation(item.Key, strRelation);
                }
            }
        }
    }
}
