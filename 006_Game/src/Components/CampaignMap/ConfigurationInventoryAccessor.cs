using System;
using Ixtarex.Engine;

namespace Game.Components.CampaignMap
{
    /// <summary>
    /// A path into a level's configuration inventory; the entry at the path is a template that
    /// is loaded and made into an object.
    /// </summary>
    public class ConfigurationInventoryAccessor
    {
        public ConfigurationInventoryAccessor(string path)
        {
            Path = path;
        }

        public string Path { get; }

        public ConfigurationInventoryAccessor this[string key] => new ConfigurationInventoryAccessor(Path + "/" + key);

        /// <summary>
        /// Makes the object from the template at the path in world, then calls onLoaded with it.
        /// </summary>
        public async void CreateOrUpdateLoadAsync<TTemplate, TResult>(Action<TResult> onLoaded, World world) where TResult : class
        {
            var created = await world.CreateAsync(Path);
            onLoaded(created as TResult);
        }
    }
}
