/*
 * Reads a map file's header, tag index and tag path table into one struct, and then lists, looks
 * up and scans those tags for WinForms controls. LoadH2Map must run first. It fills the header
 * offsets, the magic values and the H2Tag array, which every other method reads. The array is
 * 1-based, and slot 0 is left at its default. ScanDependancysLoneIDsAndReflexives fills three
 * 1-based result arrays and their counts for one tag, and LoadDepLoneIDAndReflexIntoListView then
 * shows one of those arrays. Each method that reads the file opens its own read-only stream and
 * closes it before returning.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace LoadHalo2MapC
{
    class H2Map
    {
        /// <summary>
        /// Holds all the state of one loaded map. Because it is a struct, calling LoadH2Map or the
        /// scan on a copy fills that copy and not the variable it was copied from.
        /// </summary>
        public struct Halo2Map
        {
            public string MapLocation;
            public bool MapLoaded;
            /// <summary>
            /// Tag records indexed from 1 to objectCount. Slot 0 keeps its default values: id 0,
            /// and null class and path.
            /// </summary>
            public H2Tag[] H2Tag;

            /// <summary>
            /// Amount subtracted from each stored meta offset to turn it into a file position.
            /// </summary>
            public long mapMagic;
            public long mapSecondaryMagic;

            public string mapName;

            public long indexOffset;
            public long indexSize;
            public long metaSize;
            public long fileTableOffset;

            public long stringidindexoffset;
            public long stringidtableoffset;

            public long primaryMagic;
            public long objectIndexOffset;
            public long objectCount;

            /// <summary>
            /// Results of the last scan. They are indexed from 1, and each count equals the last
            /// filled index.
            /// </summary>
            public H2Dependancy[] H2Dependancy;
            public int H2DependancyCount;

            public H2LoneID[] H2LoneID;
            public int H2LoneIDCount;

            public H2Reflexive[] H2Reflexive;
            public int H2ReflexiveCount;



            public void LoadH2Map()
            {
                // The stream is opened with shared read access, so the other methods can open the
                // same file while this reader is open.
                BinaryReader BRH2Map = new BinaryReader(new FileStream(MapLocation, FileMode.Open, FileAccess.Read, FileShare.Read));
                // Fixed header positions. At 0x10 come the index offset, index size and meta size,
                // each a 32-bit value. The string id offsets are at 0x16C, and the path table
                // offset is at 0x2C4.
                BRH2Map.BaseStream.Position = 0x10;
                indexOffset = BRH2Map.ReadInt32();
                indexSize = BRH2Map.ReadInt32();
                metaSize = BRH2Map.ReadInt32();
                BRH2Map.BaseStream.Position = 0x16C;
                stringidindexoffset = BRH2Map.ReadInt32();
                stringidtableoffset = BRH2Map.ReadInt32();
                BRH2Map.BaseStream.Position = 0x2C4;
                fileTableOffset = BRH2Map.ReadInt32();
                BRH2Map.BaseStream.Position = 0x198;
                // The map name is read one character at a time until a NUL. Starting from a null
                // string, += yields just the characters read.
                char nameChar;
                while ((nameChar = BRH2Map.ReadChar()) != '\0') mapName += nameChar;
                BRH2Map.BaseStream.Position = indexOffset;
                // The index header holds the magic value, then after 4 bytes the stored table
                // offset, and 12 bytes later the tag count.
                primaryMagic = BRH2Map.ReadInt32();
                BRH2Map.BaseStream.Position += 4;
                objectIndexOffset = BRH2Map.ReadInt32();
                BRH2Map.BaseStream.Position += 12;
                objectCount = BRH2Map.ReadInt32();
                // The stored table offset is rebased against primaryMagic. For example, with the
                // index at 0x1000, a stored offset of 0x80 and a magic of 0x40, the table starts
                // at 0x1000 + 32 + 0x40 = 0x1060.
                long tableOffset = indexOffset + 32 + (objectIndexOffset - primaryMagic);
                // Each entry is 16 bytes, so this is how many entries fit between the table start
                // and the end of the file.
                long tableEntries = (BRH2Map.BaseStream.Length - tableOffset) / 16;
                // Rejects a table that starts outside the file, or a count that is negative or
                // larger than the entries that fit. The reader is closed first, so the file isn't
                // left open when the exception is thrown.
                if (tableOffset < 0 || tableOffset > BRH2Map.BaseStream.Length || objectCount < 0 || objectCount > tableEntries)
                {
                    BRH2Map.Close();
                    throw new InvalidDataException("The tag index in the map file is out of range.");
                }
                // One extra slot is allocated so that tags can be indexed from 1.
                H2Tag = new H2Tag[objectCount + 1];
                BRH2Map.BaseStream.Position = tableOffset;
                for (int i = 1; i <= objectCount; ++i)
                {
                    // The class is stored as four characters in reverse order, so "abcd" on disk
                    // becomes "dcba". Then come the id, the stored meta offset and the size.
                    H2Tag[i].TagClass = strReverse(new string(BRH2Map.ReadChars(4)));
                    H2Tag[i].TagID = BRH2Map.ReadInt32();
                    H2Tag[i].MetaOffset = BRH2Map.ReadInt32();
                    H2Tag[i].MetaSize = BRH2Map.ReadInt32();
                }
                // Assumes the first tag's data starts right after the index. For example, with the
                // index at 0x1000, a size of 0x2000 and a stored offset of 0x9000, the magic is
                // 0x6000, and tag 1 then maps to 0x3000.
                mapMagic = H2Tag[1].MetaOffset - (indexOffset + indexSize);
                mapSecondaryMagic = primaryMagic - indexOffset - 32;
                for (int i = 1; i <= objectCount; ++i)
                    H2Tag[i].MetaOffset = H2Tag[i].MetaOffset - mapMagic;
                // Paths are consecutive NUL-terminated strings in index order. An empty path
                // leaves TagPath null, because += never runs.
                BRH2Map.BaseStream.Position = fileTableOffset;
                for (int i = 1; i <= objectCount; ++i)
                {
                    char pathChar;
                    while ((pathChar = BRH2Map.ReadChar()) != '\0')
                        H2Tag[i].TagPath += pathChar;
                }
                BRH2Map.Close();
                // Set only after every step has succeeded.
                MapLoaded = true;
            }
            /// <summary>
            /// Builds the result by taking one character at a time from the end. "abcd" gives d, c,
            /// b, a. An empty string returns "".
            /// </summary>
            public string strReverse(string strOriginal)
            {
                string strReversed = "";
                for (int x = 1; x <= strOriginal.Length; x++)
                {
                    strReversed += (strOriginal.Substring(strOriginal.Length - x, 1));
                }
                return strReversed;
            }
            /// <summary>
            /// Adds a root node for the map, with one child per distinct class, each holding that
            /// class's paths. The progress maximum is the count plus 1, so incrementing once per
            /// tag stays in range.
            /// </summary>
            public void LoadIntoTreeView(TreeView TreeView1, ProgressBar ProgressBar1)
            {
                TreeView1.Nodes.Add("Map(" + mapName + ")");
                TreeView1.Sorted = true;
                ProgressBar1.Maximum = (int)objectCount + 1;
                ProgressBar1.Minimum = 0;
                ProgressBar1.Value = 0;
                // The hidden ListBox serves only as a set of classes already seen, so each class
                // node is built once. It is disposed afterwards.
                ListBox ClassList = new ListBox();
                for (int x = 1; x <= objectCount; x++)
                {
                    if (!(ClassList.Items.Contains(H2Tag[x].TagClass)))
                    {
                        ClassList.Items.Add(H2Tag[x].TagClass);
                        // BuildClassNode rescans every tag, so the total work grows with the
                        // number of classes times the number of tags. DoEvents lets the form
                        // repaint between classes.
                        TreeView1.Nodes[0].Nodes.Add(BuildClassNode(H2Tag[x].TagClass));
                        Application.DoEvents();
                    }
                    ProgressBar1.Value++;
                }
                ClassList.Dispose();
                TreeView1.Nodes[0].Expand();
                ProgressBar1.Value = 0;
            }

            /// <summary>
            /// Collects the paths of all tags with this class under a node labelled with the class
            /// in brackets. Their order comes from the tree's Sorted setting.
            /// </summary>
            private TreeNode BuildClassNode(string TagClass)
            {
                TreeNode TreeNode1 = new TreeNode();
                TreeNode1.Text = "[" + TagClass + "]";
                for (int x = 1; x <= objectCount; x++)
                {
                    if (H2Tag[x].TagClass == TagClass)
                    {
                        TreeNode1.Nodes.Add(H2Tag[x].TagPath);
                    }
                }
                return TreeNode1;
            }

            /// <summary>
            /// Appends paths without clearing the list first. An empty TagClass lists every tag.
            /// Otherwise only tags of that class are listed, but the progress bar still advances
            /// once for every tag checked.
            /// </summary>
            public void LoadIntoListBox(ListBox Listbox1, ProgressBar ProgressBar1, string TagClass)
            {
                ProgressBar1.Maximum = (int)objectCount + 1;
                ProgressBar1.Minimum = 0;
                ProgressBar1.Value = 0;
                if (TagClass != "")
                {
                    for (int x = 1; x <= objectCount; x++)
                    {
                        if (H2Tag[x].TagClass == TagClass)
                        {
                            Listbox1.Items.Add(H2Tag[x].TagPath);
                        }
                        ProgressBar1.Value++;
                    }
                    ProgressBar1.Value = 0;
                }
                else
                {
                    for (int x = 1; x <= objectCount; x++)
                    {
                        Listbox1.Items.Add(H2Tag[x].TagPath);
                        ProgressBar1.Value++;
                    }
                    ProgressBar1.Value = 0;
                }
            }

            /// <summary>
            /// ASCII encoding makes each byte one character. The id is added directly to the index
            /// offset as a byte position, and two 16-bit halves are read from there.
            /// </summary>
            public string FindStringIdName(int id)
            {
                BinaryReader br = new BinaryReader(new FileStream(MapLocation, FileMode.Open, FileAccess.Read, FileShare.Read), System.Text.Encoding.ASCII);
                string StrIDString = "nulled";
                br.BaseStream.Position = stringidindexoffset + id;
                // The low half is unsigned, and the high half is signed. A high half of zero or
                // below adds nothing.
                uint stringidtableoffsetoffset = br.ReadUInt16();
                int tableOffsetHigh = br.ReadInt16();
                // Writes the low half to any attached debug listeners.
                System.Diagnostics.Debug.WriteLine(stringidtableoffsetoffset);
                if (tableOffsetHigh > 0)
                {
                    // The second value is the high half of the table offset. For example, an
                    // offset of 10 with a value of 2 reads at table + 10 + 131072.
                    br.BaseStream.Position = stringidtableoffset + stringidtableoffsetoffset + (65536 * tableOffsetHigh);
                }
                else if (tableOffsetHigh < 1)
                {
                    br.BaseStream.Position = stringidtableoffset + stringidtableoffsetoffset;
                }
                // The name runs up to its NUL, or to the end of the file.
                StrIDString = "";
                while (br.PeekChar() > 0) StrIDString += br.ReadChar();
                br.Close();
                return StrIDString;
            }

            /// <summary>
            /// Returns the index of the first tag whose path matches exactly, or 0 if none matches.
            /// Slot 0 holds no tag.
            /// </summary>
            public int FindTagIndexByPath(string TagPath)
            {
                int j = 0;
                for (int i = 1; i <= objectCount; ++i)
                {
                    if (H2Tag[i].TagPath != TagPath) continue;
                    j = i;
                    break;
                }
                return j;
            }

            /// <summary>
            /// The caller must pass a tag index from 1 to objectCount. Each call replaces the three
            /// result arrays with new ones of a million entries each. The counts start at 1, and
            /// the arrays double in size when they are full.
            /// </summary>
            public void ScanDependancysLoneIDsAndReflexives(int TagIndex)
            {
                long metaoffset = H2Tag[TagIndex].MetaOffset;
                long metasize = H2Tag[TagIndex].MetaSize;
                H2Dependancy = new H2Dependancy[1000000];
                H2LoneID = new H2LoneID[1000000];
                H2Reflexive = new H2Reflexive[1000000];
                H2DependancyCount = 1;
                H2LoneIDCount = 1;
                H2ReflexiveCount = 1;
                BinaryReader br = new BinaryReader(new FileStream(MapLocation, FileMode.Open, FileAccess.Read, FileShare.Read), System.Text.Encoding.ASCII);
                br.BaseStream.Position = metaoffset;
                // The window moves 4 bytes per step but reads 8, a class followed by an id. So
                // every aligned position is tried as the start of a reference, and windows
                // overlap. The last window ends at the end of the tag's data.
                for (int RelativeOffset = 0; RelativeOffset <= metasize - 8; RelativeOffset = RelativeOffset + 4)
                {
                    br.BaseStream.Position = metaoffset + RelativeOffset;
                    string TagClass = new string(br.ReadChars(4));
                    TagClass = strReverse(TagClass);
                    int ID = br.ReadInt32();
                    // Starts at slot 0. That slot's id 0 can satisfy the third branch, but its
                    // null path keeps it from being recorded. The first tag in index order that
                    // meets a branch decides, and the search stops there.
                    for (int v = 0; v <= objectCount; ++v)
                    {
                        if (ID == H2Tag[v].TagID && TagClass == H2Tag[v].TagClass)
                        {
                            if (H2DependancyCount >= H2Dependancy.Length)
                                Array.Resize(ref H2Dependancy, H2Dependancy.Length * 2);
                            // Position minus 8 is the absolute file position where the class and
                            // id pair starts.
                            H2Dependancy[H2DependancyCount].OffsetFound = br.BaseStream.Position - 8;
                            H2Dependancy[H2DependancyCount].TagClass = TagClass;
                            H2Dependancy[H2DependancyCount].TagID = ID;
                            H2Dependancy[H2DependancyCount].TagPath = H2Tag[v].TagPath;
                            H2DependancyCount++;
                            break;
                        }
                        else if (ID == -1 && TagClass == H2Tag[v].TagClass)
                        {
                            if (H2DependancyCount >= H2Dependancy.Length)
                                Array.Resize(ref H2Dependancy, H2Dependancy.Length * 2);
                            H2Dependancy[H2DependancyCount].OffsetFound = br.BaseStream.Position - 8;
                            H2Dependancy[H2DependancyCount].TagClass = TagClass;
                            H2Dependancy[H2DependancyCount].TagID = -1;
                            H2Dependancy[H2DependancyCount].TagPath = "Null";
                            H2DependancyCount++;
                            break;
                        }
                        else if (ID == H2Tag[v].TagID && TagClass != H2Tag[v].TagClass)
                        {
                            if (H2Tag[v].TagPath != null)
                            {
                                if (H2LoneIDCount >= H2LoneID.Length)
                                    Array.Resize(ref H2LoneID, H2LoneID.Length * 2);
                                H2LoneID[H2LoneIDCount].OffsetFound = br.BaseStream.Position - 8;
                                H2LoneID[H2LoneIDCount].TagID = ID;
                                H2LoneID[H2LoneIDCount].TagClass = H2Tag[v].TagClass;
                                H2LoneID[H2LoneIDCount].TagPath = H2Tag[v].TagPath;
                                H2LoneIDCount++;
                                break;
                            }
                        }
                    }
                }
                br.BaseStream.Position = metaoffset;
                // Every aligned 32-bit value is tried as a pointer. The bound keeps each read
                // inside the tag's data.
                for (int RelativeOffset = 0; RelativeOffset <= metasize - 4; RelativeOffset = RelativeOffset + 4)
                {
                    br.BaseStream.Position = metaoffset + RelativeOffset;
                    // The subtraction turns the stored value into a file position. The int is
                    // widened to long, so it can't overflow.
                    long PossibleReflexive = br.ReadInt32() - mapMagic;
                    // A value that lands inside the tag's own data, ends included, is taken as a
                    // reflexive, and the 4 bytes before it as its count. For example, with a magic
                    // of 0x6000 and data at 0x3000 of size 0x400, the value 0x9100 gives 0x3100,
                    // which is inside the range.
                    if (PossibleReflexive >= metaoffset && PossibleReflexive <= metaoffset + metasize)
                    {
                        br.BaseStream.Position = metaoffset + RelativeOffset - 4;
                        int ChunkCount = br.ReadInt32();
                        if (H2ReflexiveCount >= H2Reflexive.Length)
                            Array.Resize(ref H2Reflexive, H2Reflexive.Length * 2);
                        H2Reflexive[H2ReflexiveCount].Location = metaoffset + RelativeOffset - 4;
                        H2Reflexive[H2ReflexiveCount].ChunkCount = ChunkCount;
                        H2Reflexive[H2ReflexiveCount].Translation = PossibleReflexive;
                        H2ReflexiveCount++;
                    }
                }
                // The counts were one past the last filled slot, so each now equals the number of
                // entries found.
                H2DependancyCount--;
                H2LoneIDCount--;
                H2ReflexiveCount--;
                br.Close();
            }

            /// <summary>
            /// Clear removes both the items and the columns. Any ListType other than 1 to 3 leaves
            /// the view empty.
            /// </summary>
            public void LoadDepLoneIDAndReflexIntoListView(ListView ListView1, ProgressBar ProgressBar1, int ListType)
            {
                ListView1.Clear();
                //1 = Dependancy
                //2 = LoneID
                //3 = Reflexive

                ProgressBar1.Minimum = 0;
                ProgressBar1.Value = 0;
                if (ListType == 1)
                {
                    ProgressBar1.Maximum = H2DependancyCount + 1;
                    for (int i = 1; i <= H2DependancyCount; ++i)
                    {
                        ListViewItem H2DepLVitem = new ListViewItem();
                        H2DepLVitem.Text = H2Dependancy[i].TagClass + "  -  " + H2Dependancy[i].TagPath;
                        // Tag holds the 1-based index into the matching result array, so a
                        // selected row can be mapped back to its entry.
                        H2DepLVitem.Tag = i;
                        ListView1.Items.Add(H2DepLVitem);
                        ProgressBar1.Value++;
                    }
                }
                if (ListType == 2)
                {
                    ProgressBar1.Maximum = H2LoneIDCount + 1;
                    for (int i = 1; i <= H2LoneIDCount; ++i)
                    {
                        ListViewItem H2LoneIDLVitem = new ListViewItem();
                        H2LoneIDLVitem.Text = H2LoneID[i].TagClass + "  -  " + H2LoneID[i].TagPath;
                        H2LoneIDLVitem.Tag = i;
                        ListView1.Items.Add(H2LoneIDLVitem);
                        ProgressBar1.Value++;
                    }
                }
                if (ListType == 3)
                {
                    ProgressBar1.Maximum = H2ReflexiveCount + 1;
                    for (int i = 1; i <= H2ReflexiveCount; ++i)
                    {
                        ListViewItem H2ReflexiveLVitem = new ListViewItem();
                        // The location and translation are both file positions, shown in hex.
                        H2ReflexiveLVitem.Text = "Location: 0x" + H2Reflexive[i].Location.ToString("X") + " Count: " + H2Reflexive[i].ChunkCount + " Translation: 0x" + H2Reflexive[i].Translation.ToString("X");
                        H2ReflexiveLVitem.Tag = i;
                        ListView1.Items.Add(H2ReflexiveLVitem);
                        ProgressBar1.Value++;
                    }
                }

                ProgressBar1.Value = 0;
            }
        }




        /// <summary>
        /// MetaOffset is a file position once LoadH2Map has subtracted mapMagic. TagID keeps the
        /// sign of the 32-bit value it was read from.
        /// </summary>
        public struct H2Tag
        {
            public long TagID;
            public string TagClass;
            public long MetaOffset;
            public long MetaSize;
            public string TagPath;
        }

        /// <summary>
        /// OffsetFound is the file position of the class and id pair. Null references have TagID -1
        /// and the path "Null".
        /// </summary>
        public struct H2Dependancy
        {
            public long OffsetFound;
            public long TagID;
            public string TagClass;
            public string TagPath;
        }

        /// <summary>
        /// TagClass is the class of the tag that owns the id, not the four bytes read before it.
        /// </summary>
        public struct H2LoneID
        {
            public long OffsetFound;
            public long TagID;
            public string TagClass;
            public string TagPath;
        }

        /// <summary>
        /// Location is the file position of the count, and Translation is the pointer value minus
        /// mapMagic.
        /// </summary>
        public struct H2Reflexive
        {
            public long Location;
            public int ChunkCount;
            public long Translation;
        }




    }

}
