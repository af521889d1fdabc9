using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine;
using Game.Utils.Selectors;

namespace Game.Characters.Utils
{
  public class FlyerTemplateNameProvider
  {
    private List<List<string>> flyerTemplateNames;
    private ISelector<string> m_selector;
    private readonly ISelector<string> defaultSelector;
    private List<string> selectedTemplateNames;

    public List<List<string>> FlyerTemplateNames { set { flyerTemplateNames = value; } }

    public Vector3 WorldPosition
    {
      set
      {
        // Equal positions give the same seed, so the same position always draws the same names
        // within a run.
        int hashCode = value.GetHashCode() * -1;
        System.Random randomGenerator = new System.Random(hashCode);

        // One name per group, in group order; an empty group yields a null entry.
        // FlyerTemplateNames must be set before this setter.
        selectedTemplateNames =
          flyerTemplateNames
            .Select(names => names.Count > 0 ? names[randomGenerator.Next(0, names.Count)] : null).ToList();

        // Replaces any selector assigned earlier through Selector.
        m_selector = new IDSelector(selectedTemplateNames.Select(name => name).ToArray());
      }
    }

    public ISelector<string> Selector { set { m_selector = value; } }

    /// <summary>
    /// The flyer template for a tile: the first group's name drawn for the tile's position.
    /// </summary>
    public string GetFlyer(Vector3 tileWorldPosition)
    {
      this.WorldPosition = tileWorldPosition;
      return selectedTemplateNames.FirstOrDefault();
    }

    /// <summary>
    /// The impact template for a tile: the last group's name drawn for the tile's position.
    /// </summary>
    public string GetTileImpact(Vector3 tileWorldPosition)
    {
      this.WorldPosition = tileWorldPosition;
      return selectedTemplateNames.LastOrDefault();
    }
  }
}
