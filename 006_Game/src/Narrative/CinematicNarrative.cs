/*
 * Runs a narrative cinematic inside the curtain transition and hands control back to the scenario
 * afterwards. PlayCinematic marks the game as in a cinematic and prepares the scene. On the
 * scenario's last step that setup runs behind closed curtains; it enables post effects, blocks
 * stage input, plays the CinematicComponent and listens for its "CinematicEnd" key. That listener
 * calls CinematicEnd, which clears the cinematic flags and closes the curtains. It then runs
 * HandleCinematicTransition to stop the cinematic, tear down the scene and invoke the callbacks,
 * while the other members re-enable objects hidden for the cinematic or dispose of
 * CinematicObject.
 */
using Ixtarex.Engine;
using static Ixtarex.Engine.InputManager;
using System;
using System.Linq;
using System.Collections.Generic;
using Game.Components.CampaignMap;
using Game.Components.CampaignMap.Locations;
using Game.Components;
using Ixtarex.Aspects;


namespace Game.Narrative
{
	public class CinematicNarrative : Component, IFastAccess
	{
		public float FlashEffectTimeMS
		{
			set
			{
				flashEffectTimeMS = value;
			}
		}
		public Time FlashEffectTime
		{
			private get;
			set;
		}
		public GameObject CinematicObject
		{
			private get;
			set;
		}
		public float FadeInTime
		{
			set;
			private get;
		}

		private NarrativeMode narrativeMode
		{
			get
			{
				return Singleton<NarrativeMode>.Instance;
			}
		}
		private Map map
		{
			get
			{
				return IdleGsComponents.Instance.CampaignMap.Map;
			}
		}

		public override void OnStart()
		{
			// Clears the flash-playing flag when the flash event arrives, so the flag is reset
			// once that effect reports back.
			CinematicEventManager.Instance.RegisterListenerForKey(this, BitmapFxConstants.FLASH_EVENT_ID, delegate
			{
				narrativeMode.IsFlashVFXPlaying = false;
			});
		}

		/// <summary>
		/// Linear ramp over time: 1 at 0.125, 0.5 at 0.25 and 0 at 0.375; earlier times give more
		/// than 1 (1.5 at 0) and later ones go negative.
		/// </summary>
		public static Func<float, float> FlashEffectFunc = delegate (float time)
		{
			return 1f - (time - 0.125f) / 0.25f;
		};
		private float flashEffectTimeMS;

		public void UnHideNonCinematicGameObjects()
		{
			// A null list is treated as empty and null entries are skipped; each remaining object
			// is re-enabled and its ActorHandler, if any, goes back to the idle animation.
			foreach (GameObject go in narrativeMode.NonCinematicActiveGameObjectsToUnHideLater ?? new List<GameObject>())
			{
				if (go != null)
				{
					go.Enabled = true;

					var actorHandler = go.FindComponent<ActorHandler>();
					actorHandler?.TriggerAnimation(BuildingStateKey.IDLE);
				}
			}
		}

		public void DisposeOfCinematicGameobject()
		{
			if (CinematicObject != null)
			{
				// Listeners are removed before disposal so the cinematic event manager keeps no
				// callbacks for the disposed object.
				CinematicEventManager.Instance.RemoveListenersGameObject(CinematicObject);
				CinematicObject.Dispose();
			}
		}

		public void PlayIdleClip()
		{
			foreach (GameObject go in narrativeMode.NonCinematicActiveGameObjectsToUnHideLater ?? new List<GameObject>())
			{
				if (go != null)
				{
					go.Enabled = true;
					var actorHandler = go.FindComponent<ActorHandler>();
					actorHandler?.TriggerAnimation(BuildingStateKey.IDLE);
				}
			}
		}

		public void SwitchCamera()
		{
			// Equality operators associate left to right, so this reads (MainCamera != UI camera)
			// == false: the cinematic is stopped and the scene torn down only when the main camera
			// is the UI stage camera.
			if (World.MainCamera != FlashHelper.UIStage3D.Camera == false)
			{
				CinematicObject.FindComponent<CinematicComponent>().Stop();
				NarrativeMode.TearDownPreviousScene();
			}
		}

		public void CinematicEnd(Action onEnd = null, bool withTransition = true)
		{
			narrativeMode.Narrative.showCinematic = false;
			NarrativeMode.InCinematic = false;
			narrativeMode.Narrative.DisablePPEffects();
			GameLogic.Instance.UITransition.CloseCurtains(delegate
			{
				HandleCinematicTransition(null, onEnd);
			});
		}

		public void HandleCinematic(Action onEnd = null)
		{
			GameObject currentCinematic = CinematicObject;
			// CinematicObject must be set; the cinematic is stopped before the scene is torn down,
			// and onEnd runs last.
			currentCinematic.FindComponent<CinematicComponent>().Stop();
			NarrativeMode.TearDownPreviousScene();
			if (onEnd != null)
			{
				onEnd();
			}
		}

		public void PlayCinematic(CinematicComponent cinematicAction, Action onEnd = null)
		{
			narrativeMode.Narrative.ProcessPresentationSteps(true);
			NarrativeMode.InCinematic = true;
			Action action = delegate ()
			{
				if (narrativeMode.IsWithPPFX)
				{
					narrativeMode.Narrative.EnablePPEffects();
				}
				DisplayObject displayObject = new WorldUIManager.UICinematicComponent();
				displayObject.name = "Cine";
				displayObject.visible = true;
				FlashHelper.stageDiableAllInputMaskClip(displayObject);
				// Keyed on this cinematic, so the end callback fires when that cinematic raises
				// CinematicEnd, passing onEnd through to CinematicEnd.
				CinematicEventManager.Instance.RegisterListenerForKey(cinematicAction, "CinematicEnd", delegate
				{
					CinematicEnd(onEnd, false);
				});
				cinematicAction.Play();
				GameLogic.Instance.UITransition.OpenCurtains(null);
			};
			// On the scenario's last step the setup runs behind closed curtains; otherwise it runs
			// at once, and both paths reopen the curtains at the end of the setup.
			if (narrativeMode.Narrative.Scenario.Steps.Last() == narrativeMode.Narrative.ScenarioStep)
			{
				GameLogic.Instance.UITransition.CloseCurtains(action);
				return;
			}
			action();
		}

		public void HandleCinematicTransition(Action<Poi> applyStep = null, Action onEnd = null)
		{
			// Reads the scenario step after ScenarioStep, so that step must exist; its purchase
			// location is what applyStep receives.
			Poi nextPoi = narrativeMode.Narrative.Scenario.Steps[narrativeMode.Narrative.ScenarioStep + 1].Purchase.Location;
			GameObject currentCinematic = CinematicObject;
			currentCinematic.FindComponent<CinematicComponent>().Stop();
			NarrativeMode.TearDownPreviousScene();
			if (applyStep != null)
			{
				applyStep(nextPoi);
			}
			if (onEnd != null)
			{
				onEnd();
			}
		}
	}
}
