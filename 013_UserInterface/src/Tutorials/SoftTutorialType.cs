namespace UserInterface.Tutorials
{
    /// <summary>
    /// Types of soft tutorials.
    /// </summary>
    public enum SoftTutorialType
    {
        /// <summary>
        /// Members get implicit values in declaration order. Inserting or reordering entries
        /// renumbers every later one, so anything that stores these as integers would map to a
        /// different tutorial. The list is kept alphabetical.
        /// </summary>
        AmberTuto,
        BeachBallSmallTuto,
        BeachBallTuto,
        BoardRearrangeTuto,
        BombTuto,
        BoxTuto,
        BrokenHeartsTuto,
        BunnyHoleTuto,
        BunnyTuto,
        ButterflyTuto,
        CameraTuto,
        ChameleonBoxTuto,
        CharacterSelectorTuto,
        ChestnutTuto,
        ChestTuto,
        ClamTuto,
        ColorContainerTuto,
        ColoredBoxesTuto,
        ColorMixerTuto,
        ColumnClearerTuto,
        CompassTuto,
        ConveyorTuto,
        CrabTuto,
        DiscoBallTuto,
        DoubleDiscoBallTuto,
        EmptyBubbleTuto,
        ExtraMovesTuto,
        FlowerBedTuto,
        GarlandLightsTuto,
        GiftBoxTuto,
        HammerTuto,
        IceCreamMachineTuto,
        IceTuto,
        JellyTuto,
        LampTuto,
        LightningTuto,
        LittleTurtleTuto,
        LockTuto,
        MagicBookTuto,
        MagneticFieldTuto,
        MarkTuto,
        MergeBombTuto,
        PaintBucketTuto,
        PicnicBasketTuto,
        PopcornTuto,
        PuffyFishTuto,
        RaspberryTuto,
        RocketTuto,
        RopeTuto,
        RowClearerTuto,
        RubbleTuto,
        RussianDollTuto,
        SandCastleTuto,
        ShipTuto,
        SkillChargeTuto,
        SkillTypeTuto,
        SleepyBeaverTuto,
        SpecialSpawnerTuto,
        StoneWallTuto,
        SunflowerTuto,
        SurpriseContainerTuto,
        WaterTuto
    }
}
