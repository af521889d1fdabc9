// Component is the engine's Ixtarex.Engine.Component in every file: files that import both
// Ixtarex.Engine and System.ComponentModel would otherwise find it ambiguous with
// System.ComponentModel.Component.
global using Component = Ixtarex.Engine.Component;
