using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Logs;
using Ixtarex.Util;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Game.Components.PostProcess
{
    /// <summary>
    /// Implementation of our blur post-process effect, to be employed whenever a popup is due.
    /// Since no existing post-process component has been modified, we have not implemented an interface, so that
    /// all requests referring to applying a blur will only reference this component. Another achievement of this is
    /// that we will have a better control of the way things are done, as we will be able to introduce things on an
    /// experimental basis.
    /// </summary>
    [Component("Graphics/Post Process/Popup Blur", false), KeepInHeadlessMode(false)]
    public class PopupBlur : Component, IPostProcess, IDisposable, IFastAccess
    {
        /// <summary>
        /// Must stay odd so there is a centre tap; ComputeGaussianFilter1D derives mid from it,
        /// e.g. 15 gives mid 7. The same array length is handed to the shader as filterKernel.
        /// </summary>
        public const int FilterKernelSize = 15;
        private const string kFilterKernelParameterName = "filterKernel";

        /// <summary>
        /// Show sets InitialScreenshot. OnPostRender then moves to TweenIn and, once amount reaches
        /// 1, to Frozen. A gradual Hide sets TweenOut, and OnPostRender moves to None once amount
        /// is back at 0; an immediate Hide sets None.
        /// </summary>
        private enum DrawState
        {
            InitialScreenshot,
            TweenIn,
            TweenOut,
            Frozen,
            None
        }

        /// <summary>
        /// Show sets Started, a gradual Hide sets Stopping, and an immediate Hide sets
        /// StopImmediate. Only the hide task continuation sets Stopped, which turns
        /// PostProcessEnabled off.
        /// </summary>
        private enum BlurState
        {
            Stopped,
            Started,
            Stopping,
            StopImmediate
        }

        private float sigmaHorizontal = 8f; // default values
        private float sigmaVertical = 8f;

        private float amount = 0;

        private readonly float[] blurHFilter = new float[FilterKernelSize];
        private readonly float[] blurVFilter = new float[FilterKernelSize];

        private Material blurHMaterial;
        private Material blurVMaterial;

        private Material passThroughMaterial;
        private Material mixMaterial;

        private Ixtarex.Engine.UI.Animation.TweenCancellationToken blurTweenCancellation;

        private int tweenDurationMilliseconds = 750;
        private TaskCompletionSource<bool> showTaskCompletionSource;
        private TaskCompletionSource<bool> hideTaskCompletionSource;

        private RenderTarget initialScreenshot;
        private RenderTarget blurredScreenshot;

        private DrawState drawState = DrawState.None;
        private BlurState blurState = BlurState.Stopped;

        /// <summary>
        /// Objects that will be affected by the blur effect. Any changes to this requires changes to the effect to occur as well.
        /// Right now it will be everything that is not on the Popup and BlockingUI layers.
        /// </summary>
        private IEnumerable<Ixtarex.Engine.UI.Flash.Display.DisplayObject> spritesToBlur;

        /// <summary>
        /// Render layer in which post process pass will occur.
        /// </summary>
        public string RenderLayer { get; } = "PostProcess";

        /// <summary>
        /// Whether the blur should be applied or not.
        /// Cannot be disabled or enabled at will, but must be handled according to the blurState.
        /// </summary>
        public bool PostProcessEnabled { get => blurState != BlurState.Stopped; }

        /// <summary>
        /// Pass 0 blurs horizontally, pass 1 vertically, pass 2 mixes the result with the initial
        /// screenshot.
        /// </summary>
        public int PostProcessPassCount { get; } = 3;

        /// <summary>
        /// Standard deviation of the horizontal blur pass.
        /// </summary>
        public float SigmaHorizontal
        {
            set
            {
                // Negative deviations are clamped to 0 before the kernels are rebuilt.
                this.sigmaHorizontal = Math.Max(0, value);
                UpdateFilters();
            }
        }

        /// <summary>
        /// Standard deviation of the vertical blur pass.
        /// </summary>
        public float SigmaVertical
        {
            set
            {
                this.sigmaVertical = Math.Max(0, value);
                UpdateFilters();
            }
        }

        /// <summary>
        /// Amount used to mix the initial screenshot with the blurred one.
        /// </summary>
        public float Amount { set => amount = CommonUtils.Clamp(value, 0f, 1f); }

        /// <summary>
        /// Duration of the blur tween.
        /// </summary>
        public int TweenDurationMilliseconds { set => tweenDurationMilliseconds = Math.Max(0, value); }

        public bool ForceUseTargetDepth { get; } = false;

        public bool IsBlurDisplayed { get => blurState != BlurState.Stopped; }

        public bool IsBlurStopping { get => blurState == BlurState.Stopping; }

        /// <summary>
        /// The returned task finishes when OnPostRender reaches the Frozen state, after the
        /// tween has brought amount to 1, or when Hide is called first.
        /// </summary>
        public async Task Show(IEnumerable<Ixtarex.Engine.UI.Flash.Display.DisplayObject> spritesToBlur)
        {
            this.spritesToBlur = spritesToBlur;

            initialScreenshot = new RenderTarget();
            // probably there is no need to enable depth in this specific case
            // (we are taking a screenshot right at the beginning of the rendering pipeline)
            initialScreenshot.EnableDepthStencil = false;
            initialScreenshot.SetTextureSize(100, 100);
            initialScreenshot.SetFormat(TextureFormat.A8R8G8B8);
            initialScreenshot.Create();

            // The CAMERA constraint stays removed while the blur is up; OnPostRender adds it back
            // once the tween-out reaches 0, and an immediate Hide adds it back at once.
            OK.Instance.Constraints.Remove("CAMERA");
            // Removes any target left under this name so repeated Show calls never register it
            // twice.
            OK.Instance.RenderPlatform.RemoveRenderTarget("blurInitialScreenshot");
            OK.Instance.RenderPlatform.AddRenderTarget(initialScreenshot, "blurInitialScreenshot");
            drawState = DrawState.InitialScreenshot;
            blurState = BlurState.Started;
            // Before OnBeforeRender has created the materials, this only fills the kernel arrays.
            // OnBeforeRender pushes them once the materials exist.
            UpdateFilters();
            // Turned off again by the hide continuation.
            enabled = true;

            showTaskCompletionSource = new TaskCompletionSource<bool>();
            await showTaskCompletionSource.Task;
        }

        /// <summary>
        /// Closes the blur in around a popup: the screen behind it blurs (nothing is hidden).
        /// </summary>
        public void Close()
        {
            Show(new Ixtarex.Engine.UI.Flash.Display.DisplayObject[0]);
        }

        /// <summary>
        /// Opens the blur again as the popup leaves: the screen behind it clears.
        /// </summary>
        public void Open()
        {
            Hide();
        }

        /// <summary>
        /// Takes the screenshot that is blurred again (as after a resize); the task ends when the
        /// blur over the new screenshot stands. Nothing is taken while no blur is shown.
        /// </summary>
        public Task BufferCapture()
        {
            if (blurState != BlurState.Started)
            {
                return Task.CompletedTask;
            }
            drawState = DrawState.InitialScreenshot;
            showTaskCompletionSource = new TaskCompletionSource<bool>();
            return showTaskCompletionSource.Task;
        }

        public void Dispose()
        {
            blurHMaterial?.Dispose();
            blurVMaterial?.Dispose();
            passThroughMaterial?.Dispose();
            mixMaterial?.Dispose();
        }

        public void Hide(bool immediate = false)
        {
            showTaskCompletionSource?.TrySetResult(true);

            if (immediate)
            {
                // The immediate path makes the blurred sprites visible right away instead of
                // waiting for amount to reach 0 in OnPostRender.
                blurState = BlurState.StopImmediate;
                OK.Instance.Constraints.Add("CAMERA");

                if (spritesToBlur != null)
                {
                    foreach (var sprite in spritesToBlur)
                    {
                        sprite.Visible = true;
                    }
                }
            }
            else
            {
                // Cancel the currently running tween.
                UpdateBlurTween(0);
                OK.Instance.Constraints.Remove("CAMERA");
                blurState = BlurState.Stopping;
            }

            drawState = immediate ? DrawState.None : DrawState.TweenOut;

            // In the gradual path OnPostRender completes this task when amount reaches 0; the
            // immediate path completes it below. The continuation is scheduled rather than run
            // inline, so Stopped can be set after Hide has returned.
            var previousScreenshot = initialScreenshot;
            hideTaskCompletionSource = new TaskCompletionSource<bool>();
            hideTaskCompletionSource.Task.ContinueWith(result =>
            {
                if (blurState == BlurState.Started)
                {
                    // A later Show has started a new blur; only the screenshot of this one is released.
                    for (int i = 0; previousScreenshot != null && i < previousScreenshot.Targets.Count; i++)
                    {
                        previousScreenshot.Targets[i].Dispose();
                    }

                    return;
                }

                enabled = false;

                if (initialScreenshot != null)
                {
                    // Releases the texture targets of both screenshots before the references are
                    // cleared.
                    for (int i = 0; i < initialScreenshot.Targets.Count; i++)
                    {
                        initialScreenshot.Targets[i].Dispose();
                    }
                }

                if (blurredScreenshot != null)
                {
                    for (int i = 0; i < blurredScreenshot.Targets.Count; i++)
                    {
                        blurredScreenshot.Targets[i].Dispose();
                    }
                }

                initialScreenshot = null;
                blurredScreenshot = null;

                if (immediate)
                {
                    // Cancels any tween still running so it cannot change amount after the stop.
                    UpdateBlurTween(0);
                }

                blurState = BlurState.Stopped;
            });

            if (immediate)
            {
                // OnPostRender later uses TrySetResult, so completing the task here does not make
                // its completion throw.
                hideTaskCompletionSource.SetResult(true);
            }
        }

        /// <summary>
        /// Applies post-process effect on the target texture.
        /// </summary>
        /// <param name="source">Source texture.</param>
        /// <param name="target">Destination texture.</param>
        /// <param name="renderInfo">Render info.</param>
        /// <param name="pass">An int value used to distinguis between the various passes of the blur effects.</param>
        public void PostProcess(RenderTarget source, RenderTarget target, RenderInfo renderInfo, int pass)
        {
            switch (pass)
            {
                case 0:
                    // Keeps the first-pass source so the hide continuation can dispose its
                    // targets.
                    blurredScreenshot = source;
                    blurHMaterial.Apply();
                    RenderProperties.RenderToTarget(blurHMaterial, source, target, 0, false);
                    break;
                case 1:
                    blurVMaterial.Apply();
                    RenderProperties.RenderToTarget(blurVMaterial, source, target, 0, false);
                    break;
                case 2: // pass three takes the two rendered screenshots (blurred and non blurred) and mixes them
                    // Pushed every frame so the mix follows the tween.
                    mixMaterial.Set("amount", amount);
                    source.GetState().BlitWithMaterial(target, 0, 0, mixMaterial, 0, false);
                    break;
            }
        }

        /// <summary>
        /// Computes a gaussian filter, using linear sampling to halve the number of samples.
        /// </summary>
        /// <param name="sigma">The standard deviation of our gaussian function.</param>
        /// <param name="outFilter">The filter array in which to store the values.</param>
        private static void ComputeGaussianFilter1D(float sigma, float[] outFilter)
        {
            int filterSize = outFilter.Length;
            int mid = filterSize >> 1;

            // a)) compute the non-linear filter values
            outFilter[mid] = CommonUtils.GaussianFunction(0, sigma);

            for (int i = 1; i <= mid; ++i)
            {
                outFilter[mid + i] = outFilter[mid - i] = CommonUtils.GaussianFunction(i, sigma);
            }

            // b)) get the original kernel weight (obtained as a result of the non-linear filter values)
            float weight = 0;

            for (int i = 0; i < filterSize; ++i)
            {
                weight += outFilter[i];
            }

            float invWeight = 1 / weight;
            float[] offsets = new float[mid];

            // c)) re-normalize the weights to make sure they sum to 1
            // d.b)) replace the weights with offsets to take advantage of linear filtering hardware
            // d.a)) replace the weights with new weights that factor in both original weight and linear sampling
            for (int i = 0; i < mid; ++i)
            {
                int i0 = 2 * i;
                int i1 = i0 + 1;

                float o0 = i0 - mid;
                float o1 = i1 - mid;

                outFilter[i] = (outFilter[i0] + outFilter[i1]) * invWeight;
                offsets[i] = (o0 * outFilter[i0] + o1 * outFilter[i1]) / outFilter[i];
            }

            // move the offsets into the array
            for (int i = 0; i < mid; ++i)
            {
                outFilter[mid + i] = offsets[i];
            }

            outFilter[mid] = 0;
        }

        /// <summary>
        /// The materials may still be null here; the kernels are then only computed, and
        /// OnBeforeRender calls this again after creating them.
        /// </summary>
        private void UpdateFilters()
        {
            ComputeGaussianFilter1D(sigmaHorizontal, blurHFilter);
            blurHMaterial?.SetParameterRef(kFilterKernelParameterName, blurHFilter);

            ComputeGaussianFilter1D(sigmaVertical, blurVFilter);
            blurVMaterial?.SetParameterRef(kFilterKernelParameterName, blurVFilter);
        }

        /// <summary>
        /// Sets the amount parameter for the blur effect to use for mixing the screenshot from the start of the frame
        /// with the blurred one.
        /// </summary>
        /// <param name="tweenTarget">New amount value.</param>
        private void UpdateBlurTween(float tweenTarget)
        {
            blurTweenCancellation?.Invoke();

            if (drawState == DrawState.InitialScreenshot)
            {
                // If the draw state is initial screenshot, then we set the
                // amount to 0 right away, as there is nothing to update.
                Amount = 0;
            }
            else
            {
                // Starts from the current amount, so a reversed tween continues from where the
                // previous one was cancelled.
                blurTweenCancellation = Tween.To(
                    amount,
                    tweenTarget,
                    tweenDurationMilliseconds,
                    TweenUtils.CubicOut,
                    blurredAmount => Amount = blurredAmount);
            }
        }

        /// <summary>
        /// Implementation of the popup Blur effect, injected at the beginning of the <see cref="RenderLayers.Interface"/> render.
        /// </summary>
        /// <param name="renderInfo">Render info, skipped and not investigated.</param>
        public override void OnBeforeRender(RenderInfo renderInfo)
        {
            // A null mixMaterial marks that the materials have not been created, so creation
            // happens on the first render and not again once it succeeds.
            if (mixMaterial == null)
            {
                // our loader is to perform material setup
                Material material = (Material)AssetLibrary.Instance.LoadAsset("PostProcess/Blur.bdae", "H");
                blurHMaterial = new Material(material.Technique);
                material = (Material)AssetLibrary.Instance.LoadAsset("PostProcess/Blur.bdae", "V");
                blurVMaterial = new Material(material.Technique);
                material = (Material)AssetLibrary.Instance.LoadAsset("PostProcess/Blur.bdae", "Mix");
                mixMaterial = new Material(material.Technique);

                material = (Material)AssetLibrary.Instance.LoadAsset(AssetLibrary.DefaultMaterialName);
                passThroughMaterial = new Material(material.Technique);

                if (blurHMaterial == null || blurVMaterial == null || mixMaterial == null)
                {
                    Ixtarex.Logs.Log.Error("Render", "Failed to create materials for PopupBlur");
                }

                // as we do now have an Update function for the post process effects, we need to perform
                // an initial update in this one after the materials are being set
                UpdateFilters();
            }
        }

        /// <summary>
        /// Implementation of the popup Blur effect, injected at the end of the <see cref="RenderLayers.Interface"/> render.
        /// </summary>
        /// <param name="renderInfo">Render info, skipped and not investigated.</param>
        public override void OnPostRender(RenderInfo renderInfo)
        {
            // None means no blur is shown or fading, so nothing is drawn.
            if (drawState == DrawState.None)
            {
                return;
            }

            if (BaseScene.GuiRenderer != null)
            {
                switch (drawState)
                {
                    case DrawState.InitialScreenshot:
                        {
                            BaseScene.GuiRenderer.DrawLayerController(GuiLayer.Popup, GuiLayer.BlockingUI);
                            // On the first frame the mix starts at 0, and the current frame is
                            // copied into the screenshot before the tween toward 1 starts.
                            mixMaterial.Set("amount", 0);
                            initialScreenshot.GetState().BlockCopyFrom(OK.Instance.RenderPlatform.CurrentRenderTarget.GetState());
                            drawState = DrawState.TweenIn;
                            UpdateBlurTween(1);
                        }
                        break;
                    case DrawState.TweenIn:
                        {
                            // Freezes only while still Started; after Hide the state is TweenOut
                            // and this branch no longer runs.
                            if (blurState == BlurState.Started && amount >= 1)
                            {
                                BaseScene.GuiRenderer.DrawLayerController(GuiLayer.Popup, GuiLayer.BlockingUI);
                                OK.Instance.RenderPlatform.RemoveRenderTarget("blurredScreenshot");
                                drawState = DrawState.Frozen;
                                showTaskCompletionSource?.SetResult(true);
                            }
                            else if (BaseScene.GuiRenderer != null)
                            {
                                // The blurred sprites are hidden again on every tween-in frame.
                                foreach (var sprite in spritesToBlur)
                                {
                                    sprite.Visible = false;
                                }
                            }
                        }
                        break;
                    case DrawState.TweenOut:
                        // Wait for the tweening out to finish before
                        // telling the manager.
                        {
                            // The hide finishes only when the tween-out reaches 0. It then
                            // restores the sprites and the CAMERA constraint. TrySetResult is used
                            // because an immediate Hide has already completed the task.
                            if (amount <= 0)
                            {
                                foreach (var sprite in spritesToBlur)
                                {
                                    sprite.Visible = true;
                                }

                                OK.Instance.Constraints.Add("CAMERA");
                                drawState = DrawState.None;
                                hideTaskCompletionSource?.TrySetResult(true);
                            }
                            else
                            {
                                BaseScene.GuiRenderer.DrawLayerController(GuiLayer.Popup, GuiLayer.BlockingUI);
                                OK.Instance.RenderPlatform.RemoveRenderTarget("blurredScreenshot");
                            }
                        }
                        break;
                    case DrawState.Frozen:
                        {
                            BaseScene.GuiRenderer.DrawLayerController(GuiLayer.Popup, GuiLayer.BlockingUI);
                        }
                        break;
                }
            }
        }
    }
}
