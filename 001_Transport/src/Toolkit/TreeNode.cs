/*
 * Represents a tree of named nodes. Each node holds a string Value, a Parent link, a Children list
 * created on first use, and a Path built from its ancestors' names. AddChild keeps Parent and Path
 * consistent for the whole added subtree. The lookup, create and update methods walk dot-separated
 * paths whose first segment must equal the starting node's own name. The tree can be written
 * through IndentedFileWriter to a file or through OutputBuffer to a string, as compact bracketed
 * text, or as an indented drawing. LoadFile and LoadText rebuild it by handling a TagParser's
 * start and end events with the cursor fields.
 */
using System;
using System.Net.Sockets;
using System.Text;
using System.IO;
using System.Collections.Generic;
using System.Collections.Concurrent;
using Texts = App.Text.StringTable;

namespace Toolkit
{
    /// <summary>
    /// XmlNode节点类
    /// </summary>
    public class TreeNode
    {
        /// <summary>
        /// 子节点集合
        /// </summary>
        public List<TreeNode> Children;

        /// <summary>
        /// 父节点
        /// </summary>
        public TreeNode Parent;
        /// <summary>
        /// 本节点名称
        /// </summary>
        public string Name = Texts.LookupString2();
        /// <summary>
        /// 本节点值
        /// </summary>
        public string Value = Texts.LookupString2();
        /// <summary>
        /// 本节点路径
        /// </summary>
        public string Path = Texts.LookupString2();

        /// <summary>
        /// 构造
        /// </summary>
        public TreeNode()
        {
            // A nameless node gets the StringEntry1096 table value as both Name and Path.
            Name = Texts.StringEntry1096();
            Path = Texts.StringEntry1096();
        }

        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="name">节点名称</param>
        public TreeNode(string name)
        {
            // A null or empty name is treated like the default name, so such a node gets the
            // StringEntry1096 value as Name and Path and never an empty one.
            if (string.IsNullOrEmpty(name) || name == Texts.StringEntry1096())
            {
                Name = Texts.StringEntry1096();
                Path = Texts.StringEntry1096();
                return;
            }
            Name = name;
            Path = name;
        }

        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="name">节点名称</param>
        /// <param name="value">节点值</param>
        public TreeNode(string name, string value)
        {
            // Unlike the one-argument constructor, this keeps an empty name as is; only null
            // becomes the LookupString2 value.
            Name = name ?? Texts.LookupString2();
            Value = value ?? Texts.LookupString2();
            Path = Name;
        }

        /// <summary>
        /// 添加子节点
        /// </summary>
        /// <param name="node">子节点</param>
        public void AddChild(TreeNode node)
        {
            if (node == null)
                return;

            if (Children == null)
            {
                Children = new List<TreeNode>();
            }

            // The child's Path is rebuilt from this node's Path and the LookupString36 separator.
            // UpdateChildPaths then refreshes every node below it, so a subtree added here gets
            // paths under this node all the way down.
            node.Parent = this;
            node.Path = Path + Texts.LookupString36() + node.Name;
            Children.Add(node);
            UpdateChildPaths(node);
        }
        /// <summary>
        /// 更新子节点的路径（无返回值，超快）
        /// </summary>
        /// <param name="node">子节点</param>
        static void UpdateChildPaths(TreeNode node)
        {
            if (node.Children == null) return;
            foreach (TreeNode dc in node.Children)
            {
                dc.Parent = node;
                // Each child's path is built from its parent's just-updated path before its own
                // children are visited, so the work grows with the size of the subtree.
                dc.Path = node.Path + Texts.LookupString36() + dc.Name;
                UpdateChildPaths(dc);
            }
        }

        #region 节点是否存在
        /// <summary>
        /// 根据路径判断节点是否存在
        /// </summary>
        /// <param name="path">路径</param>
        /// <returns></returns>
        public TreeNode FindByPath(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return null;
            }
            // Segments are split on '.', so a node whose name contains a dot cannot be reached
            // through the path methods.
            string[] paths = path.Split('.');
            return FindByPath(paths, 0);
        }
        /// <summary>
        /// 根据路径判断节点是否存在
        /// </summary>
        /// <param name="paths">路径集合</param>
        /// <param name="offset">索引偏移量</param>
        /// <returns></returns>
        TreeNode FindByPath(string[] paths, int offset)
        {
            // The first segment must equal this node's own name. For a root a with child b and
            // grandchild c, "a.b.c" returns c while "b.c" returns null. Comparison is ordinal and
            // case-sensitive.
            if (this.Name != paths[offset])
            {
                return null;
            }

            if (offset == paths.Length - 1)
            {
                return this;
            }

            if (Children == null)
            {
                return null;
            }
            offset++;
            // Every child with a matching name is tried in order, so if the first same-named
            // branch lacks the rest of the path, the search goes on with the next one.
            foreach (TreeNode node in Children)
            {
                if (node.Name == paths[offset])
                {
                    TreeNode result = node.FindByPath(paths, offset);
                    if (result != null)
                    {
                        return result;
                    }
                }
            }
            return null;
        }
        #endregion

