/*
 * Pairs a block's display name with its block class; BlockTypeName gives that class's name without
 * namespace and throws when BlockType is null.
 */
using System;

namespace Ixtarex.Sequences
{
    public struct SequenceBlockTypeInfo
    {
        public string BlockName;
        public Type BlockType;

        public SequenceBlockTypeInfo(string blockName, Type blockType)
        {
            BlockName = blockName;
            BlockType = blockType;
        }

        public string BlockTypeName
        {
            get
            {
                return BlockType.Name;
            }
        }
    }
}
