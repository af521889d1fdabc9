using Ixtarex.Templates;
using Ixtarex.Engine;

namespace Game.LevelEnd
{
    /// <summary>
    /// Plays the level end's effects: each is the template of its name in the effects folder,
    /// created on the object it plays on.
    /// </summary>
    [Component("LevelEnd/EffectManager", false)]
    public class EffectManager : Component
    {
        public string EffectsFolder { get; set; } = "VFX/";

        public async void CreatePrefab(string name, GameObject target)
        {
            var effect = await World.CreateAsync(EffectsFolder + name, name);
            if (effect != null && !target.Destroyed)
                target.AddChild(effect);
        }

        public static EffectManager Instance => Game.Components.Find.First<EffectManager>();

        /// <summary>
        /// The effect's template in the effects folder, or null when it is not there.
        /// </summary>
        public TObject GetEffect(string name)
        {
            try { return TemplateCollection.Instance.GetTemplate(EffectsFolder + name); }
            catch (TemplateLoadFailedException) { return null; }
        }
    }
}
