/*
 * Holds one playlist entry whose Order field alone decides sorting; ToString joins Order, Name and
 * Url with blank lines and leaves Label out.
 */
using System;

namespace Downloads
{
        public struct PlaylistItem : IComparable<PlaylistItem>
        {
            internal int Order;
            internal string Name;
            internal string Label;
            internal string Url;
            public override string ToString()
            {
                 return Order.ToString() + "\n\n" + Name + "\n\n" + Url;
            }
            public int CompareTo(PlaylistItem x)
            {
                return Order.CompareTo(x.Order);
            }
        }
}
