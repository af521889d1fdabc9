/*
 * Greys out water reflection meshes in a component group by switching each of their materials to a
 * grey reflection material. Meshes already enabled at construction are checked at once. Meshes
 * added later are checked through the group's ComponentAdded event until Dispose unsubscribes.
 * OnActivate is raised with each matching mesh's game object, so handlers attached after
 * construction miss meshes found in the constructor.
 */
using System;
using System.Runtime.CompilerServices;
using Ixtarex.Engine;

namespace Game.Grayout.ErasingStrategies
{
    public class ReflectionStrategy : IGrayoutErasingStrategy, IDisposable
    {
        private const string kReflectionBdaeFileName = "Shaders/WaterReflection.bdae";

        public event EventHandler<EraseEventArgs> OnActivate;

        private readonly ComponentGroup meshGroup;
        private readonly string reflectionMaterialFileName;

        public ReflectionStrategy(ComponentGroup meshGroup)
        {
            this.meshGroup = meshGroup;
            this.reflectionMaterialFileName = "UI/WaterReflection_Grey";

            meshGroup.ComponentAdded += ComponentAdded;
            foreach (MeshComponent mesh in meshGroup.GetEnabledComponents<MeshComponent>())
            {
                CheckMesh(mesh);
            }
        }

        public virtual void Dispose()
        {
            meshGroup.ComponentAdded -= ComponentAdded;
        }

        private void ComponentAdded(Component component, ComponentGroup group)
        {
            // Components that are not meshes are ignored.
            var mesh = component as MeshComponent;
            if (mesh != null)
            {
                CheckMesh(mesh);
            }
        }

        private void CheckMesh(MeshComponent mesh)
        {
            // Matches by exact file name; any other mesh is left unchanged and raises no event.
            if (mesh.fileName == kReflectionBdaeFileName)
            {
                for (int i = 0; i < mesh.MaterialNum; i++)
                {
                    var material = mesh.GetMaterial(i);

                    material.SetFileName(reflectionMaterialFileName);
                    material.Apply();
                }

                OnActivate?.Invoke(this, EraseEventArgs.New(mesh.gameObject));
            }
        }
    }
}