        #region 节点是否存在
        /// <summary>
        /// 根据路径判断节点是否存在
        /// </summary>
        /// <param name="path">路径</param>
        /// <param name="value">节点的值</param>
        /// <returns></returns>
        public TreeNode FindByPathAndValue(string path, string value)
        {
            if (string.IsNullOrEmpty(path))
            {
                return null;
            }
            string[] paths = path.Split('.');
            return FindByPathAndValue(paths, value, 0);
        }

        /// <summary>
        /// 根据路径判断节点是否存在
        /// </summary>
        /// <param name="paths">路径集合</param>
        /// <param name="value">节点的值</param>
        /// <param name="offset">索引偏移量</param>
        /// <returns></returns>
        TreeNode FindByPathAndValue(string[] paths, string value, int offset)
        {
            if (this.Name != paths[offset])
            {
                return null;
            }

            if (offset == paths.Length - 1)
            { 
                // The value is compared only at the last segment. With root r holding two children
                // x with values 1 and 2, "r.x" with value "2" fails on the first x and returns the
                // second.
                if (this.Value == value)
                {
                    return this;
                }
                else
                {
                    return null;
                }
            }

            if (Children == null)
            {
                return null;
            }
            offset++;
            foreach (TreeNode node in Children)
            {
                if (node.Name == paths[offset])
                {
                    TreeNode result = node.FindByPathAndValue(paths, value, offset);
                    if (result != null)
                    {
                        return result;
                    }
                }
            }
            return null;
        }
        #endregion

