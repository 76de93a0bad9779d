/*
 * Works as a map browser over one shared Halo2Map: opening a file fills the tree, a tree node
 * fills the list box with tag paths, a tag starts a scan whose results of the combo box's kind
 * fill the list view, and a selected result shows its offset. Each handler returns early unless
 * the map reports itself loaded. Changing the combo box relists the last scan without scanning
 * again.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace LoadHalo2MapC
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Replaced only after a new map loads without throwing, so otherwise the handlers keep
        /// working on the previous map.
        /// </summary>
        H2Map.Halo2Map Halo2Map;

        public Form1()
        {
            InitializeComponent();
        }

        private void Button1_Click(object sender, EventArgs e)
        {
            OpenFileDialog OpenFileDialog1 = new OpenFileDialog();
            if (OpenFileDialog1.ShowDialog() != DialogResult.OK) return;
            try
            {
                OpenMap(OpenFileDialog1.FileName);
            }
            catch (InvalidDataException ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        public void OpenMap(string MapLocation)
        {
            // The map is loaded into a new copy first, so a rejected file leaves the open map and
            // the controls as they were.
            H2Map.Halo2Map NewMap = new H2Map.Halo2Map();
            NewMap.MapLocation = MapLocation;
            NewMap.LoadH2Map();
            Halo2Map = NewMap;
            TreeView1.Nodes.Clear();
            ListBox1.Items.Clear();
            ListView1.Clear();
            Halo2Map.LoadIntoTreeView(TreeView1, ProgressBar1);
        }

        private void TreeView1_AfterSelect(object sender, TreeViewEventArgs e)
        {
            if (!Halo2Map.MapLoaded || e.Node.Level > 1) return;
            // For a class node the brackets are stripped: "[bitm]" has length 6, so Substring(1,
            // 4) passes "bitm"; the map node passes an empty class.
            ListBox1.Items.Clear();
            // Level 0 is the map node and lists every tag; level 1 is a class node such as [bitm].
            Halo2Map.LoadIntoListBox(ListBox1, ProgressBar1, e.Node.Level == 0 ? "" : e.Node.Text.Substring(1, e.Node.Text.Length - 2));
        }

        private void ListBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!Halo2Map.MapLoaded || ListBox1.SelectedItem == null) return;
            // The scan must run before the list view is filled, since the fill reads the results
            // this scan leaves in Halo2Map.
            Halo2Map.ScanDependancysLoneIDsAndReflexives(Halo2Map.FindTagIndexByPath((string)ListBox1.SelectedItem));
            // SelectedIndex + 1 turns the combo box's 0, 1 and 2 into 1, 2 and 3 for Dependancy,
            // LoneID and Reflexive.
            Halo2Map.LoadDepLoneIDAndReflexIntoListView(ListView1, ProgressBar1, ComboBox1.SelectedIndex + 1);
        }

        private void ComboBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!Halo2Map.MapLoaded) return;
            Halo2Map.LoadDepLoneIDAndReflexIntoListView(ListView1, ProgressBar1, ComboBox1.SelectedIndex + 1);
        }

        private void ListView1_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!Halo2Map.MapLoaded || ListView1.SelectedItems.Count == 0) return;
            // Tag holds the 1-based index into the results of the type the ComboBox shows.
            int i = (int)ListView1.SelectedItems[0].Tag;
            long Offset;
            if (ComboBox1.SelectedIndex == 0)
                Offset = Halo2Map.H2Dependancy[i].OffsetFound;
            else if (ComboBox1.SelectedIndex == 1)
                Offset = Halo2Map.H2LoneID[i].OffsetFound;
            else
                Offset = Halo2Map.H2Reflexive[i].Location;
            // ToString("X") gives unpadded uppercase hex, so an offset of 932 shows as "Offset:
            // 0x3A4".
            Label1.Text = "Offset: 0x" + Offset.ToString("X");
        }

        private void Button2_Click(object sender, EventArgs e)
        {
            if (!Halo2Map.MapLoaded) return;
            int id;
            // TryParse fails on empty or non-numeric text and on values outside the int range, so
            // only a parsed id reaches the lookup.
            if (!int.TryParse(TextBox1.Text, out id))
            {
                Label2.Text = "Not a whole number.";
                return;
            }
            Label2.Text = Halo2Map.FindStringIdName(id);
        }
    }
}
