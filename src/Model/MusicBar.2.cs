using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Rythmn_Trainer.Model
{
    /// <summary>
    /// An ordered list of items; the same item order is kept by Save, Read and Equals.
    /// </summary>
    public class MusicBar
    {
        private List<MusicBarItem> _items = new List<MusicBarItem>();

        public List<MusicBarItem> Items
        {
            get
            {
                return _items;
            }
            set
            {
                _items = value;
            }
        }

        /// <summary>
        /// Reads an item count followed by that many items, in the layout Save writes.
        /// </summary>
        public static MusicBar Read(BinaryReader reader)
        {
            MusicBar bar = new MusicBar();
            Int32 count = reader.ReadInt32();
            for (Int32 i=0;i<count;i++)
            {
                bar.Items.Add(MusicBarItem.Read(reader));
            }
            return bar;
        }

        public void Save(BinaryWriter writer)
        {
            writer.Write(_items.Count);
            foreach (MusicBarItem item in _items)
            {
                item.Save(writer);
            }
        }

        /// <summary>
        /// Two bars are equal when they have the same number of items and each pair of items in the
        /// same position is equal under MusicBarItem.Equals.
        /// </summary>
        public override bool Equals(object obj)
        {
            MusicBar other = obj as MusicBar;
            if (other != null)
            {
                if (Items.Count != other.Items.Count)
                    return false;
                for (int index = 0; index < Items.Count; index++)
                {
                    MusicBarItem me = Items[index];
                    MusicBarItem them = other.Items[index];
                    if (!me.Equals(them))
                        return false;
                }
                return true;
            }
            else
                return false;
        }
    }
}
