
namespace Game.Components.CampaignMap
{
    /// <summary>
    /// The messages the map sends to its nodes and meshes, by name.
    /// </summary>
    public static class MeshMessages
    {
        public const string Show = nameof(Show);
        public const string Hide = nameof(Hide);
        public const string FixButtonInside = nameof(FixButtonInside);
        public const string ShowCharacterOnNode = nameof(ShowCharacterOnNode);
        public const string FindMeshForCharacter = nameof(FindMeshForCharacter);
        public const string PlayRevealFx = nameof(PlayRevealFx);
    }
}
