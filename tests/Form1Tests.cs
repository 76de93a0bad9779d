/*
 * Tests the form through its controls: each test writes a fresh map with TestMap.Write, opens it
 * on a shown form, then sets the selection properties that raise the same handlers a user would
 * and checks what the controls show. Steps build on the state earlier steps left, since a tag is
 * only listed after a tree node is selected.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace LoadHalo2MapC.Tests
{
    public class Form1Tests
    {
        /// <summary>
        /// Returns the form with the map already open, so each test starts with the tree filled.
        /// </summary>
        static Form1 OpenForm(string mapLocation)
        {
            Form1 form = new Form1();
            form.Show();
            form.OpenMap(mapLocation);
            return form;
        }

        static string[] ListViewTexts(Form1 form)
        {
            return form.ListView1.Items.Cast<ListViewItem>().Select(item => item.Text).ToArray();
        }

        [Fact]
        public void OpenMap_ShowsTheMapWithANodePerClass()
        {
            using (Form1 form = OpenForm(TestMap.Write()))
            {
                TreeNode map = Assert.Single(form.TreeView1.Nodes.Cast<TreeNode>());
                Assert.Equal("Map(test)", map.Text);
                Assert.Equal(new[] { "[bitm]", "[scnr]", "[snd!]" }, map.Nodes.Cast<TreeNode>().Select(node => node.Text));
            }
        }

        [Fact]
        public void OpenMap_RejectsATagCountPastTheFile_AndKeepsTheOpenMap()
        {
            using (Form1 form = OpenForm(TestMap.Write()))
            {
                // Write(100000) claims far more tags than the small file holds, so loading throws;
                // the tree still names the first map and selecting its node lists that map's 4
                // tags.
                Assert.Throws<InvalidDataException>(() => form.OpenMap(TestMap.Write(100000)));
                Assert.Equal("Map(test)", form.TreeView1.Nodes[0].Text);
                form.TreeView1.SelectedNode = form.TreeView1.Nodes[0];
                Assert.Equal(4, form.ListBox1.Items.Count);
            }
        }

        [Fact]
        public void SelectingTheMapNode_ListsEveryTag_AndAClassNodeOnlyItsClass()
        {
            using (Form1 form = OpenForm(TestMap.Write()))
            {
                TreeNode map = form.TreeView1.Nodes[0];
                form.TreeView1.SelectedNode = map;
                Assert.Equal(new[] { "bitmaps\\a", "bitmaps\\b", "sound\\c", "scenarios\\d" }, form.ListBox1.Items.Cast<string>());
                form.TreeView1.SelectedNode = map.Nodes[0];
                Assert.Equal(new[] { "bitmaps\\a", "bitmaps\\b" }, form.ListBox1.Items.Cast<string>());
            }
        }

        [Fact]
        public void SelectingATag_ScansIt_AndListsEachType()
        {
            using (Form1 form = OpenForm(TestMap.Write()))
            {
                form.TreeView1.SelectedNode = form.TreeView1.Nodes[0];
                form.ListBox1.SelectedItem = "scenarios\\d";
                // The scnr data holds two references: one to bitmaps\a and one whose id is -1,
                // shown as Null.
                Assert.Equal(new[] { "bitm  -  bitmaps\\a", "snd!  -  Null" }, ListViewTexts(form));
                form.ListView1.Items[0].Selected = true;
                // 0x390 is where the scnr data starts and where TestMap wrote the first reference.
                Assert.Equal("Offset: 0x390", form.Label1.Text);
                form.ComboBox1.SelectedIndex = 1;
                Assert.Equal(new[] { "bitm  -  bitmaps\\b" }, ListViewTexts(form));
                form.ComboBox1.SelectedIndex = 2;
                // TestMap wrote -1 at 0x39C, the bitmaps\b id at 0x3A0, the count 3 at 0x3A4 and
                // 0x3B0 plus the 0x1000 magic at 0x3A8, so the shown translation is the pointer
                // less the magic.
                Assert.Equal(new[] { "Location: 0x3A4 Count: 3 Translation: 0x3B0" }, ListViewTexts(form));
                form.ListView1.Items[0].Selected = true;
                Assert.Equal("Offset: 0x3A4", form.Label1.Text);
                // The last tag's data ends the file; its scan stays inside it.
                form.ListBox1.SelectedItem = "sound\\c";
                Assert.Empty(ListViewTexts(form));
            }
        }

        [Fact]
        public void FindStringId_ShowsTheName_AndRefusesTextThatIsNoNumber()
        {
            using (Form1 form = new Form1())
            {
                form.Show();
                form.TextBox1.Text = "4";
                form.Button2.PerformClick();
                // With no map open the click leaves Label2 empty.
                Assert.Equal("", form.Label2.Text);
                form.OpenMap(TestMap.Write());
                // The text 4, set before the map was opened, is looked up now.
                form.Button2.PerformClick();
                Assert.Equal("sword", form.Label2.Text);
                form.TextBox1.Text = "8";
                form.Button2.PerformClick();
                Assert.Equal("shield", form.Label2.Text);
                form.TextBox1.Text = "";
                form.Button2.PerformClick();
                Assert.Equal("Not a whole number.", form.Label2.Text);
            }
        }
    }
}
