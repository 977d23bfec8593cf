/*
 * Exercises the DelegatesUI helpers on bare TreeView and ListView controls that each test builds
 * for itself, asserting the helpers' results directly. The tests cover path creation and lookup in
 * trees, lookup by column text and removal by index in lists, and which image-list kinds each
 * control accepts. No state is shared between the tests.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using SharpUtils;
using Xunit;

namespace VTUploader.Tests
{
    /// <summary>
    /// The rules of the control helpers that the window leans on. No control here has a handle,
    /// so each call runs on the test's thread.
    /// </summary>
    public class DelegatesUITests
    {
        [Fact]
        public void TreePaths_AreCreatedOnceAndSearchedAcrossSiblingsOfOneName()
        {
            TreeView tv = new TreeView();

            // Backslash and slash both act as separators, so the second call must find this leaf
            // again rather than add a second a, b, c chain, and Single then checks that the tree
            // still has one root.
            TreeNode leaf = DelegatesUI.TVCreatePath(tv, @"a\b/c", "key");
            Assert.Same(leaf, DelegatesUI.TVCreatePath(tv, "a/b/c", "key"));
            Assert.Single(tv.Nodes);
            Assert.Equal("c", leaf.Name);
            Assert.Same(leaf, DelegatesUI.TVSearchPath(tv, @"a\b\c"));

            // A second root named "a" holds the only "d".
            TreeNode second = new TreeNode { Name = "a", Text = "a" };
            tv.Nodes.Add(second);
            TreeNode d = second.Nodes.Add("d", "d");
            // The search cannot stop at the first root named a, whose children lack d; it has to
            // go on to the sibling root with the same name.
            Assert.Same(d, DelegatesUI.TVSearchPath(tv, "a/d"));

            // Path a/x/c fails at x under every root named a, and z matches no root, so both
            // searches give null rather than a partial match.
            Assert.Null(DelegatesUI.TVSearchPath(tv, "a/x/c"));
            Assert.Null(DelegatesUI.TVSearchPath(tv, "z"));
        }

        [Fact]
        public void ListSearches_SkipItemsLackingTheColumn()
        {
            ListView lv = new ListView();
            lv.Items.Add(new ListViewItem("short"));
            ListViewItem full = new ListViewItem(new[] { "path", "42", "hash" });
            lv.Items.Add(full);

            // The first item has no column 2, so the search must pass over it without throwing;
            // column 3 exists on no item at all.
            Assert.Same(full, DelegatesUI.LVGetItemByText(lv, 2, "hash"));
            Assert.Null(DelegatesUI.LVGetItemByText(lv, 3, "hash"));
            Assert.Same(full, DelegatesUI.LVFindItemByMatchingSubtexts(lv, new Dictionary<int, string> { { 0, "path" }, { 1, "42" } }));
            // Every listed column has to match: the second item has 42, not 43, in column 1, so no
            // item qualifies.
            Assert.Null(DelegatesUI.LVFindItemByMatchingSubtexts(lv, new Dictionary<int, string> { { 0, "path" }, { 1, "43" } }));
        }

        [Fact]
        public void LVRemoveItemByIndex_IgnoresAnIndexPastTheEnd()
        {
            ListView lv = new ListView();
            lv.Items.Add("only");

            // Index 1 is past the end of a one-item list, so nothing is removed and the call does
            // not throw.
            DelegatesUI.LVRemoveItemByIndex(lv, 1);
            Assert.Single(lv.Items);
            DelegatesUI.LVRemoveItemByIndex(lv, 0);
            Assert.Empty(lv.Items);
        }

        [Fact]
        public void SetImageList_IgnoresTheKindsAControlLacks()
        {
            ImageList iml = new ImageList();
            TreeView tv = new TreeView();
            ListView lv = new ListView();

            DelegatesUI.TVSetImageList(tv, iml, DelegatesUI.IML_TYPE.SMALL);
            DelegatesUI.TVSetImageList(tv, iml, DelegatesUI.IML_TYPE.LARGE);
            // A TreeView has a single ImageList, so only BASE sets it. A ListView has no base
            // list, so BASE leaves all three of its lists null.
            Assert.Null(tv.ImageList);
            DelegatesUI.TVSetImageList(tv, iml, DelegatesUI.IML_TYPE.BASE);
            Assert.Same(iml, tv.ImageList);

            DelegatesUI.LVSetImageList(lv, iml, DelegatesUI.IML_TYPE.BASE);
            Assert.Null(lv.SmallImageList);
            Assert.Null(lv.LargeImageList);
            Assert.Null(lv.StateImageList);
            DelegatesUI.LVSetImageList(lv, iml, DelegatesUI.IML_TYPE.SMALL);
            Assert.Same(iml, lv.SmallImageList);
        }
    }
}
