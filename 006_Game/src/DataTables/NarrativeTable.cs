/*
 * Holds the steps of one narrative. NarrativeStep takes its settings through setters; only Id,
 * Type, Mesh, DisablePoiID and SuccessNextStep can be read back. NarrativeTable keeps the steps in
 * the given order and refuses duplicate step ids. It then builds an index by Id and derives
 * FinalMesh from the steps' meshes.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine.TableLoader;

namespace Game.DataTables
{
    public class NarrativeStep : GenericElement<string>
    {
        private string id;
        private NarrativeStepType type;

        private string cinematic;
        private string clip;
        private bool startTransition;
        private bool transition;
        private bool hidePOI;
        
        // Dialog
        private string speaker;
        private string characterPose;
        
        // Action
        private int actionPointCost;
        
        // scene mesh
        private string mesh;
        private float? meshChangeTime;
        private CharacterSlot characterSlot;
        private string cameraPosition;
        private string cameraZoom;
        private float revealEffectScale;

        private bool canRevert;

        public string Id { get => this.id; set => this.id = value; }
        public NarrativeStepType Type { get => this.type; set => this.type = value; }
        public string Cinematic { set => this.cinematic = value; }
        public string Clip { set => this.clip = value; }
        public bool StartTransition { set => this.startTransition = value; }
        public bool Transition { set => this.transition = value; }
        public bool HidePOI { set => this.hidePOI = value; }
        public string Speaker { set => this.speaker = value; }
        public string CharacterPose { set => this.characterPose = value; }
        public int ActionPointCost { set => this.actionPointCost = value; }
        public string Mesh { get => this.mesh; set => this.mesh = value; }
        public float? MeshChangeTime { set => this.meshChangeTime = value; }
        public CharacterSlot CharacterSlot { set => this.characterSlot = value; }
        public string CameraPosition { set => this.cameraPosition = value; }
        public string CameraZoom { set => this.cameraZoom = value; }
        public float RevealEffectScale { set => this.revealEffectScale = value; }
        public bool CanRevert { set => this.canRevert = value; }

        /// <summary>
        /// The POI this step disables when it completes; null when it disables none.
        /// </summary>
        public string DisablePoiID { get; set; }
        /// <summary>
        /// The step that follows when this one succeeds; null at the end of the line.
        /// </summary>
        public string SuccessNextStep { get; set; }

    }

    public class NarrativeTable
    {
        private readonly string narrativeId;

        /// <summary>
        /// The list passed to the constructor is stored as given, not copied.
        /// </summary>
        private readonly IReadOnlyList<NarrativeStep> steps;
        private readonly IReadOnlyDictionary<string, NarrativeStep> stepsById;
        
        public string NarrativeId => narrativeId;
        public IReadOnlyList<NarrativeStep> Steps => this.steps;
        public IReadOnlyDictionary<string, NarrativeStep> StepsByID => this.stepsById;
        /// <summary>
        /// The last non-empty Mesh among ActionPhase, LevelReady and Action steps, in step order.
        /// An Action step with "a", a step of another type with "b", a LevelReady step with "c" and
        /// an ActionPhase step with "" give "c"; the result is null when none qualify.
        /// </summary>
        public string FinalMesh => this.steps
            .Where(step =>
                (step.Type == NarrativeStepType.ActionPhase ||
                step.Type == NarrativeStepType.LevelReady ||
                step.Type == NarrativeStepType.Action) &&
                !string.IsNullOrEmpty(step.Mesh))
            .Select(step => step.Mesh)
            .LastOrDefault();

        public NarrativeTable(string narrativeId, IReadOnlyList<NarrativeStep> steps)
        {
            this.narrativeId = narrativeId;
            this.steps = steps;

            // Each extra copy of an id is yielded: ids a, b, a, a give a, a, so the count is 2 and
            // the message lists "a, a".
            IEnumerable<string> duplicatedIds = this.steps
                .Select(step => step.Id)
                .GroupBy(s => s)
                .SelectMany(grp => grp.Skip(1));

            int duplicatedCount = duplicatedIds.Count();
            
            if (duplicatedCount > 0)
            {
                throw new System.Exception($"Duplicated key found, cannot initialize NarrativeTable table with narrative id: {narrativeId}\nDuplicated Keys: {duplicatedCount}\nThese ids: [{string.Join(", ", duplicatedIds)}]");
            }

            // Built only after the check, so ToDictionary cannot hit a duplicate; a null Id passes
            // GroupBy but makes ToDictionary throw.
            this.stepsById = this.steps.ToDictionary(key => key.Id);
        }
    }
}