        #region 根据路径加入节点
        /// <summary>
        /// 根据路径加入子节点
        /// </summary>
        /// <param name="path">路径</param>
        /// <returns>最后一个子节点</returns>
        public TreeNode GetOrCreate(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return null;
            }
            string[] paths = path.Split('.');
            return GetOrCreate(paths, 0);
        }

        /// <summary>
        /// 根据路径加入子节点
        /// </summary>
        /// <param name="paths">路径集合</param>
        /// <param name="offset">当前索引偏移量</param>
        /// <returns>最后一个子节点</returns>
        TreeNode GetOrCreate(string[] paths, int offset)
        {
            // As with FindByPath, a first segment that differs from this node's name returns null
            // and nothing is created.
            if (Name != paths[offset])
            {
                return null;
            }

            if (offset == paths.Length - 1)
            {
                return this;
            }

            offset++;

            if (Children == null)
            {
                Children = new List<TreeNode>();
            }

            // Only the first child with a matching name is followed; unlike FindByPath, later
            // siblings are not tried.
            foreach (TreeNode node in Children)
            {
                if (node.Name == paths[offset])
                {
                    return node.GetOrCreate(paths, offset);
                }
            }

            // A missing segment becomes a new child added through AddChild, so its Parent and Path
            // are set, and recursion continues with the remaining segments. For example, "a.b.c"
            // on a lone root a creates b, then c, and returns c.
            TreeNode names = new TreeNode(paths[offset]);
            AddChild(names);
            return names.GetOrCreate(paths, offset);
        }
        #endregion

        #region 更新已存在的节点
        /// <summary>
        /// 更新节点，节点不存在则不做处理
        /// </summary>
        /// <param name="path">节点路径</param>
        /// <param name="value">要更新的值</param>
        /// <returns>节点是否更新成功</returns>
        public bool TrySetValue(string path, string value)
        {
            TreeNode node = FindByPath(path);
            if (node != null)
            {
                // A null value is stored as the LookupString2 value so Value stays non-null;
                // nothing is created when the path is missing.
                node.Value = value ?? Texts.LookupString2();
                return true;
            }
            return false;
        }
        #endregion

        #region 获取节点的值
        /// <summary>
        /// 获取节点的值（若不存在返回空，区分大小写）
        /// </summary>
        /// <param name="path">节点路径</param>
        /// <returns>返回节点的值</returns>
        public string GetValue(string path)
        {
            TreeNode node = FindByPath(path);
            if (node != null)
            {
                return node.Value;
            }
            // Null signals a missing node, which callers can tell apart from a found node's value.
            return null;
        }
        #endregion

        #region 更新节点，节点不存在，则最后一个节点创建
        /// <summary>
        /// 更新节点，节点不存在，则最后一个节点创建
        /// </summary>
        /// <param name="path">节点路径</param>
        /// <param name="value">要更新的值</param>
        /// <returns>节点是否创建成功</returns>
        public bool SetValueCreating(string path, string value)
        {
            // The path is created as needed, so this returns false only when the path is null or
            // empty or its first segment does not match this node's name.
            TreeNode node = GetOrCreate(path);
            if (node != null)
            {
                node.Value = value ?? Texts.LookupString2();
                return true;
            }
            return false;
        }
        #endregion

        #region 获取节点的值
        /// <summary>
        /// 获取节点的值（节点不存在则按路径创建，区分大小写）
        /// </summary>
        /// <param name="path">节点路径</param>
        /// <returns>返回节点的值</returns>
        public string GetValueCreating(string path)
        {
            // Reading creates any missing nodes on the path as a side effect, and a newly created
            // node returns its initial Value.
            TreeNode node = GetOrCreate(path);
            if (node != null)
            {
                return node.Value;
            }
            return null;
        }
        #endregion

        #region 通过子节点名称查找子节点
        /// <summary>
        /// 通过子节点名称查找第一个出现的子节点，子节点将不再处理
        /// </summary>
        /// <param name="name">节点名称</param>
        /// <returns>一个子节点（不存在返回null）</returns>
        public TreeNode FindFirstByName(string name)
        {
            // The search is depth-first and pre-order, starting with this node itself, so the
            // first match in that order is returned.
            if (Name == name)
            {
                return this;
            }
            if (Children == null)
            {
                return null;
            }
            foreach (TreeNode node in Children)
            {
                TreeNode result = node.FindFirstByName(name);
                if (result != null)
                {
                    return result;
                }
            }
            return null;
        }
        #endregion

        #region 更新节点（若不存在，则创建）
        /// <summary>
        /// 更新节点（若不存在，则创建）
        /// </summary>
        /// <param name="name">节点名称</param>
        /// <param name="value">要更新的值</param>
        public void SetValueOrAdd(string name, string value)
        {
            // The whole subtree, this node included, is searched. Only when no node has the name
            // is a new node added, and then as a direct child of this node.
            TreeNode node = FindFirstByName(name);
            if (node != null)
            {
                node.Value = value ?? Texts.LookupString2();
            }
            else
            {
                AddChild(new TreeNode(name, value));
            }
        }
        #endregion

        #region 通过子节点名称获取节点的值
        /// <summary>
        /// 通过子节点名称获取节点的值
        /// </summary>
        /// <param name="name">节点名称</param>
        /// <returns>返回节点值（区分大小写）</returns>
        public string GetFirstValue(string name)
        {
            TreeNode node = FindFirstByName(name);
            if (node != null)
            {
                return node.Value;
            }
            return null;
        }
        #endregion

        static string EscapeValue(string value)
        {
            if (string.IsNullOrEmpty(value)) return Texts.LookupString2();
            System.Text.StringBuilder sb = new System.Text.StringBuilder(value.Length + 4);
            for (int i = 0; i < value.Length; i++)
            {
                // A backslash is placed before backslash, double quote, square brackets, bar and
                // colon, which covers the quote, bracket and bar characters Serialize writes as
                // structure; for example, a"b becomes a\"b.
                char c = value[i];
                // 只有这些特定字符需要转义
                if (c == '\\' || c == '"' || c == '[' || c == ']' || c == '|' || c == ':')
                    sb.Append('\\');
                sb.Append(c);
            }
            return sb.ToString();
        }

        #region 序列化本节点
        /// <summary>
        /// 序列化本节点
        /// </summary>
        /// <returns>返回本节点所有数据的序列化</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            Serialize(sb);
            return sb.ToString();
        }
        #endregion

        #region 序列化本节点
        /// <summary>
        /// 序列化本节点
        /// </summary>
        /// <param name="stringBuilder">字符串对象</param>
        void Serialize(StringBuilder stringBuilder)
        {
            // Each node is written as its quoted, escaped name, the StringEntry1227 separator and
            // its escaped value. If it has children, their records follow inside square brackets,
            // and a closing bar ends the node. A root r with one leaf a gives the r record, '[',
            // the a record with its bar, ']', and a final bar.
            stringBuilder.Append('"').Append(EscapeValue(Name)).Append(Texts.StringEntry1227()).Append(EscapeValue(Value)).Append('"');
            if (Children != null && Children.Count > 0)
            {
                stringBuilder.Append('[');
                foreach (TreeNode dc in Children)
                {
                    dc.Serialize(stringBuilder);
                }
                stringBuilder.Append(']');
            }
            stringBuilder.Append('|');
        }
        #endregion

        #region 序列化输出 - 格式化输出（只用于显示、调试）
        /// <summary>
        /// 序列化输出
        /// </summary>
        /// <returns>返回树中所有数据的序列化结果</returns>
        public string ToTreeText()
        {
            return FormatTree(Texts.LookupString2(), false);
        }
        /// <summary>
        /// 序列化输出
        /// </summary>
        /// <param name="charStr">输出分隔符（补充）</param>
        /// <param name="ishandcopy">是否是最后一个子元素</param>
        /// <returns>返回树种所有数据的序列化分隔符</returns>
        public string FormatTree(string charStr, bool ishandcopy)
        {
            StringBuilder stringBuilder = new StringBuilder();
            FormatTree(stringBuilder, charStr, ishandcopy);
            return stringBuilder.ToString();
        }

        /// <summary>
        /// 序列化输出
        /// </summary>
        /// <param name="stringBuilder">文本字符串对象</param>
        /// <param name="charStr">输出分隔符号（补充）</param>
        /// <param name="ishandcopy">是否是最后一个子元素</param>
        void FormatTree(StringBuilder stringBuilder, string charStr, bool ishandcopy)
        {
            stringBuilder.Append(charStr).Append(this.Name);
            if (!string.IsNullOrEmpty(Value))
            {
                stringBuilder.Append(Texts.GetCachedString1012()).Append(this.Value);
            }
            stringBuilder.Append(Texts.LookupString37());

            // For the last child of its parent, the last three characters of the inherited prefix
            // are swapped for LookupString43; prefixes of three characters or fewer are left as
            // they are.
            if (ishandcopy && charStr.Length > 3)
            {
                charStr = charStr.Substring(0, charStr.Length - 3) + Texts.LookupString43();
            }

            // 判断当前节点下是否有子节点，如果有则进行迭代
            if (Children == null || Children.Count == 0)
            {
                return;
            }
            // Before the children are drawn, the last two characters of the prefix are replaced by
            // GetString572 and each StringEntry1228 is replaced by LookupString27. Each child then
            // gets this prefix plus StringEntry1229.
            if (charStr.Length > 2)
            {
                charStr = charStr.Substring(0, charStr.Length - 2) + Texts.GetString572();
            }

            charStr = charStr.Replace(Texts.StringEntry1228(), Texts.LookupString27());

            // 列出所有子节点
            int ls = 1;
            foreach (TreeNode dc in Children)
            {
                // isf marks the last child. After it, unless this node was itself drawn as a last
                // child, a line holding only the prefix is added as a separator.
                bool isf = ls == Children.Count;
                dc.FormatTree(stringBuilder, charStr + Texts.StringEntry1229(), isf);
                if (!ishandcopy & isf)
                {
                    stringBuilder.Append(charStr).Append(Texts.LookupString37());
                }
                ls++;
            }
        }
        #endregion

        #region 新的序列化保存方法，利用流方式写入（超大文件保存使用）
        /// <summary>
        /// 把XmlRoot输出到文件
        /// </summary>
        /// <param name="filepath">文件保存路径</param>
        public void SaveXmlFile(string filepath)
        {
            // The writer is closed even when writing throws. An exception from Close is swallowed
            // only after a failed write, so it cannot replace the write exception.
            IndentedFileWriter writer = new IndentedFileWriter(filepath);
            bool written = false;
            try
            {
                WriteTo(writer);
                written = true;
            }
            finally
            {
                try { writer.Close(); } catch { if (written) throw; }
            }
        }

        /// <summary>
        /// 把XmlRoot输出到流
        /// </summary>
        /// <param name="stream">文件写入对象</param>
        void WriteTo(IndentedFileWriter stream)
        {
            // A node with children is written as an open and close pair around them, and its own
            // Value is not written; a leaf is written as a single element carrying its Value.
            if (Children != null && Children.Count > 0)
            {
                stream.WriteOpen(Name);
                foreach (TreeNode peerNode in this.Children)
                {
                    peerNode.WriteTo(stream);
                }
                stream.WriteClose(Name);
            }
            else
            {
                stream.WriteOpen(Name, Value);
            }
        }
        #endregion

        #region 新的结点序列化输出方法，序列化输出为XML本文，类似AJAX的XML数据传输格式
        /// <summary>
        /// 序列化输出XML的文本数据，不包括XML描述符
        /// </summary>
        /// <returns>XML的文本数据</returns>
        public string ToSerializedString()
        {
            OutputBuffer iEfficiencyXmlSer = new OutputBuffer();
            WriteTo(iEfficiencyXmlSer);
            return iEfficiencyXmlSer.ToString();
        }
        /// <summary>
        /// 序列化输出文本数据
        /// </summary>
        /// <param name="stream">XML编辑类</param>
        void WriteTo(OutputBuffer stream)
        {
            // Same shape as the file version: only leaves carry their Value into the output.
            if (Children != null && Children.Count > 0)
            {
                stream.AppendLine(Name);
                foreach (TreeNode peerNode in this.Children)
                {
                    peerNode.WriteTo(stream);
                }
                stream.CloseLine(Name);
            }
            else
            {
                // A null Value is replaced before writing; the value is escaped as SaveXmlFile does.
                stream.AppendAttributeLine(Name, IndentedFileWriter.Escape(Value ?? Texts.LookupString2()));
            }
        }
        #endregion

        #region 从XML文件构建
        /// <summary>
        /// 从XML文件构建新的XmlRoot，XmlRoot节点一定是XML描述符下的第一个元素，根节点
        /// </summary>
        /// <param name="filepath">XML文件的路径</param>
        public void LoadFile(string filepath)
        {
            // A missing file leaves the tree untouched. Otherwise Reset clears the tree before
            // parsing, so loaded content replaces what was there instead of merging with it.
            if (!File.Exists(filepath))
            {
                return;
            }
            Reset();
            Build(new TagParser(filepath));
        }
        #endregion

        #region 从文本构建
        /// <summary>
        /// 从XML语义文本构建新的XmlRoot，XmlRoot节点一定是XML描述符下的第一个元素，根节点
        /// </summary>
        /// <param name="xml">XML语义文本</param>
        public void LoadText(string xml)
        {
            if (string.IsNullOrEmpty(xml)) return;
            // The text is written to a uniquely named UTF-8 file in the temp folder and parsed
            // through LoadFile. The file is removed in finally even if parsing throws, and a
            // failed delete is ignored.
            string tempPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), Texts.StringEntry1230() + Guid.NewGuid().ToString(Texts.GetCachedString985()) + Texts.StringEntry1231());
            try
            {
                File.WriteAllText(tempPath, xml, Encoding.UTF8);
                LoadFile(tempPath);
            }
            finally { try { if (File.Exists(tempPath)) File.Delete(tempPath); } catch { } }
        }
        #endregion

        #region 从XML文件构建
        /// <summary>
        /// 从XML文件构建新的XmlRoot，新的节点一定是XML描述符下的第一个元素，根节点
        /// </summary>
        /// <param name="filepath">文件的路径</param>
        /// <returns>构建新的XmlRoot对象</returns>
        public static TreeNode FromFile(string filepath)
        {
            // A missing file yields a default-constructed node, not null.
            TreeNode xml = new TreeNode();
            xml.LoadFile(filepath);
            return xml;
        }
        #endregion

        #region 从文本构建
        /// <summary>
        /// 从XML语义文本构建新的XmlRoot，XmlRoot节点一定是XML描述符下的第一个元素，根节点
        /// </summary>
        /// <param name="xml">XML语义文本</param>
        /// <returns>构建新的XmlRoot对象</returns>
        public static TreeNode FromText(string xml)
        {
            TreeNode node = new TreeNode();
            node.LoadText(xml);
            return node;
        }
        #endregion

        /// <summary>
        /// 清除现有xmlRoot属性值设为空字节点
        /// </summary>
        void Reset()
        {
            Name = Texts.LookupString2();
            Value = Texts.LookupString2();
            Path = Texts.LookupString2();
            Parent = null;
            // A fresh Children list replaces the old one, and the cursor state is reset so that
            // the first start event renames this node instead of adding a child.
            Children = new List<TreeNode>();
            cursor = this;
            isFirstMove = true;
        }

        #region 实际构建XML文档
        void Build(TagParser parser)
        {
            // The handlers are removed in finally so the parser holds no reference to this tree
            // after Parse, even when parsing throws.
            parser.AddElementStarted(OnElementStarted);
            parser.AddElementEnded(this.OnElementEnded);
            try
            {
                parser.Parse();
            }
            finally
            {
                parser.RemoveElementStarted(OnElementStarted);
                parser.RemoveElementEnded(this.OnElementEnded);
            }
        }
        #endregion

        #region 元素事件
        void OnElementStarted(object sender, EventArgs args)
        {
            TagParser parser = (TagParser)sender;
            // The first start event names this node itself as the root. Every later one adds a
            // child under the cursor and moves the cursor down to it.
            if (isFirstMove)
            {
                cursor.Name = parser.Name;
                cursor.Path = parser.Name;
                cursor.Parent = null;
                isFirstMove = false;
                return;
            }
            TreeNode newNode = new TreeNode();
            newNode.Name = parser.Name;

            //在已有的节点下，增加子节点
            cursor.AddChild(newNode);
            cursor = newNode;
        }
        #endregion

        #region 元素值事件
        void OnElementEnded(object sender, EventArgs args)
        {
            TagParser parser = (TagParser)sender;
            if (cursor == null) return;
            // When an element ends, its Value is set from the parser's trimmed Text and the cursor
            // moves to its parent. After the root ends, the cursor becomes null because the root's
            // Parent was cleared, and any further end events are ignored.
            cursor.Value = Texts.LookupString2();
            if (parser.Text != null) cursor.Value = parser.Text.Trim();

            //这里是比较关键，元素值属于上一级节点，
            cursor = cursor.Parent;
        }
        #endregion

        #region 输出示例
        /// <summary>
        /// 输出示例
        /// </summary>
        public static void RunDemo()
        {
            // Builds a small tree, saves it to a temp file and reads it back, round-trips it
            // through ToSerializedString and FromText, and prints each result with ToTreeText. The
            // temp file is deleted in finally, and a failed delete is ignored.
            string xml = System.IO.Path.Combine(System.IO.Path.GetTempPath(), Texts.StringEntry1232());

            try
            {
                TreeNode tree = new TreeNode() { Name = Texts.StringEntry1233(), Value = Texts.StringEntry1234() };
                TreeNode name = new TreeNode(Texts.StringEntry1235(), Texts.StringEntry1236());
                TreeNode frist = new TreeNode(Texts.StringEntry1235(), Texts.StringEntry1237());
                TreeNode first_name = new TreeNode(Texts.StringEntry1238(), Texts.StringEntry1239());
                TreeNode last_name = new TreeNode(Texts.StringEntry1238(), Texts.StringEntry1240());
                TreeNode last = new TreeNode(Texts.StringEntry1238(), Texts.StringEntry1241());
                tree.AddChild(name);
                tree.AddChild(frist);
                name.AddChild(first_name);
                frist.AddChild(last_name);
                frist.AddChild(last);

                tree.SaveXmlFile(xml);
                Console.WriteLine(Texts.StringEntry1242());
                Console.WriteLine(tree.ToTreeText());

                TreeNode treeReader = TreeNode.FromFile(xml);
                Console.WriteLine(Texts.StringEntry1243());
                Console.WriteLine(treeReader.ToTreeText());

                string xmlText = tree.ToSerializedString();
                Console.WriteLine(Texts.StringEntry1244() + xmlText);
                TreeNode peerNode = TreeNode.FromText(xmlText);
                Console.WriteLine(Texts.StringEntry1245());
                Console.WriteLine(peerNode.ToTreeText());

                TreeNode node = tree.FindByPathAndValue(Texts.StringEntry1246(), Texts.StringEntry1240());
                if (node != null)
                {
                    Console.WriteLine(Texts.StringEntry1247());
                    // The parent of the found node is printed, showing the branch that holds the
                    // match.
                    TreeNode root = node.Parent;
                    Console.WriteLine(Texts.StringEntry1248() + root.ToTreeText());
                }
                else
                {
                    Console.WriteLine(Texts.StringEntry1249());
                }
            }
            finally 
            { 
                try 
                { 
                    if (File.Exists(xml))
                    {
                        File.Delete(xml);
                    }
                } 
                catch { } 
            }
        }
        #endregion

        ///<summary>
        ///用于创建子节点的游标指向
        ///</summary>
        private TreeNode cursor;

        ///<summary>
        ///游标是否是创建后的第一次移动
        ///</summary>
        private bool isFirstMove;
    }
}
