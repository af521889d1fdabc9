/*
 * Drives the lifecycle of four controllers attached to a special spawner: mesh, animation, VFX and
 * an observer. OnCreate checks each assigned controller with a Validator and then calls Construct
 * on it with this spawner. OnStart, OnStop and OnDestroy pass the matching start, stop and destroy
 * calls on to the controllers. Each lifecycle method calls them in the same order: mesh,
 * animation, VFX, observer.
 */
using static Game.Scripts.GameLogic;
using Game.Scripts.Spawning.SpecialSpawnerSubComponents;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Util;

namespace Game.Scripts.Spawning
{
    public class SpecialSpawner : Component, IFastAccess
    {
        public MeshController MeshController { set; private get; }
        public AnimationController AnimationController { set; private get; }
        public VfxController VfxController { set; private get; }
        public Observer Observer { set; private get; }

        [Verb]
        public void Validate()
        {
            new SpecialSpawnerSubComponents.Validator(this).ValidateField("MeshController", MeshController);
            new SpecialSpawnerSubComponents.Validator(this).ValidateField("AnimationController", AnimationController);
            new SpecialSpawnerSubComponents.Validator(this).ValidateField("VfxController", VfxController);
            new SpecialSpawnerSubComponents.Validator(this).ValidateField("Observer", Observer);
        }

        protected override void OnCreate()
        {
            new SpecialSpawnerSubComponents.Validator(this).ValidateField("MeshController", MeshController);
            new SpecialSpawnerSubComponents.Validator(this).ValidateField("AnimationController", AnimationController);
            new SpecialSpawnerSubComponents.Validator(this).ValidateField("VfxController", VfxController);
            new SpecialSpawnerSubComponents.Validator(this).ValidateField("Observer", Observer);

            // Each controller is given this spawner only after all four checks have run.
            MeshController.Construct(this);
            AnimationController.Construct(this);
            VfxController.Construct(this);
            Observer.Construct(this);
        }

        public override void OnStart()
        {
            MeshController.StartController();
            AnimationController.StartController();
            VfxController.StartController();
            Observer.StartController();
        }

        public override void OnStop()
        {
            MeshController.StopController();
            AnimationController.StopController();
            VfxController.StopController();
            Observer.StopController();
        }

        protected override void OnDestroy()
        {
           MeshController.DestroyController();
           AnimationController.DestroyController();
           VfxController.DestroyController();
           Observer.DestroyController();
        }
    }
}
