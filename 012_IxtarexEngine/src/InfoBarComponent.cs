/*
 * Every thirtieth frame, builds a multi-line debug readout and shows it in a text field over a
 * half-transparent backdrop on the stage. The readout holds the current and average frame rate,
 * scene loading progress, and renderer instance counts. It also holds per-tile sphere overlap
 * results, each physics world's own text, active shape counts and one line per LimitCosts entry.
 * AddLabel creates the backdrop and text field on first use. OnUpdate assembles the text and picks
 * a colour from the average frame rate, and UpdateLabel sizes and draws the backdrop around the
 * new text.
 */
using System;
using System.Collections.Generic;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Engine.UI.Display;
using Ixtarex.Logs;
using Ixtarex.Collections;
using Ixtarex.Engine.UI.Flash.Net;
using Ixtarex.Util;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Utils;
using Ixtarex.Aspects;

namespace Ixtarex.Engine
{
    [Component("Global Components/Info Bar", true)]
    public class InfoBarComponent : SWFComponent, IFastAccess
    {
        /// <summary>
        /// One slot per printed cost line. Each refresh may add one zeroed slot, then prints every
        /// slot and sets it back to zero, so a value shows only what was stored in it since the
        /// previous refresh.
        /// </summary>
        public List<int> LimitCosts = new List<int>();

        bool displayCurrentLevelPath;

        /// <summary>
        /// Setting it also switches GODebug's dev mode. While it is on, UpdateLabel appends the
        /// current object's path to the readout.
        /// </summary>
        public bool DisplayCurrentLevelPath
        {
            set
            {
                displayCurrentLevelPath = value;
                GODebug.devModeEnabled = value;
            }
            private get
            {
                return displayCurrentLevelPath;
            }
        }

        int AverageFPSCounterStart;

        /// <summary>
        /// Frames counted since the last ResetAverageFPS, divided by the wall-clock seconds since
        /// then; for example, 600 frames over 10 s gives 60. Reads 0 until any time has passed,
        /// which also keeps the division from being by zero.
        /// </summary>
        public float AverageFPS
        {
            get
            {
                var seconds = (DateTime.UtcNow - AverageFPSStartTime).TotalSeconds;
                return seconds > 0 ? (float)(((int)Game.instance.FrameCounter - AverageFPSCounterStart) / seconds) : 0;
            }
        }

        DateTime AverageFPSStartTime;

        UI.Flash.Display.Sprite bg;
        Textfield tf;
        public InfoBarComponent()
        {
        }

        public void ResetAverageFPS()
        {
            AverageFPSCounterStart = (int)Game.instance.FrameCounter;
            AverageFPSStartTime = DateTime.UtcNow;
        }

        void AddLabel()
        {
            // A default start time means the averaging window was never opened, so the first
            // refresh opens it.
            if (AverageFPSStartTime == default(DateTime))
                ResetAverageFPS();
            if (bg == null)
            {
                // Created hidden at half opacity; UpdateLabel resizes it to the text and makes it
                // visible.
                bg = Display.RectangleDraw(Vector2.zero, new UI.Flash.Geom.Size(1000, 1000), Color.White);
                bg.alpha = 0.5f;
                bg.visible = false;
                Stage.addChild(bg);
            }
            if (tf == null)
            {
                var style = new TextFormat();
                style.font = "_GL_DEBUG";
                tf = new Textfield();
                tf.name = "FpsTextfield";
                tf.mouseEnabled = false;
                // A fixed 1000 width with wrapping and left auto-size lets the field's height
                // follow the text, and UpdateLabel uses that height to size the backdrop.
                tf.width = 1000;
                tf.defaultTextFormat = style;
                tf.autoSize = TextFieldAutoSize.LEFT;
                tf.multiline = true;
                tf.wordWrap = true;
                tf.text = "UI HUD: Loading...";
                Stage.addChild(tf);
            }
        }

