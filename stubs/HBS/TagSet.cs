// Stand-in for the game's tag set: a set of tag strings.
using System.Collections;
using System.Collections.Generic;

namespace HBS.Collections
{
    public class TagSet : IEnumerable<string>
    {
        private readonly List<string> tags = new List<string>();

        public TagSet() { }

        public TagSet(IEnumerable<string> tags)
        {
            AddRange(tags);
        }

        public int Count { get { return tags.Count; } }

        public bool Contains(string tag) { return tags.Contains(tag); }

        public void Add(string tag)
        {
            if (!tags.Contains(tag)) tags.Add(tag);
        }

        public void AddRange(IEnumerable<string> tags)
        {
            foreach (string tag in tags) Add(tag);
        }

        public bool Remove(string tag) { return tags.Remove(tag); }

        public IEnumerator<string> GetEnumerator() { return tags.GetEnumerator(); }

        IEnumerator IEnumerable.GetEnumerator() { return tags.GetEnumerator(); }
    }
}
