using System;
using System.IO;
using System.Text;

namespace LoadHalo2MapC.Tests
{
    static class TestMap
    {
        // Tag ids with high bytes like real ones.
        public const int BitmapA = unchecked((int)0xE1740001);
        public const int BitmapB = unchecked((int)0xE1750002);

        /// <summary>
        /// Writes a map named "test" with four tags laid out as LoadH2Map reads them: bitm
        /// bitmaps\a, bitm bitmaps\b, snd! sound\c and scnr scenarios\d. The scnr tag's data, at
        /// 0x390, holds a reference to bitmaps\a, a null snd! reference, the lone id of bitmaps\b
        /// and a reflexive of 3 pointing at 0x3B0. The snd! tag's data ends the file. String id 4
        /// names "sword" and string id 8, whose entry's high half is 1, names "shield".
        /// </summary>
        public static string Write(int objectCount = 4)
        {
            MemoryStream ms = new MemoryStream(new byte[0x10420]);
            BinaryWriter bw = new BinaryWriter(ms);
            const int magic = 0x1000;
            At(bw, 0x10, 0x300, 0x60, 0x100);
            At(bw, 0x16C, 0x3F0, 0x400);
            At(bw, 0x2C4, 0x3C0);
            Ascii(bw, 0x198, "test\0");
            // Index: primary magic, table pointer (the table follows the 32-byte header), count.
            At(bw, 0x300, magic, 0, magic, 0, 0, 0, objectCount);
            Tag(bw, 0x320, "mtib", BitmapA, 0x360 + magic, 0x10);
            Tag(bw, 0x330, "mtib", BitmapB, 0x370 + magic, 0x10);
            Tag(bw, 0x340, "!dns", unchecked((int)0xE1760003), 0x10410 + magic, 0x10);
            Tag(bw, 0x350, "rncs", unchecked((int)0xE1770004), 0x390 + magic, 0x30);
            Ascii(bw, 0x390, "mtib");
            At(bw, 0x394, BitmapA);
            Ascii(bw, 0x398, "!dns");
            At(bw, 0x39C, -1, BitmapB, 3, 0x3B0 + magic);
            Ascii(bw, 0x3C0, "bitmaps\\a\0bitmaps\\b\0sound\\c\0scenarios\\d\0");
            At(bw, 0x3F0, 0, 7, 0x10000);
            Ascii(bw, 0x400, "weapon\0sword\0");
            Ascii(bw, 0x10400, "shield\0");
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".map");
            File.WriteAllBytes(path, ms.ToArray());
            return path;
        }

        static void At(BinaryWriter bw, int position, params int[] values)
        {
            bw.BaseStream.Position = position;
            foreach (int value in values) bw.Write(value);
        }

        static void Ascii(BinaryWriter bw, int position, string text)
        {
            bw.BaseStream.Position = position;
            bw.Write(Encoding.ASCII.GetBytes(text));
        }

        static void Tag(BinaryWriter bw, int position, string reversedClass, int id, int metaOffset, int metaSize)
        {
            Ascii(bw, position, reversedClass);
            At(bw, position + 4, id, metaOffset, metaSize);
        }
    }
}
