using System.Collections.Generic;
using System.Linq;
using System;

namespace Ixtarex.Sequences
{
    /// <summary>
    /// A sequence fragment is a reduced sequence, made of
    /// a subset of blocks and their possible links.
    /// It basically boils down to a collection of blocks and links.
    /// </summary>
    public class SequenceFragment
    {
        private List<Block> blocks;
        private List<Link> links;

        public SequenceFragment()
        {
            this.blocks = new List<Block>();
            this.links = new List<Link>();
        }

        /// <summary>
        /// Both inputs are copied into new lists, so the caller's collections can change afterwards
        /// without affecting the fragment.
        /// </summary>
        public SequenceFragment(IEnumerable<Block> blocks, IEnumerable<Link> links)
        {
            this.blocks = new List<Block>(blocks);
            this.links = new List<Link>(links);
        }

        /// <summary>
        /// Removes all dangling links from the sequence.
        /// </summary>
        public void RemoveDanglingLinks()
        {
            // A link is kept only if both ends exist and both parent blocks belong to this
            // fragment. For example, a link into a block removed by RemoveBlocks is dropped here.
            links.RemoveAll(link =>
            {
                bool broken = (link.Source == null || link.Target == null);
                if (broken)
                    return true;

                if (!blocks.Contains(link.Source.ParentBlock) || !blocks.Contains(link.Target.ParentBlock))
                    return true;
                return false;
            });
        }

        /// <summary>
        /// Removes the block list given from this fragment.
        /// </summary>
        /// <param name="blocksToRemove"></param>
        public void RemoveBlocks(IEnumerable<Block> blocksToRemove)
        {
            // Rebuilds the block list first, so the dangling-link pass sees the reduced set.
            blocks = this.blocks.Where(block => !blocksToRemove.Contains(block)).ToList();
            RemoveDanglingLinks();
        }

        /// <summary>
        /// Merge the given SequenceFragment's blocks and links to this fragment.
        /// </summary>
        /// <param name="additionalFragment"></param>
        public void Merge(SequenceFragment additionalFragment)
        {
            // Concatenates, then de-duplicates with default equality; links left dangling by the
            // merge are not pruned.
            this.blocks.AddRange(additionalFragment.Blocks);
            this.links.AddRange(additionalFragment.Links);

            // Shouldn't be necessary
            blocks = blocks.Distinct().ToList();
            links = links.Distinct().ToList();
        }

        /// <summary>
        /// Public collection of blocks for the fragment
        /// </summary>
        public IEnumerable<Block> Blocks { get { return this.blocks; } }

        /// <summary>
        /// Public collection of links for the fragment
        /// </summary>
        public IEnumerable<Link> Links { get { return links; } }
    }
}
