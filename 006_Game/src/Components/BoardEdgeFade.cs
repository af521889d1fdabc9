/*
 * Draws a fade across the board edges while one stage moves into another. It keeps an upper and a
 * lower screen mesh, each with its own material, and sets their scissor borders and fade ratios so
 * the two stages blend where they meet. OnStart finds the top stage and the stage below it and
 * hooks both stages' transition events. Those handlers call UpdateEdges, which writes new borders
 * into the clipping's Next state, and can build a copy of the top scene that reuses the upper
 * material's techniques. OnPostUpdate then sets the two fade ratios every frame, but only after
 * CreateRenderTarget has created the FadeRatio parameters.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine;
using static Ixtarex.Engine.Material;
using Game.Scripts.Events;
using Game.Scripts.Stages;
using Ixtarex.Util;
using System.ComponentModel;
using Game.Utils;
using System.Diagnostics;

namespace Game.Components
{
    /// <summary>
    /// Every configuration and reference property is write-only: its setter stores into a private
    /// field that only the runtime methods below read.
    /// </summary>
    [Component("Components/Board edge fade")]
    public class BoardEdgeFade : Component, IFastAccess
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Scripts.ScreenMesh upperMesh;

        [Category(kReferencesCategory)]
        public Scripts.ScreenMesh UpperMesh { set => upperMesh = value; }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Scripts.ScreenMesh lowerMesh;

        [Category(kReferencesCategory)]
        public Scripts.ScreenMesh LowerMesh { set => lowerMesh = value; }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private MaterialComponent upperMaterial;

        [Category(kReferencesCategory)]
        public MaterialComponent UpperMaterial { set => upperMaterial = value; }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private MaterialComponent lowerMaterial;

        [Category(kReferencesCategory)]
        public MaterialComponent LowerMaterial { set => lowerMaterial = value; }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private float width;
        /// <summary>
        /// Horizontal width of the edge fading area
        /// </summary>
        [Category(kConfigCategory)]
        public float Width { set => width = value; }

        /// <summary> Area inside the box that will still be clipped to the scissor rectangle.
        /// Beyond this, only the BoardEdgeFade transition will be used </summary>
        [Category(kConfigCategory)]
        public ClippingInfo Clipping { set => clipping = value; }

        /// <summary>Vertical area around the scissor rectangle that will still be affected to the scissor rectangle.</summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private float scissorOverflow;
        /// <summary>
        /// scissorOverflow is subtracted from the top of the clipping rectangle in UpdateEdges and
        /// used there with a floor of 0.2 for ApplyClipping. It is also added to each screen mesh's
        /// post-overlay renderers, and Validate rejects a value of exactly zero.
        /// </summary>
        [Category(kConfigCategory)]
        public float ScissorOverflow { set => scissorOverflow = value; }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string fadeTextureFileName;
        /// <summary> Path to the fade texture of the edge (fadeToTexture) </summary>
        [FileName("Texture", "*.tga;*.png"), Category(kConfigCategory)]
        public string FadeTextureFileName { set => fadeTextureFileName = value; }

        [Category(kConfigCategory)]
        public Time TransitionTime { set { } }

        private const string kReferencesCategory = "References";
        private const string kConfigCategory = "Config";

        /// <summary>
        /// Each of these names is looked up on a TechniqueModifier in CreateRenderTarget.
        /// kFadeToTextureModifierName also prefixes the technique names cloned into the top scene.
        /// </summary>
        private const string kDiffuseTextureParameterName = "DiffuseTexture";
        private const string kFadeTextureParameterName = "FadeTexture";
        private const string kFadeRatioParameterName = "FadeRatio";
        private const string kFadeToTextureModifierName = "FadeToTexture";
        private const string kOpacityParameterName = "Opacity";

        /// <summary>
        /// The reference camera the top scene's mesh is laid out for is the virtual canvas; touches
        /// at the screen's edge get no vertical offset.
        /// </summary>
        private static float kReferenceCameraWidth => ScriptingCanvasFit.VirtualCanvasSizeInPixels.x;
        private static float kReferenceCameraHeight => ScriptingCanvasFit.VirtualCanvasSizeInPixels.y;
        private const float kCameraYLimit = 0f;

        private RenderTarget renderTarget;
        private CameraComponent camera;
        private Scripts.Stages.Stage topStage;
        private Scripts.Stages.Stage bottomStage;
        private EventManager eventManager;
        private bool enabledOnTop, enabledOnBottom;
        /// <summary>
        /// Null or a value of 0 or less turns the fade off in OnPostUpdate, which may also
        /// overwrite this value itself. Comparisons such as fadeRatio == 0 are false while it is
        /// null.
        /// </summary>
        private float? fadeRatio;
        private Texture fadeTexture;
        private IMaterialParameter upperFadeRatioParameter, lowerFadeRatioParameter;
        private TechniqueModifier upperFadeToTextureModifier, lowerFadeToTextureModifier;
        private ClippingInfo clipping;
        /// <summary>
        /// Passed by reference to ScriptingHelper.HasChanged together with clipping each frame.
        /// </summary>
        private bool isClippingDirty;
        /// <summary>
        /// Created on first use by IntializeEdgeTransition and then only switched on and off.
        /// </summary>
        private Utils.Transitioning.Transitioning<float> upperTransition, lowerTransition;
        /// <summary>
        /// The ratio of the board edge faded to texture.
        /// </summary> 
        [Browsable(false)]
        public float? FadeRatio
        {
            set => fadeRatio = value;
        }

        /// The capture of the top stage
        public GameObject TopSceneObject { get; private set; }

        /// Called when the scene is beginning
        public override void OnStart()
        {
            // Finds the top stage content through the current stage's Substate. The assert
            // requires that content to have an owner.
            base.OnStart();
            Game.Scripts.Stages.StageContent topStageContent = Stage.Instance.Substate;
            var topStageLevel = topStageContent.Owner;
            Ixtarex.Logs.Log.Assert(topStageLevel != null, "Board Edge fade is only intended to work between two StagedLevel sibling stages.");

            // Stages are only wired up when the owner's parent stage is a StagedLevel. Otherwise
            // topStage stays null and ActivateBoardEdgeFade returns at once.
            if (topStageLevel.ParentStage is Scripts.Stages.StagedLevel belowStagedLevel)
            {
                topStage = topStageContent.Owner.CurrentStage;
                bottomStage = belowStagedLevel.LevelStageContent.Owner.CurrentStage;
                // The same two handlers serve both stages and are told apart by the stage
                // argument. OnStop removes exactly these four subscriptions.
                topStage.TransitionStarted += StageTransitionStarted;
                bottomStage.TransitionStarted += StageTransitionStarted;
                topStage.TransitionFinished += StageTransitionFinished;
                bottomStage.TransitionFinished += StageTransitionFinished;

                eventManager = topStage.EventManager;
                eventManager.AddEventListener(EventMessages.Events.LEVEL_STARTED, f => LevelStarted());
                // If the bottom stage is already mid-transition, the top scene is built now,
                // because StageTransitionStarted would only build it when a transition starts.
                if (bottomStage.IsTransitioning)
                    InitializeTopScene();
            }
            NativeComponent nativeComponent = owner.GetComponent<NativeComponent>();
            if (nativeComponent != null)
            {
                // Runs on every PostEnable and once right away. It must run after the stages are
                // captured above, since it depends on topStage.
                nativeComponent.PostEnable += ActivateBoardEdgeFade;
                ActivateBoardEdgeFade();
            }
        }

        /// Called when this component is about to be destroyed
        public override void OnStop()
        {
            // Unsubscribes only when both stages were captured, which matches the condition under
            // which OnStart subscribed.
            if (topStage != null && bottomStage != null)
            {
                topStage.TransitionStarted -= StageTransitionStarted;
                bottomStage.TransitionStarted -= StageTransitionStarted;
                topStage.TransitionFinished -= StageTransitionFinished;
                bottomStage.TransitionFinished -= StageTransitionFinished;
            }
            topStage = bottomStage = null;
            eventManager = null;
            if (TopSceneObject != null)
            {
                // The top scene copy belongs to this component, so it is destroyed here and the
                // property cleared.
                FastDestroy(TopSceneObject);
                TopSceneObject = null;
            }
            base.OnStop();
        }

        /// Called after all Update methods are called in all scripts and onbefore physics.
        public override void OnPostUpdate()
        {
            // Both parameters only exist after CreateRenderTarget, so until then nothing is
            // written.
            if (upperFadeRatioParameter == null || lowerFadeRatioParameter == null)
                return;

            // clippingChanged is computed every frame. The call also updates isClippingDirty and
            // clipping by reference.
            bool enableFade = fadeRatio.HasValue && fadeRatio.Value > 0;
            bool clippingChanged = ScriptingHelper.HasChanged(ref isClippingDirty, ref clipping, owner.Renderer.Camera, scissorOverflow);

            if (enabledOnTop || enableFade)
            {
                // While fading, the upper edge gets the ratio and the lower edge gets 1 minus it,
                // so the two always add up to 1. For example, 0.25 gives an upper ratio of 0.25
                // and a lower ratio of 0.75.
                upperFadeRatioParameter.SetValue(fadeRatio.GetValueOrDefault());
                IntializeEdgeTransition(ref upperTransition, upperMaterial.enabled);
            }
            else
            {
                upperFadeRatioParameter.SetValue(0f);
                upperTransition.Enabled = false;
                // Trace: with enabledOnTop false, enabledOnBottom false and fadeRatio null, this
                // frame writes 0 to the upper edge and 1 to the lower edge and sets the ratio to
                // 1. On the next frame enableFade is true, so the upper edge gets 1 and the lower
                // edge gets 0.
                this.fadeRatio = enabledOnBottom ? 0f : 1f;
            }

            if (enableFade)
            {
                lowerFadeRatioParameter.SetValue(1 - fadeRatio.Value);
                IntializeEdgeTransition(ref lowerTransition, lowerMaterial.enabled);
            }
            else
            {
                lowerFadeRatioParameter.SetValue(1f);
                lowerTransition.Enabled = false;
            }
        }

        /// <summary>
        /// Makes the edge's fade transition when it has none; it runs while the edge's material
        /// is enabled.
        /// </summary>
        private void IntializeEdgeTransition(ref Utils.Transitioning.Transitioning<float> transition, bool materialEnabled)
        {
            // The ref parameter lets the caller's upperTransition or lowerTransition field receive
            // the newly created instance.
            if (transition == null)
                transition = new Utils.Transitioning.WeightedTransitioning<float>();
            transition.Enabled = materialEnabled;
        }

        /// <summary>
        /// This component gets BE's from RenderLayerSwapper.
        /// Edges to be used for rendering the stage transition.
        /// </summary>
        private void UpdateEdges(float upperInset, float lowerInset)
        {
            // Without a ClippingInfo nothing is updated, including the runtime uniforms.
            if (clipping != null)
            {
                clipping.UpdateWithCamera(owner.Renderer.Camera);
                if (upperInset > 0f || lowerInset > 0f)
                {
                    // Border positions are measured in pixels from the clipping's Height and
                    // Bottom, shifted inward by MinClipping and by the inset, and then converted
                    // to screen units. The upper border is capped at top, and the lower border is
                    // floored at -top, so both stay inside a range that is symmetric around zero.
                    float top = clipping.ScreenRectangle.YMax - scissorOverflow;
                    float upperScissorYBorder = ScriptingUtility.ConvertPixelToScreen(clipping.Height - clipping.Clipping.MinClipping - upperInset);
                    upperScissorYBorder = System.Math.Min(upperScissorYBorder, top);
                    clipping.Next.UpperBorderinScreenCoordinates = upperScissorYBorder;
                    float lowerScissorYBorder = ScriptingUtility.ConvertPixelToScreen(clipping.Bottom - clipping.Clipping.MinClipping + lowerInset);
                    lowerScissorYBorder = System.Math.Max(lowerScissorYBorder, -top);
                    clipping.Next.LowerBorderinScreenCoordinates = lowerScissorYBorder;
                }
                else
                    clipping.Next.UpdateClipping();

                if (enabledOnTop)
                {
                    // The top scene is clipped with the Previous borders, while the code above
                    // writes to Next. This means values set in this call show up in a later
                    // clipping state.
                    TopSceneObject?.Renderer.ApplyClipping(clipping.Camera.Projection, clipping.Previous.UpperBorderinScreenCoordinates, clipping.Previous.LowerBorderinScreenCoordinates, Mathf.Max(scissorOverflow, 0.2f), 0f);
                    upperMaterial.Model.ScissorRuntimeUniforms = clipping.Camera.RuntimeUniforms;
                }

                // The lower material always gets the scissor uniforms, and the upper material gets
                // them only while enabledOnTop is set.
                lowerMaterial.Model.ScissorRuntimeUniforms = clipping.Camera.RuntimeUniforms;
            }
        }

        private void StageTransitionStarted(Scripts.Stages.Stage stage)
        {
            // Does nothing unless the merge mode toggle is on. Without that, neither the edges nor
            // the layers change at the start of a transition.
            if (FloaterView.MergeModeToggle.ToggleState)
            {
                // When TransitionInOut is true the minimum clipping inset goes on the lower edge,
                // otherwise on the upper edge.
                UpdateEdges(stage.TransitionInOut ? 0 : clipping.MinClippingInPixels, stage.TransitionInOut ? clipping.MinClippingInPixels : 0);

                if (stage == bottomStage)
                {
                    bool isTransitionOut = stage.TransitionInOut;
                    if (isTransitionOut)
                        UpdateEdges(stage.TransitionLength * clipping.Previous.SceneHeight, fadeRatio == 0 ? clipping.MinClippingInPixels : 0);
                    else
                        UpdateEdges(0, fadeRatio == 1 ? clipping.MinClippingInPixels : 0);
                    // An outgoing transition renders the top scene copy, so the copy is created on
                    // demand. An incoming transition works on this component's own object instead.
                    if (isTransitionOut && TopSceneObject == null)
                        InitializeTopScene();
                    GameObject scene = isTransitionOut ? TopSceneObject : owner;
                    // AddLayer is given the menu layer value multiplied by -2. The renderer list
                    // is then rebuilt so the added layer and overlay take effect.
                    scene.GetComponent<ScreenMeshRenderer>().AddLayer(RenderLayers.MenuLayer2 * -2);
                    scene.GetComponent<ScreenMeshRenderer>().PostOverlayRenderers.Add(scissorOverflow);
                    scene.RenderLayersUpdate();
                    scene.RecreateRendererList(true);
                }
            }
        }

        private void StageTransitionFinished(Scripts.Stages.Stage stage)
        {
            // Zero insets make UpdateEdges fall back to recomputing the clipping.
            UpdateEdges(0, 0);
        }

        /// <summary> Called when the character first touches down on the top stage after having started migration from the bottom stage,
        /// i.e. when the character leaves the brick area and enters the bud ceiling.</summary>
        private void CharacterLandedOnTopScene(GameObject characterObject)
        {
            // Finds the Level object inside the top stage. Nothing happens when it is already
            // loaded.
            Scripts.Level level = topStage.GameObject.Find("Level").GetComponent<Scripts.Level>();
            if (!level.IsLoaded)
            {
                var characterPosition = new Vector2(characterObject.transform.Position.x, characterObject.transform.Position.y);
                // Captures the landing position in x and y only, dropping z. The filter makes the
                // listener react only to LEVEL_START_PIECES_CREATED events for this particular
                // level, and the callback passes that position on.
                eventManager.AddEventListener(new EventFilter(EventMessages.Events.LEVEL_START_PIECES_CREATED, f => f == level), f => f.Invoke<Vector2>(characterPosition));
            }
        }

        void LevelStarted()
        {
            eventManager.RemoveEventListener(EventMessages.Events.LEVEL_STARTED, f => LevelStarted());
        }

        /// <summary>Activate the board edge fade by subscribing to the correct events.</summary>
        private void ActivateBoardEdgeFade()
        {
            // No top stage means OnStart found no StagedLevel pair, so there is nothing to
            // subscribe to.
            if (topStage == null)
                return;
            StagedLevel stagedLevel = topStage.GetComponent<Scripts.Stages.StagedLevel>();
            if (stagedLevel != null)
                eventManager.AddEventListener(EventMessages.Events.STAGED_LEVEL_LAND_ON_TOP_SCENE, stagedLevel, CharacterLandedOnTopScene);
            else
                TopSceneObject.Find("GameplayManager", true);
        }

        private void CreateRenderTarget()
        {
            Game.Scripts.Managers.Camera cameraScript = camera.GetComponent<Scripts.Managers.Camera>();
            // Example: with a 320 by 480 canvas and a viewport height of 10 world units, the
            // height is 10 × 320 / 480 = 6.67, which the int cast truncates to 6.
            int width = ScriptingCanvasFit.VirtualCanvasSizeInPixels.x;
            int height = (int)(cameraScript.ViewportHeightInWorld * ScriptingCanvasFit.VirtualCanvasSizeInPixels.x / ScriptingCanvasFit.VirtualCanvasSizeInPixels.y);

            renderTarget = new RenderTarget(width, height, PixelFormat.RGBA16);

            // The camera now draws into the render target. Both modifiers below sample that target
            // as their diffuse texture, blended with fadeTexture.
            owner.Renderer.Camera.RenderTarget = renderTarget;
            upperFadeToTextureModifier = new TechniqueModifier(owner.Renderer);
            upperFadeToTextureModifier.Name = kFadeToTextureModifierName;
            upperFadeToTextureModifier.Enabled = true;
            upperFadeToTextureModifier.SetParam(kDiffuseTextureParameterName, renderTarget);
            upperFadeToTextureModifier.SetParam(kFadeTextureParameterName, fadeTexture);
            // This handle is what OnPostUpdate writes the per-frame fade ratio into.
            upperFadeRatioParameter = upperFadeToTextureModifier.GetParam(kFadeRatioParameterName);
            upperMaterial.Model.Modifiers.Add(upperFadeToTextureModifier);

            lowerFadeToTextureModifier = new TechniqueModifier(owner.Renderer);
            lowerFadeToTextureModifier.Name = kFadeToTextureModifierName;
            lowerFadeToTextureModifier.Enabled = true;
            lowerFadeToTextureModifier.SetParam(kDiffuseTextureParameterName, renderTarget);
            lowerFadeToTextureModifier.SetParam(kFadeTextureParameterName, fadeTexture);
            lowerFadeRatioParameter = lowerFadeToTextureModifier.GetParam(kFadeRatioParameterName);
            lowerMaterial.Model.Modifiers.Add(lowerFadeToTextureModifier);

            ScreenMeshRenderer upperMeshRenderer = upperMesh.GetComponent<ScreenMeshRenderer>();
            // Both meshes share the clipping's Next object, so border values written by
            // UpdateEdges reach them without being copied.
            upperMeshRenderer.ClipInfo = clipping.Next;
            upperMeshRenderer.PostOverlayRenderers.Add(scissorOverflow);

            ScreenMeshRenderer lowerMeshRenderer = lowerMesh.GetComponent<ScreenMeshRenderer>();
            lowerMeshRenderer.ClipInfo = clipping.Next;
            lowerMeshRenderer.PostOverlayRenderers.Add(scissorOverflow);
        }

        /// <summary>The top scene</summary>
        private void InitializeTopScene()
        {
            // The copy is placed under the owner's parent, one render layer above Menu, with a z
            // depth halfway between the two.
            TopSceneObject = Resources.InstantiatePrefab("Level/BoardEdges/TopSceneFixed", owner.transform.Parent, renderLayer: RenderLayers.Menu + 1);
            Scripts.ScreenMesh topScreenMesh = TopSceneObject.GetComponentInChildren<Scripts.ScreenMesh>();
            TopSceneObject.transform.LocalPosition = new Vector3(0, 0, RenderLayers.Menu + 0.5f);
            topScreenMesh.VirtualCameraMinWidth = kReferenceCameraWidth;
            topScreenMesh.VirtualCameraMinHeight = kReferenceCameraHeight;
            topScreenMesh.FillingType = Scripts.ScreenMesh.EFillingType.Fit;
            // The mesh is fitted to the virtual canvas and anchored at the maximum touch
            // coordinates.
            topScreenMesh.BasePosition = new Vector2(InputManager.touchMaxX, InputManager.touchMaxY);
            MaterialComponent topSceneMaterial = TopSceneObject.GetComponentInChildren<MaterialComponent>();

            // For each technique of the upper material, a technique named FadeToTexture_<name> is
            // added to the copy. It takes the source technique's state, its default flag and each
            // of its modifiers, so the copy renders with the same fade.
            foreach (MaterialTechnique technique in upperMaterial.Model)
            {
                MaterialTechnique topSceneTechniqueClone = topSceneMaterial.Model.AddTechnique(kFadeToTextureModifierName + "_" + technique.Name, technique.Name);
                topSceneTechniqueClone.CloneState(technique, true);
                topSceneTechniqueClone.Default = technique.Default;
                foreach (var modifier in technique.Modifiers)
                    topSceneTechniqueClone.Modifiers.Add(modifier);
            }
            ScreenMeshRenderer topSceneScreenMeshRenderer = TopSceneObject.GetComponentInChildren<ScreenMeshRenderer>();
            // The copy gets its own ClippingInfo but shares the clipping settings of the first
            // ScreenMeshRenderer under the owner.
            topSceneScreenMeshRenderer.ClipInfo = new ClippingInfo();
            topSceneScreenMeshRenderer.ClipInfo.Clipping = owner.GetComponentInChildren<ScreenMeshRenderer>().ClipInfo.Clipping;
            GameObject.Root.Find("BattleSystem", true)?.SetActive(false);
        }

        private void InitializeCamera()
        {
            // kCameraYLimit is 0, so the offset set here is the zero vector.
            InputManager.Instance.TouchOffsetAtTheEdge = new Vector2(0, -kCameraYLimit);
            camera = Scripts.Managers.Camera.Instance.GetComponent<CameraComponent>();
        }

        private void Validate()
        {
            // Both checks throw a FaultyUsage BehaviourException: one when the overflow is exactly
            // 0, the other when the file name is null.
            if (scissorOverflow == 0)
                throw new BehaviourException(this, "Clipping is NOT defined. Please, give an amount in pixels of the vertical clipping.", ErrorType.FaultyUsage);
            if (fadeTextureFileName == null)
                throw new BehaviourException(this, "FadeTextureFieldName property is NOT set. Please, specify your fade texture file name.", ErrorType.FaultyUsage);
        }

        private void InitializeMesh()
        {
            // Both meshes are turned on and made visible, and they are not pinned to the screen
            // borders.
            upperMesh.Enabled = upperMesh.Visible = true;
            upperMesh.FixOnScreenBorders = false;

            lowerMesh.Enabled = lowerMesh.Visible = true;
            lowerMesh.FixOnScreenBorders = false;
        }

        private void InitializeStages()
        {
            // Another way to pair the stages: the current stage is the top one and its parent
            // stage is the bottom one. The subscriptions are the same as in OnStart.
            topStage = Stage.Instance;
            bottomStage = topStage.parentStage;
            topStage.TransitionStarted += StageTransitionStarted;
            bottomStage.TransitionStarted += StageTransitionStarted;
            topStage.TransitionFinished += StageTransitionFinished;
            bottomStage.TransitionFinished += StageTransitionFinished;

            eventManager = topStage.EventManager;
            eventManager.AddEventListener(EventMessages.Events.LEVEL_STARTED, f => LevelStarted());
        }
    }
}
