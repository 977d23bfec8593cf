/*
 * Lets worker threads read and change Windows Forms controls by running each operation on the
 * thread that owns the control. Every public method checks InvokeRequired on a control. When it is
 * true, the method runs a private static worker through Control.Invoke using a delegate type of
 * matching signature; otherwise it calls the worker directly, so the same method works from either
 * thread. Invoke is synchronous, so callers block until the UI thread has run the worker, and
 * return values and exceptions come back to them. Tree nodes, list items, image lists and status
 * labels have no InvokeRequired of their own, so their methods take an owning control to pick the
 * thread. Most logic beyond one-line wrappers sits in the tree path search and the list sub-item
 * matching.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Drawing;

namespace SharpUtils
{
    //-------------------------------------------------------------------------------------------------
    // This class contains delegates for updating UI from a thread different than the gui one.
    //-------------------------------------------------------------------------------------------------

    class DelegatesUI
    {
        //TreeView------------------------
        //--------------------------------
        delegate void _TVBeginUpdate(TreeView tv);
        /// <summary>
        /// Worker for the pattern every section repeats: a private static method that touches the
        /// control directly, a private delegate type with the same signature, and a public wrapper
        /// that decides whether to marshal.
        /// </summary>
        static void _tvBeginUpdate(TreeView tv)
        {
            // Suspends repainting so a batch of node changes draws once; the tree stays frozen
            // until TVEndUpdate is called, so every TVBeginUpdate needs a matching TVEndUpdate.
            tv.BeginUpdate();
        }
        /// <summary>
        /// Returns only after the work is done on the UI thread, so a following call from the same
        /// worker sees the control already updated.
        /// </summary>
        public static void TVBeginUpdate(TreeView tv)
        {
            // InvokeRequired is true when the caller is not on the thread that created the
            // control's handle. Invoke then hands the delegate to that thread and waits, passing
            // the trailing arguments through its params array; their count and types must match
            // the delegate, or the call fails at run time.
            if (tv.InvokeRequired)
                tv.Invoke(new _TVBeginUpdate(_tvBeginUpdate), tv);
            else
                _tvBeginUpdate(tv);
        }
        //--------------------------------
        delegate void _TVEndUpdate(TreeView tv);
        static void _tvEndUpdate(TreeView tv)
        {
            // Resumes painting after TVBeginUpdate and redraws the tree with all changes made in
            // between.
            tv.EndUpdate();
        }
        public static void TVEndUpdate(TreeView tv)
        {
            if (tv.InvokeRequired)
                tv.Invoke(new _TVEndUpdate(_tvEndUpdate), tv);
            else
                _tvEndUpdate(tv);
        }
        //--------------------------------
        delegate void _TVClearNodes(TreeView tv);
        static void _tvClearNodes(TreeView tv)
        {
            // Clears only the root-level collection, which discards every descendant along with
            // it.
            tv.Nodes.Clear();
        }
        public static void TVClearNodes(TreeView tv)
        {
            if (tv.InvokeRequired)
                tv.Invoke(new _TVClearNodes(_tvClearNodes), tv);
            else
                _tvClearNodes(tv);
        }
        //--------------------------------
        delegate void _TVExpand(TreeView tv);
        static void _tvExpand(TreeView tv)
        {
            tv.ExpandAll();
        }
        public static void TVExpand(TreeView tv)
        {
            if (tv.InvokeRequired)
                tv.Invoke(new _TVExpand(_tvExpand), tv);
            else
                _tvExpand(tv);
        }
        //--------------------------------
        delegate void _TVSort(TreeView tv);
        static void _tvSort(TreeView tv)
        {
            // Reorders the whole tree; without a TreeViewNodeSorter the order is alphabetical by
            // node text.
            tv.Sort();
        }
        public static void TVSort(TreeView tv)
        {
            if (tv.InvokeRequired)
                tv.Invoke(new _TVSort(_tvSort), tv);
            else
                _tvSort(tv);
        }
        //--------------------------------
        /// <summary>
        /// Selects which image-list property a SetImageList call assigns. Each control honors
        /// only the members it has.
        /// </summary>
        public enum IML_TYPE
        {
            BASE,
            SMALL,
            LARGE,
            STATE
        }
        delegate void _TVSetImageList(TreeView tv, ImageList iml, IML_TYPE type);
        static void _tvSetImageList
            (TreeView tv, ImageList iml, IML_TYPE type)
        {
            // TreeView has only ImageList and StateImageList, so SMALL and LARGE reach the default
            // branch and the call changes nothing.
            switch (type)
            {
                case IML_TYPE.BASE: tv.ImageList = iml; break;
                case IML_TYPE.STATE: tv.StateImageList = iml; break;
                default: return;
            }
        }
        public static void TVSetImageList
            (TreeView tv, ImageList iml, IML_TYPE type)
        {
            if (tv.InvokeRequired)
                tv.Invoke(new _TVSetImageList(_tvSetImageList), tv, iml, type);
            else
                _tvSetImageList(tv, iml, type);
        }
        //--------------------------------
        public static TreeNode TVCreatePath
            (TreeView tv, string path, string image_key)
        {
            // Passing true for create_path makes the search add any segment it cannot find, so the
            // result is a node rather than null; image_key is applied only to nodes this call
            // creates.
            if (tv.InvokeRequired)
            {
                // Invoke runs the search synchronously on the UI thread and blocks this thread
                // until it finishes. Invoke returns the TreeNode as object, hence the cast.
                return (TreeNode)tv.Invoke(
                    new _TVSearchByPath(TVSearchByPath),
                    tv, path, true, image_key);
            }
            else
                return TVSearchByPath(tv, path, true, image_key);
        }
        //--------------------------------
        // search by path in the tree
        // if path not exist return null
        //--------------------------------
        public static TreeNode TVSearchPath(TreeView tv, string path)
        {
            // Passing false for create_path turns the same search into a read-only lookup; the
            // empty image key is never used because no node is created.
            if (tv.InvokeRequired)
            {
                return (TreeNode)tv.Invoke(new _TVSearchByPath(TVSearchByPath)
                    , tv, path, false, "");
            }
            else
                return TVSearchByPath(tv, path, false, "");
        }
        //--------------------------------
        delegate TreeNode _TVSearchByPath(
            TreeView tv, string path, bool create_path, string image_key);
        /// <summary>
        /// Shared by TVCreatePath and TVSearchPath. It must run on the UI thread because Find and
        /// Add touch the control's nodes, and both callers ensure this through Invoke.
        /// </summary>
        static TreeNode TVSearchByPath(
            TreeView tv, string path, bool create_path, string image_key)
        {
            // Backslash and forward slash both separate segments and may be mixed: "root\dir/file"
            // splits into root, dir and file. Segment i is looked up one level below segment i-1,
            // starting at the tree's root nodes.
            string[] list = path.Split(new char[] { '\\', '/' });
            if (list.Length == 0)
                return null;
            return TNSearchByPath(
                ref list,
                0,
                tv.Nodes,
                create_path,
                image_key);
        }
        //--------------------------------
        private static TreeNode TNSearchByPath(ref string[] list,
            int list_index, TreeNodeCollection tnc, bool create_path, string image_key)
        {
            // Find with false compares against the Name (key) of direct children only. Matching
            // therefore uses Name, not the displayed Text, and deeper levels are reached solely
            // through the recursion below.
            string name = list[list_index];
            TreeNode[] node_array = tnc.Find(name, false);
            // The array is copied into a list so that a newly created node can be appended and
            // handled by the same code as found ones.
            List<TreeNode> node_list = new List<TreeNode>(node_array);

            // No child has this name. In lookup mode the path ends here; in create mode a node is
            // added and becomes the only candidate for the rest of the path.
            if (node_list.Count == 0)
            {
                if (!create_path)
                    return null;//end of path without found match node return null
                TreeNode node = new TreeNode();
                // Name and Text both take the segment, so a later Find on this path locates the
                // node by key and the user sees the same label.
                node.Name = name;
                node.Text = name;
                node.ImageKey = image_key;
                node.SelectedImageKey = image_key;
                // Adding before the recursion means the new node already belongs to tnc when its
                // own children are created below.
                tnc.Add(node);
                node_list.Add(node);
            }
            // On the last segment the first sibling with the name wins; among duplicate names, the
            // later ones are never returned as the end of a path.
            if (list_index == list.Length - 1)//end of path
                return node_list[0];
            else
            {
                // Siblings sharing a name are tried in order, depth first, so the search
                // backtracks. For "a/b" with two nodes named a where only the second has a child
                // b, the first recursion returns null and the second returns that b. In create
                // mode the first recursion always succeeds by creating the missing nodes, so later
                // duplicates are not visited.
                foreach (TreeNode node in node_list)
                {
                    TreeNode tn = TNSearchByPath(ref list,
                        list_index + 1, node.Nodes, create_path, image_key);
                    if (tn != null)
                        return tn;
                }
                // Reached when every same-named sibling failed deeper down, which in lookup mode
                // means a later segment is missing under all of them.
                return null;//path not found, return null
            }
        }
        //--------------------------------
        delegate TreeNode[] _TVSearch(TreeView tv, string txt, bool recur);
        static TreeNode[] _tvSearch(TreeView tv, string txt, bool recur)
        {
            // With recur true Find walks every descendant, otherwise only root nodes; all nodes
            // whose Name matches are returned, and an empty array means none matched.
            return tv.Nodes.Find(txt, recur);
        }
        public static TreeNode[] TVSearch(TreeView tv, string txt, bool recur)
        {
            if (tv.InvokeRequired)
            {
                return (TreeNode[])tv.Invoke(
                    new _TVSearch(_tvSearch),
                    tv, txt, recur);
            }
            else
            {
                return _tvSearch(tv, txt, recur);
            }
        }
        //--------------------------------
        delegate void _TVSelectNode(TreeView tv, TreeNode node);
        static void _tvSelectNode(TreeView tv, TreeNode node)
        {
            // Assigning null clears the selection.
            tv.SelectedNode = node;
        }
        public static void TVSelectNode(TreeView tv, TreeNode node)
        {
            if (tv.InvokeRequired)
                tv.Invoke(new _TVSelectNode(_tvSelectNode), tv, node);
            else
                _tvSelectNode(tv, node);
        }
        //--------------------------------
        delegate void _TVAddNode(TreeView tv, TreeNode tn);
        static void _tvAddNode(TreeView tv, TreeNode tn)
        {
            // Adds at the end of the root level; a TreeNode can have only one parent, so a node
            // already in a tree cannot be added again.
            tv.Nodes.Add(tn);
        }
        public static void TVAddNode(TreeView tv, TreeNode tn)
        {
            if (tv.InvokeRequired)
                tv.Invoke(new _TVAddNode(_tvAddNode), tv, tn);
            else
                _tvAddNode(tv, tn);
        }
        //--------------------------------
        delegate void _TNAddNode(TreeNode parent, TreeNode tn);
        static void _tnAddNode(TreeNode parent, TreeNode tn)
        {
            parent.Nodes.Add(tn);
        }
        public static void TNAddNode(TreeView tv, TreeNode parent, TreeNode tn)
        {
            // The tree only supplies the thread check and is not passed to the worker, which adds
            // tn under parent; parent should therefore belong to this tree so the work runs on the
            // right thread.
            if (tv.InvokeRequired)
                tv.Invoke(new _TNAddNode(_tnAddNode), parent, tn);
            else
                _tnAddNode(parent, tn);
        }
        //--------------------------------
        delegate TreeNode _TNGetParent(TreeNode tn);
        static TreeNode _tnGetParent(TreeNode tn)
        {
            // Parent is null for a root-level node, and the caller receives that null unchanged.
            return tn.Parent;
        }
        public static TreeNode TNGetParent(TreeView tv, TreeNode tn)
        {
            if (tv.InvokeRequired)
                return (TreeNode)tv.Invoke(new _TNGetParent(_tnGetParent), tn);
            else
                return _tnGetParent(tn);
        }
        //--------------------------------
        delegate void _TNClearNodes(TreeNode parent);
        static void _tnClearNodes(TreeNode parent)
        {
            // Removes the node's children only; parent itself stays in the tree.
            parent.Nodes.Clear();
        }
        public static void TNClearNodes(TreeView tv, TreeNode parent)
        {
            if (tv.InvokeRequired)
                tv.Invoke(new _TNClearNodes(_tnClearNodes), parent);
            else
                _tnClearNodes(parent);
        }
        //--------------------------------
        delegate void _TNRemove(TreeView tv, TreeNode node);
        static void _tnRemove(TreeView tv, TreeNode node)
        {
            // Already on the UI thread here, so the helpers are called directly instead of through
            // their public wrappers. A root-level node has no parent and is removed from the
            // tree's own collection instead.
            TreeNode parent = _tnGetParent(node);
            if (parent != null)
                _tncRemoveNode(parent.Nodes, node);
            else
                _tncRemoveNode(tv.Nodes, node);
        }
        public static void TNRemove(TreeView tv, TreeNode node)
        {
            if (tv.InvokeRequired)
                tv.Invoke(new _TNRemove(_tnRemove), tv, node);
            else
                _tnRemove(tv, node);
        }
        //--------------------------------
        delegate void _TNCRemoveNodeByIndex(TreeNodeCollection col, int index);
        static void _tncRemoveNodeByIndex(TreeNodeCollection col, int index)
        {
            // RemoveAt throws for an index outside 0..Count-1; on the Invoke path the exception
            // reaches the calling thread.
            col.RemoveAt(index);
        }
        /// <summary>
        /// Shares its name with the node overload below; an int argument selects this one.
        /// </summary>
        public static void TNCRemoveNode(TreeView tv, TreeNodeCollection col, int index)
        {
            if (tv.InvokeRequired)
                tv.Invoke(new _TNCRemoveNodeByIndex(_tncRemoveNodeByIndex), col, index);
            else
                _tncRemoveNodeByIndex(col, index);
        }
        //--------------------------------
        delegate void _TNCRemoveNode(TreeNodeCollection col, TreeNode node);
        static void _tncRemoveNode(TreeNodeCollection col, TreeNode node)
        {
            col.Remove(node);
        }
        public static void TNCRemoveNode(TreeView tv, TreeNodeCollection col, TreeNode node)
        {
            if (tv.InvokeRequired)
                tv.Invoke(new _TNCRemoveNode(_tncRemoveNode), col, node);
            else
                _tncRemoveNode(col, node);
        }
        //--------------------------------
        //--------------------------------
        // CheckBox-------------------------
        //--------------------------------
        delegate CheckState _CBGetState(CheckBox cb);
        static CheckState _cbGetState(CheckBox cb)
        {
            // CheckState keeps the indeterminate state, which the Checked property would report as
            // true.
            return cb.CheckState;
        }
        public static CheckState CBGetState(CheckBox cb)
        {
            // Invoke returns the enum boxed as object, and the cast unboxes it.
            if (cb.InvokeRequired)
                return (CheckState)cb.Invoke(new _CBGetState(_cbGetState), cb);
            else
                return _cbGetState(cb);
        }
        //--------------------------------
        //--------------------------------
        // ListBox-------------------------
        //--------------------------------
        delegate void _LBAddItem(ListBox lb, string txt);
        static void _lbAddItem(ListBox lb, string txt)
        {
            // The string itself becomes the item, so it is also what the list displays.
            lb.Items.Add(txt);
        }
        public static void LBAddItem(ListBox lb, string txt)
        {
            if (lb.InvokeRequired)
                lb.Invoke(new _LBAddItem(_lbAddItem), lb, txt);
            else
                _lbAddItem(lb, txt);
        }
        //--------------------------------
        //ListView------------------------
        //--------------------------------
        delegate void _LVBeginUpdate(ListView lv);
        static void _lvBeginUpdate(ListView lv)
        {
            // Suspends list redraw until LVEndUpdate; every LVBeginUpdate needs a matching
            // LVEndUpdate or the list stops repainting.
            lv.BeginUpdate();
        }
        public static void LVBeginUpdate(ListView lv)
        {
            if (lv.InvokeRequired)
                lv.Invoke(new _LVBeginUpdate(_lvBeginUpdate), lv);
            else
                _lvBeginUpdate(lv);
        }
        //--------------------------------
        delegate void _LVEndUpdate(ListView lv);
        static void _lvEndUpdate(ListView lv)
        {
            lv.EndUpdate();
        }
        public static void LVEndUpdate(ListView lv)
        {
            if (lv.InvokeRequired)
                lv.Invoke(new _LVEndUpdate(_lvEndUpdate), lv);
            else
                _lvEndUpdate(lv);
        }
        //--------------------------------
        delegate void _LVSetImageList(
            ListView lv, ImageList iml, IML_TYPE type);
        static void _lvSetImageList(
            ListView lv, ImageList iml, IML_TYPE type)
        {
            // ListView has no plain ImageList property, so BASE falls to the default branch and
            // nothing is assigned.
            switch (type)
            {
                case IML_TYPE.SMALL: lv.SmallImageList = iml; break;
                case IML_TYPE.LARGE: lv.LargeImageList = iml; break;
                case IML_TYPE.STATE: lv.StateImageList = iml; break;
                default: return;
            }
        }
        public static void LVSetImageList(ListView lv, ImageList iml, IML_TYPE type)
        {
            if (lv.InvokeRequired)
                lv.Invoke(new _LVSetImageList(_lvSetImageList), lv, iml, type);
            else
                _lvSetImageList(lv, iml, type);
        }
        //--------------------------------
        delegate void _LVAutoResize(ListView lv);
        static void _lvAutoResize(ListView lv)
        {
            // ColumnContent sizes each column to its widest item text, so a header wider than its
            // content may be cut off.
            lv.AutoResizeColumns(ColumnHeaderAutoResizeStyle.ColumnContent);
        }
        public static void LVAutoResize(ListView lv)
        {
            if (lv.InvokeRequired)
                lv.Invoke(new _LVAutoResize(_lvAutoResize), lv);
            else
                _lvAutoResize(lv);
        }
        //--------------------------------
        delegate void _LVAddItem(ListView lv, ListViewItem item);
        static void _lvAddItem(ListView lv, ListViewItem item)
        {
            // A ListViewItem can belong to only one list, and adding one that already does makes
            // the control throw.
            lv.Items.Add(item);
        }
        public static void LVAddItem(ListView lv, ListViewItem item)
        {
            if (lv.InvokeRequired)
                lv.Invoke(new _LVAddItem(_lvAddItem), lv, item);
            else
                _lvAddItem(lv, item);
        }
        //--------------------------------
        delegate void _LVAddCol(
            ListView lv, string text, int width, HorizontalAlignment align);
        static void _lvAddCol(
            ListView lv, string text, int width, HorizontalAlignment align)
        {
            // Width is in pixels; align sets how the column's text is aligned.
            lv.Columns.Add(text, width, align);
        }
        public static void LVAddCol(
            ListView lv, string text, int width, HorizontalAlignment align)
        {
            if (lv.InvokeRequired)
                lv.Invoke(new _LVAddCol(_lvAddCol), lv, text, width, align);
            else
                _lvAddCol(lv, text, width, align);
        }
        //--------------------------------
        delegate void _LVRemoveItem(ListView lv, ListViewItem item);
        static void _lvRemoveItem(ListView lv, ListViewItem item)
        {
            lv.Items.Remove(item);
        }
        public static void LVRemoveItem(ListView lv, ListViewItem item)
        {
            if (lv.InvokeRequired)
                lv.Invoke(new _LVRemoveItem(_lvRemoveItem), lv, item);
            else
                _lvRemoveItem(lv, item);
        }
        //--------------------------------
        delegate void _LVRemoveItemByIndex(ListView lv, int index);
        static void _lvRemoveItemByIndex(ListView lv, int index)
        {
            // Indices at or beyond Count are ignored, so removing index 5 from a four-item list
            // does nothing.
            if (index < lv.Items.Count)
                lv.Items.RemoveAt(index);
        }
        public static void LVRemoveItemByIndex(ListView lv, int index)
        {
            if (lv.InvokeRequired)
                lv.Invoke(new _LVRemoveItemByIndex(_lvRemoveItemByIndex), lv, index);
            else
                _lvRemoveItemByIndex(lv, index);
        }
        //--------------------------------
        delegate ListViewItem _LVFindItemByMatchingSubtexts(
            ListView lv, Dictionary<int, string> subtexts);
        static ListViewItem _lvFindItemByMatchingSubtexts(
            ListView lv, Dictionary<int, string> subtexts)
        {
            // Stays null when no item matches, including when the list is empty.
            ListViewItem item_ref = null;
            // Items are scanned in collection order and the first full match wins. Every key in
            // subtexts must match: with {0:"a", 2:"x"}, an item whose sub-item texts are a, b, x
            // matches, while one with only a and b fails because index 2 is not below its count of
            // 2. An empty dictionary matches the first item.
            foreach (ListViewItem item in lv.Items)
            {
                bool match = true;
                foreach (int subitem_index in subtexts.Keys)
                {
                    // Checked before indexing, so an item with too few sub-items fails the match
                    // instead of throwing.
                    if (subitem_index >= item.SubItems.Count)
                    {
                        match = false;
                        break;
                    }
                    string text = "";
                    // TryGetValue cannot miss here because the key comes from the same dictionary.
                    // The comparison is exact and case-sensitive, and sub-item 0 is the item's own
                    // text.
                    if (!subtexts.TryGetValue(subitem_index, out text) ||
                        item.SubItems[subitem_index].Text != text)
                    {
                        match = false;
                        break;
                    }
                }
                if (match)
                {
                    item_ref = item;
                    break;
                }
            }
            return item_ref;
        }
        public static ListViewItem LVFindItemByMatchingSubtexts(
            ListView lv, Dictionary<int, string> subtexts)
        {
            // A null result from Invoke casts to a null ListViewItem, so no match comes back as
            // null on either path.
            if (lv.InvokeRequired)
                return (ListViewItem)lv.Invoke(
                    new _LVFindItemByMatchingSubtexts(_lvFindItemByMatchingSubtexts),
                    lv, subtexts);
            else
                return _lvFindItemByMatchingSubtexts(lv, subtexts);
        }
        //--------------------------------
        delegate void _LVRemoveItemByMatchingSubtexts(
            ListView lv, Dictionary<int, string> subtexts);
        static void _lvRemoveItemByMatchingSubtexts(
            ListView lv, Dictionary<int, string> subtexts)
        {
            // Search and removal run inside one Invoke, so no other UI message is handled between
            // finding the item and removing it; only the first match is removed.
            ListViewItem item = _lvFindItemByMatchingSubtexts(lv, subtexts);
            if (item != null)
                _lvRemoveItem(lv, item);
        }
        public static void LVRemoveItemByMatchingSubtexts(
            ListView lv, Dictionary<int, string> subtexts)
        {
            if (lv.InvokeRequired)
                lv.Invoke(new _LVRemoveItemByMatchingSubtexts(_lvRemoveItemByMatchingSubtexts),
                    lv, subtexts);
            else
                _lvRemoveItemByMatchingSubtexts(lv, subtexts);
        }
        //--------------------------------
        delegate void _LVRemoveItemByText(ListView lv, string text, bool subitems);
        static void _lvRemoveItemByText(
            ListView lv, string text, bool subitems)
        {
            // FindItemWithText starts at index 0 and matches items whose text begins with the
            // given text, also checking sub-item text when subitems is true. Only the first hit is
            // removed, so "ab" can remove an item named "abc".
            ListViewItem item = lv.FindItemWithText(text, subitems, 0);
            if (item != null)
                _lvRemoveItem(lv, item);
        }
        public static void LVRemoveItemByText(
            ListView lv, string text, bool subitems)
        {
            if (lv.InvokeRequired)
                lv.Invoke(new _LVRemoveItemByText(_lvRemoveItemByText), lv, text, subitems);
            else
                _lvRemoveItemByText(lv, text, subitems);
        }
        //--------------------------------
        delegate ListView.ListViewItemCollection _LVGetItems(ListView lv);
        static ListView.ListViewItemCollection _lvGetItems(ListView lv)
        {
            // Only fetching the collection goes through Invoke; reading or changing it afterwards
            // runs on whatever thread the caller is on.
            return lv.Items;
        }
        public static ListView.ListViewItemCollection LVGetItems(ListView lv)
        {
            if (lv.InvokeRequired)
                return (ListView.ListViewItemCollection)lv.Invoke(
                    new _LVGetItems(_lvGetItems), lv);
            else
                return _lvGetItems(lv);
        }
        //--------------------------------
        delegate int _LVGetItemsCount(ListView lv);
        static int _lvGetItemsCount(ListView lv)
        {
            return lv.Items.Count;
        }
        public static int LVGetItemsCount(ListView lv)
        {
            // Invoke returns the count boxed, so the cast unboxes it.
            if (lv.InvokeRequired)
                return (int)lv.Invoke(new _LVGetItemsCount(_lvGetItemsCount), lv);
            else
                return _lvGetItemsCount(lv);
        }
        //--------------------------------
        delegate ListViewItem _LVGetItemByIndex(ListView lv, int index);
        static ListViewItem _lvGetItemByIndex(ListView lv, int index)
        {
            // An index at or beyond Count yields null instead of an exception.
            if (lv.Items.Count > index)
                return lv.Items[index];
            else
                return null;
        }
        public static ListViewItem LVGetItemByIndex(ListView lv, int index)
        {
            if (lv.InvokeRequired)
                return (ListViewItem)lv.Invoke(new _LVGetItemByIndex(_lvGetItemByIndex), lv, index);
            else
                return _lvGetItemByIndex(lv, index);
        }
        //--------------------------------
        delegate ListViewItem _LVGetItemByText(ListView lv, int subitem, string text);
        static ListViewItem _lvGetItemByText(ListView lv, int subitem, string text)
        {
            // Any exception during the scan is swallowed and reported as null, the same result as
            // no match.
            try
            {
                // The first item whose chosen column equals text exactly wins; items with no
                // sub-item at that index are skipped.
                foreach (ListViewItem lvi in lv.Items)
                    if (subitem < lvi.SubItems.Count &&
                        lvi.SubItems[subitem].Text == text)
                        return lvi;
            }
            catch (Exception) { }
            return null;
        }
        public static ListViewItem LVGetItemByText(ListView lv, int subitem, string text)
        {
            if (lv.InvokeRequired)
                return (ListViewItem)lv.Invoke(new _LVGetItemByText(_lvGetItemByText), lv, subitem, text);
            else
                return _lvGetItemByText(lv, subitem, text);
        }
        //--------------------------------
        delegate void _LVClearItems(ListView lv);
        static void _lvClearItems(ListView lv)
        {
            // Removes items only; the columns stay in place.
            lv.Items.Clear();
        }
        public static void LVClearItems(ListView lv)
        {
            if (lv.InvokeRequired)
                lv.Invoke(new _LVClearItems(_lvClearItems), lv);
            else
                _lvClearItems(lv);
        }
        //--------------------------------
        delegate void _LVISetText(ListViewItem lvi, int subitem_index, string text);
        static void _lviSetText(ListViewItem lvi, int subitem_index, string text)
        {
            // Out-of-range indices are ignored; index 0 sets the item's own text.
            if (lvi.SubItems.Count > subitem_index)
                lvi.SubItems[subitem_index].Text = text;
        }
        public static void LVISetText(ListView lv, ListViewItem lvi, int subitem_index, string text)
        {
            // The item has no InvokeRequired, so the list that owns it selects the thread; lv
            // itself is not passed to the worker.
            if (lv.InvokeRequired)
                lv.Invoke(new _LVISetText(_lviSetText), lvi, subitem_index, text);
            else
                _lviSetText(lvi, subitem_index, text);
        }
        //--------------------------------
        delegate string _LVIGetText(ListViewItem lvi, int subitem_index);
        static string _lviGetText(ListViewItem lvi, int subitem_index)
        {
            // Returns an empty string, not null, for a missing sub-item, so callers get the same
            // result as for an empty cell.
            if (lvi.SubItems.Count > subitem_index)
                return lvi.SubItems[subitem_index].Text;
            else
                return string.Empty;
        }
        public static string LVIGetText(ListView lv, ListViewItem lvi, int subitem_index)
        {
            if (lv.InvokeRequired)
                return (string)lv.Invoke(new _LVIGetText(_lviGetText), lvi, subitem_index);
            else
                return _lviGetText(lvi, subitem_index);
        }

        //--------------------------------
        delegate void _LVISetSelected(ListViewItem lvi);
        static void _lviSetSelected(ListViewItem lvi)
        {
            // Only sets the item's Selected flag; scrolling it into view is left to LVIGiveFocus.
            lvi.Selected = true;
        }
        public static void LVISetSelected(ListView lv, ListViewItem lvi)
        {
            if (lv.InvokeRequired)
            {
                lv.Invoke(new _LVISetSelected(_lviSetSelected), lvi);
            }
            else
            {
                _lviSetSelected(lvi);
            }
        }
        //--------------------------------
        public enum ColorType
        {
            COLOR_BACK,
            COLOR_FORE
        }
        delegate void _LVISetColor(ListViewItem lvi, ColorType type, Color color);
        static void _lviSetColor(ListViewItem lvi, ColorType type, Color color)
        {
            // BACK sets the item's background and FORE its text color; with
            // UseItemStyleForSubItems left true, the colors apply to the whole row.
            switch (type)
            {
                case ColorType.COLOR_BACK: lvi.BackColor = color; break;
                case ColorType.COLOR_FORE: lvi.ForeColor = color; break;
                default: return;
            }
        }
        public static void LVISetColor(
            ListView lv, ListViewItem lvi, ColorType type, Color color)
        {
            if (lv.InvokeRequired)
                lv.Invoke(new _LVISetColor(_lviSetColor), lvi, type, color);
            else
                _lviSetColor(lvi, type, color);
        }
        //--------------------------------
        delegate void _LVIGiveFocus(ListViewItem lvi);
        static void _lviGiveFocus(ListViewItem lvi)
        {
            // EnsureVisible only scrolls the list so the item can be seen; it does not move
            // keyboard focus or change the selection.
            lvi.EnsureVisible();
        }
        public static void LVIGiveFocus(ListView lv, ListViewItem lvi)
        {
            if (lv.InvokeRequired)
                lv.Invoke(new _LVIGiveFocus(_lviGiveFocus), lvi);
            else
                _lviGiveFocus(lvi);
        }
        //--------------------------------
        delegate ListViewItem.ListViewSubItem _LVIGetSubItemByIndex(
            ListViewItem lvi, int subitem_index);
        static ListViewItem.ListViewSubItem _lviGetSubItemByIndex(
            ListViewItem lvi, int subitem_index)
        {
            // Returns null for an out-of-range index; check the result before handing it to
            // LVSIGetText, which reads Text directly.
            if (lvi.SubItems.Count > subitem_index)
                return lvi.SubItems[subitem_index];
            else
                return null;
        }
        public static ListViewItem.ListViewSubItem LVIGetSubItemByIndex(
            ListView lv, ListViewItem lvi, int subitem_index)
        {
            if (lv.InvokeRequired)
                return (ListViewItem.ListViewSubItem)lv.Invoke(
                    new _LVIGetSubItemByIndex(_lviGetSubItemByIndex),
                    lvi, subitem_index);
            else
                return _lviGetSubItemByIndex(lvi, subitem_index);
        }
        //--------------------------------
        delegate string _LVSIGetText(ListViewItem.ListViewSubItem lvsi);
        static string _lvsiGetText(ListViewItem.ListViewSubItem lvsi)
        {
            // The sub-item carries no control reference, so the list passed to the public method
            // is the only link to the right thread.
            return lvsi.Text;
        }
        public static string LVSIGetText(ListView lv, ListViewItem.ListViewSubItem lvsi)
        {
            if (lv.InvokeRequired)
                return (string)lv.Invoke(
                    new _LVSIGetText(_lvsiGetText),
                    lvsi);
            else
                return _lvsiGetText(lvsi);
        }
        //--------------------------------
        //--------------------------------
        //RichTextBox----------------------
        //--------------------------------
        delegate void _RTBClear(RichTextBox rtb);
        static void _rtbClear(RichTextBox rtb)
        {
            rtb.Clear();
        }
        public static void RTBClear(RichTextBox rtb)
        {
            if (rtb.InvokeRequired)
                rtb.Invoke(new _RTBClear(_rtbClear), rtb);
            else
                _rtbClear(rtb);
        }
        //--------------------------------
        delegate void _RTBAppend(RichTextBox rtb, string txt);
        static void _rtbAppend(RichTextBox rtb, string txt)
        {
            // AppendText adds txt at the end as given, with no newline of its own.
            rtb.AppendText(txt);
        }
        public static void RTBAppend(RichTextBox rtb, string txt)
        {
            if (rtb.InvokeRequired)
                rtb.Invoke(new _RTBAppend(_rtbAppend), rtb, txt);
            else
                _rtbAppend(rtb, txt);
        }
        //--------------------------------
        delegate string _RTBGetText(RichTextBox rtb);
        static string _rtbGetText(RichTextBox rtb)
        {
            // Text is the plain content without rich formatting.
            return rtb.Text;
        }
        public static string RTBGetText(RichTextBox rtb)
        {
            if (rtb.InvokeRequired)
                return (string)rtb.Invoke(new _RTBGetText(_rtbGetText), rtb);
            else
                return _rtbGetText(rtb);
        }
        //--------------------------------
        //General UI-----------------------
        //--------------------------------
        delegate void _FSetTitle(Form f, string txt);
        static void _fSetTitle(Form f, string txt)
        {
            // A form's Text is its title bar caption.
            f.Text = txt;
        }
        public static void FSetTitle(Form f, string txt)
        {
            if (f.InvokeRequired)
                f.Invoke(new _FSetTitle(_fSetTitle), f, txt);
            else
                _fSetTitle(f, txt);
        }
        //--------------------------------
        delegate void _BSetEnable(Button b, bool enable);
        static void _bSetEnable(Button b, bool enable)
        {
            b.Enabled = enable;
        }
        public static void BSetEnable(Button b, bool enable)
        {
            if (b.InvokeRequired)
                b.Invoke(new _BSetEnable(_bSetEnable), b, enable);
            else
                _bSetEnable(b, enable);
        }
        //--------------------------------
        delegate void _BSetText(Button b, string txt);
        static void _bSetText(Button b, string txt)
        {
            b.Text = txt;
        }
        public static void BSetText(Button b, string txt)
        {
            if (b.InvokeRequired)
                b.Invoke(new _BSetText(_bSetText), b, txt);
            else
                _bSetText(b, txt);
        }
        //--------------------------------
        delegate void _PBSetStyle(ProgressBar pb, ProgressBarStyle style);
        static void _pbSetStyle(ProgressBar pb, ProgressBarStyle style)
        {
            // With Marquee the bar animates continuously and Value has no visible effect.
            pb.Style = style;
        }
        public static void PBSetStyle(ProgressBar pb, ProgressBarStyle style)
        {
            if (pb.InvokeRequired)
                pb.Invoke(new _PBSetStyle(_pbSetStyle), pb, style);
            else
                _pbSetStyle(pb, style);
        }
        //--------------------------------
        delegate void _PBSetValue(ProgressBar pb, int value);
        static void _pbSetValue(ProgressBar pb, int value)
        {
            // Values outside Minimum..Maximum throw ArgumentOutOfRangeException, which Invoke
            // carries back to the calling thread.
            pb.Value = value;
        }
        public static void PBSetValue(ProgressBar pb, int value)
        {
            if (pb.InvokeRequired)
                pb.Invoke(new _PBSetValue(_pbSetValue), pb, value);
            else
                _pbSetValue(pb, value);
        }
        //--------------------------------
        // ImageList
        //--------------------------------
        delegate void _IMLClear(ImageList iml);
        /// <summary>
        /// Clearing also drops the keys, so ImageKey references from nodes or items find no image
        /// until images are added again.
        /// </summary>
        static void _imlClear(ImageList iml)
        {
            iml.Images.Clear();
        }
        /// <summary>
        /// ImageList is a component, not a control, so any control created on the UI thread serves
        /// to pick the thread.
        /// </summary>
        public static void IMLClear(Control c, ImageList iml)
        {
            if (c.InvokeRequired)
                c.Invoke(new _IMLClear(_imlClear), iml);
            else
                _imlClear(iml);
        }
        //--------------------------------
        delegate void _IMLAdd(ImageList iml, string key, Icon icon);
        static void _imlAdd(ImageList iml, string key, Icon icon)
        {
            // The key is what TreeNode.ImageKey and ListViewItem.ImageKey later refer to, which
            // ties this to the image_key that TVCreatePath assigns.
            iml.Images.Add(key, icon);
        }
        public static void IMLAdd(Control c, ImageList iml, string key, Icon icon)
        {
            if (c.InvokeRequired)
                c.Invoke(new _IMLAdd(_imlAdd), iml, key, icon);
            else
                _imlAdd(iml, key, icon);
        }
        //--------------------------------
        delegate void _IMLCopy(ImageList dest, ImageList src);
        static void _imlCopy(ImageList dest, ImageList src)
        {
            // Clearing first makes dest a copy of src instead of appending to what it held. Each
            // image is read by key and re-added under the same key, so key lookups keep working on
            // dest.
            dest.Images.Clear();
            foreach (string key in src.Images.Keys)
                dest.Images.Add(key, src.Images[key]);
        }
        public static void IMLCopy(Control c, ImageList dest, ImageList src)
        {
            if (c.InvokeRequired)
                c.Invoke(new _IMLCopy(_imlCopy), dest, src);
            else
                _imlCopy(dest, src);
        }
        //--------------------------------
        //--------------------------------
        //Label----------------------------
        delegate void _LBSetText(Label lb, string text);
        static void _lbSetText(Label lb, string text)
        {
            lb.Text = text;
        }
        public static void LBSetText(Label lb, string text)
        {
            // The LB prefix is shared with the ListBox helper above; this one takes a Label.
            if (lb.InvokeRequired)
               lb.Invoke(new _LBSetText(_lbSetText), lb, text);
            else
                _lbSetText(lb, text);
        }
        //--------------------------------
        //--------------------------------
        // StatusStrip
        //--------------------------------
        delegate void _TSMSetText(ToolStripStatusLabel tsm, string txt);
        static void _tsmSetText(ToolStripStatusLabel tsm, string txt)
        {
            tsm.Text = txt;
        }
        /// <summary>
        /// ToolStripStatusLabel is not a control, so the StatusStrip hosting it decides the thread;
        /// st itself is not changed.
        /// </summary>
        public static void TSMSetText(StatusStrip st, ToolStripStatusLabel tsm, string txt)
        {
            if (st.InvokeRequired)
                st.Invoke(new _TSMSetText(_tsmSetText), tsm, txt);
            else
                _tsmSetText(tsm, txt);
        }
        //--------------------------------
    }
}
