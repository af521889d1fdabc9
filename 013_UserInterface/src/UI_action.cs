using Ixtarex.Engine.UI.Animation;

namespace UserInterface
{
    /// <summary>
    /// Makes the arguments of the messages the root sends to its popups.
    /// </summary>
    public static class UI_action
    {
        /// <summary>
        /// The form's values by field name, for UIAction.PopulateForm.
        /// </summary>
        public static StringMap<string> OfTable(StringMap<string> table)
        {
            return table;
        }

        /// <summary>
        /// For UIAction.SetupButton: the button of the id with a tween that zooms it to the scale
        /// value (its target is the button the receiver finds); the tween is handed back too.
        /// </summary>
        public static (string Id, Tween Tween) MakeZoomable(string id, ref Tween tween, float value = 1.2f)
        {
            tween = new Tween(null, 0.5f, new TweenProperties(new { ScaleX = value, ScaleY = value }));
            tween.Yoyo = true;
            tween.Loop = true;
            return (id, tween);
        }
    }
}
