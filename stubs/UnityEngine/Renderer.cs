// Stands in for the Unity engine, which these machines lack: the renderers, as plain holders of what
// they would draw with. As in the engine, reading material (or materials) gives this renderer its own
// copies of the shared materials the first time, so changing them changes no other renderer.
namespace UnityEngine
{
    public class Renderer : Component
    {
        Material[] shared = new Material[0];
        bool ownCopies;

        public bool enabled { get; set; } = true;
        public bool useLightProbes { get; set; }
        public bool castShadows { get; set; } = true;
        public bool receiveShadows { get; set; } = true;

        public Material[] sharedMaterials
        {
            get { return (Material[])shared.Clone(); }
            set
            {
                shared = value != null ? (Material[])value.Clone() : new Material[0];
                ownCopies = false;
            }
        }

        public Material sharedMaterial
        {
            get { return shared.Length > 0 ? shared[0] : null; }
            set
            {
                if (shared.Length == 0)
                    shared = new Material[1];
                shared[0] = value;
                ownCopies = false;
            }
        }

        // a copy (for Instantiate) points at the same materials, and makes its own when it asks for them
        internal override Component CloneFor(GameObject newOwner)
        {
            Renderer copy = (Renderer)base.CloneFor(newOwner);
            copy.shared = (Material[])shared.Clone();
            copy.ownCopies = false;
            return copy;
        }

        void MakeOwnCopies()
        {
            if (ownCopies)
                return;
            // each copy is named after its original, marked as this renderer's instance
            for (int i = 0; i < shared.Length; i++)
                if (shared[i] != null)
                {
                    Material own = new Material(shared[i]);
                    own.name = shared[i].name + " (Instance)";
                    shared[i] = own;
                }
            ownCopies = true;
        }

        public Material[] materials
        {
            get
            {
                MakeOwnCopies();
                return (Material[])shared.Clone();
            }
            set
            {
                shared = value != null ? (Material[])value.Clone() : new Material[0];
                ownCopies = true;
            }
        }

        public Material material
        {
            get
            {
                MakeOwnCopies();
                return shared.Length > 0 ? shared[0] : null;
            }
            set
            {
                if (shared.Length == 0)
                    shared = new Material[1];
                shared[0] = value;
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh { get; set; }
        public Transform[] bones { get; set; } = new Transform[0];
        public Transform rootBone { get; set; }

        // The pose now, as a mesh of its own. The stand-in does not move vertices by their bones, so
        // the pose is the mesh as it was made.
        public void BakeMesh(Mesh mesh)
        {
            mesh.CopyFrom(sharedMesh);
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = new Color(1f, 1f, 1f, 1f);
    }

    public class ParticleSystemRenderer : Renderer
    {
        public float lengthScale { get; set; } = 1f;
        public float velocityScale { get; set; }
    }
}