        public override void OnUpdate()
        {
            base.OnUpdate();

            // Runs when the counter is a multiple of 30 (0, 30, 60, ...); in between, the last
            // text stays on screen.
            if (Game.instance.FrameCounter % 30 == 0)             //update every 30 frames for better performance
            {
                var renderer = GetComponent<Renderer>();
                // Must run before UpdateLabel, which uses the backdrop and text field without null
                // checks.
                AddLabel();

                var fps = Game.Framerate;
                var averageFPS = this.AverageFPS;
                var targetFrameRate = Game.TargetFramerate;
                // Percent of the target that the average reaches, used to choose the colour below.
                // At a target of 60, an average of 54 gives 90 (green), 51 gives 85 (orange, since
                // green needs more than 85) and 15 gives 25 (red). A target of 0 yields 0, hence
                // red.
                var fpsPercent = targetFrameRate > 0 ? (int)(averageFPS * 100 / targetFrameRate) : 0;
                var toDisplay = "";
                var instanceCount = renderer.GetInstanceCount();
                var instanceLimit = renderer.GetInstanceLimit();
                var allPhysicsBebodiesCount = 0;
                var assetLoadingProgress = NetLoader.GetProgress();
                // The progress is printed as returned; the check at the end counts exactly 1.0 as
                // fully loaded.
                var assetLoadingProgressInPercent = assetLoadingProgress;

                Color backgroundColor;

                if (fpsPercent > 85)
                {
                    backgroundColor = Color.Green;
                }
                else if (fpsPercent > 25)
                {
                    backgroundColor = Colors.Orange;
                }
                else
                {
                    backgroundColor = Color.Red;
                }

                toDisplay += "FPS: {0}/{1}".Fmt((int)fps, (int)targetFrameRate);
                toDisplay += " ";
                toDisplay += averageFPS.ToString();

                toDisplay += "\n";

                toDisplay += "Scene Loading: {0}\n".Fmt(assetLoadingProgressInPercent);
                toDisplay += "\n";
                toDisplay += "IN: {0}/{1}\n".Fmt((int)instanceCount, (int)instanceLimit);
                toDisplay += "\n";

                toDisplay += "PB: {0}\n".Fmt((int)allPhysicsBebodiesCount);
                toDisplay += "\n";

                // Per-tile commands arrive as a flat number list read through the cursor i. A
                // sphere_overlap_test is followed by radius, point count, three coordinates per
                // point (skipped), hit count, then a column and row per hit. Each read advances i,
                // so the loop's own increment lands on the next command. For example, [test, 0.5,
                // 2, six coordinates, 1, 4, 7] adds "SOT: 2/1 (0.5)" and "[4,7]". Any other
                // command throws InvalidOperationException.
                Game.instance.ProcessPerTileCommands(GameObject.Current, (commands) =>
                {
                    for (int i = 0; i < commands.Count; i++)
                    {
                        switch (commands[i])
                        {
                            case Game.PerTileCommands.sphere_overlap_test:
                                {
                                    var radius = commands[++i];
                                    var amount = commands[++i];
                                    for (int j = 0; j < amount; j++)
                                    {
                                        ++i; //x
                                        ++i; //y
                                        ++i; //z
                                    }
                                    var hits = commands[++i];
                                    if (hits > 0)
                                    {
                                        toDisplay += "SOT: {0}/{1} ({2}) \n".Fmt((int)amount, (int)hits, radius);
                                    }
                                    for (int j = 0; j < hits; j++)
                                    {
                                        var col = commands[++i];
                                        var row = commands[++i];
                                        toDisplay += "[{0},{1}] \n".Fmt(col, row);
                                    }
                                }
                                break;
                            default:
                                throw new InvalidOperationException();
                        }
                    }
                });
                // The text already holds the FPS lines here, so this separator is added on every
                // refresh.
                if (0 != toDisplay.Length)
                {
                    toDisplay += '\n';
                    toDisplay += '\n';
                }

                var physicsWorldComponents = GameObject.FindObjectsByType<PhysicsWorldComponent>();
                foreach ( var physicsWorldComponent in physicsWorldComponents)
                {
                    // Each physics world appends its own lines to the shared text through the ref
                    // parameter.
                    physicsWorldComponent.AddDebugInformationToInfoBarComponent(ref toDisplay);
                    toDisplay += '\n';
                }

                toDisplay += "ACShT: ";

                // Walks the length of activeShapeCount and reads activeShape at the same index, so
                // activeShape must be at least as long; empty slots print nothing.
                for (int j = 0; j < Game.activeShapeCount.Length; j++)
                {
                    if (null != Game.activeShape[j])
                        toDisplay += "[A{0}/{1}]  ".Fmt(Game.activeShapeCount[j], Game.activeShape[j].collisionShapeCount);
                }

                // Grows the list by at most one slot per refresh, so it catches up with the active
                // object count one step every 30 frames.
                if (GameObject.activeList.Count >= LimitCosts.Count)
                {
                    LimitCosts.Add(0);
                }

                toDisplay += '\n';
                toDisplay += '\n';

                for (int j = 0; j < LimitCosts.Count; ++j)
                {
                    // Each line names an active object by index: one less than the next entry's
                    // goArrayIndex, clamped at 0, or the last active index once j + 1 runs past
                    // the list. With no active objects, the line is skipped but the slot is still
                    // zeroed.
                    if (GameObject.activeList.Count > 0)
                        toDisplay += "{0} ({1}):{2}\n".Fmt(
                        GameObject.activeList[j + 1 < GameObject.activeList.Count ? Mathf.Max(0, GameObject.activeList[j + 1].goArrayIndex - 1) : GameObject.activeList.Count - 1].prefab,
                        j + 1 < GameObject.activeList.Count ? Mathf.Max(0, GameObject.activeList[j + 1].goArrayIndex - 1) : GameObject.activeList.Count - 1,
                        LimitCosts[j]);
                    LimitCosts[j] = 0;
                }
                if (assetLoadingProgress == 1.0f)
                {
                    toDisplay += "Asset loading OK\n";
                }

                UpdateLabel(backgroundColor, toDisplay);
            }
        }

        /// <summary>
        /// Draws the backdrop twice. The first pass uses the text field's previous size and black's
        /// alpha. The second pass, after the new text is set, spans the device width (or the text
        /// width when DeviceSize.x is not positive) and the new text height, with the chosen
        /// colour's alpha. Each pass resets the backdrop matrix to identity at the origin and
        /// combines it with this component's concatenated transform.
        /// </summary>
        protected virtual void UpdateLabel(Color backgroundColor, string toDisplay)
        {
            if(DisplayCurrentLevelPath)
                toDisplay += GameObject.Path;

            bg.width = tf.width;
            bg.height = tf.height;
            bg.visible = true;
            bg.transform.matrix.identity();
            bg.transform.matrix.translate(0, 0);
            bg.transform.concatenatedMatrix = bg.transform.matrix;
            // parent - SWFComponent
            Matrix displayMatrix = Matrix.Multiply(bg.transform.concatenatedMatrix, transform.concatenatedMatrix);
            bg.graphics.DrawRect(displayMatrix, Colors.Black.a * bg.alpha, 0);

            // Setting the text first lets auto-size update the height that the next lines read.
            tf.text = toDisplay;
            bg.width = DeviceSize.x <= 0 ? tf.width : DeviceSize.x;
            bg.height = tf.height;
            bg.visible = true;
            bg.transform.matrix.identity();
            bg.transform.matrix.tx = 0;
            bg.transform.matrix.ty = 0;
            bg.transform.concatenatedMatrix = bg.transform.matrix;
            // parent - SWFComponent
            displayMatrix = Matrix.Multiply(bg.transform.concatenatedMatrix, transform.concatenatedMatrix);
            bg.graphics.DrawRect(displayMatrix, ((Color32)backgroundColor).a * bg.alpha, 0);

        }
    }
}
